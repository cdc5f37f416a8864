// Stand-in for the Unity engine (plain replacement so the project's code runs): UnityEngine.UI, UnityEngine.Events, UnityEngine.SceneManagement, UnityEngine.Video.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

    [Serializable]
    public class PersistentCall
    {
        public MonoBehaviour target;
        public string methodName;
        public object[] arguments = new object[0];
    }

    [Serializable]
    public abstract class UnityEventBase
    {
        [SerializeField] List<PersistentCall> persistentCalls = new List<PersistentCall>();
        internal void AddPersistent(MonoBehaviour target, string method, object[] args) { persistentCalls.Add(new PersistentCall { target = target, methodName = method, arguments = args ?? new object[0] }); }
        // persistent calls run first (a destroyed target is skipped), with their own arguments or the event's
        protected void InvokePersistent(object[] eventArgs)
        {
            foreach (var c in persistentCalls.ToArray())
            {
                if (!Object.Alive(c.target) || string.IsNullOrEmpty(c.methodName)) continue;
                var args = c.arguments != null && c.arguments.Length > 0 ? c.arguments : eventArgs;
                MethodInfo m = null;
                for (var t = c.target.GetType(); t != null && m == null; t = t.BaseType)
                    m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .FirstOrDefault(x => x.Name == c.methodName && x.GetParameters().Length == args.Length)
                        ?? t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .FirstOrDefault(x => x.Name == c.methodName && x.GetParameters().Length == 0);
                if (m == null) { Debug.LogError("UnityEvent: no method " + c.methodName + " on " + c.target.GetType().Name); continue; }
                var ps = m.GetParameters();
                var values = ps.Select((p, i) => Arg(args[i], p.ParameterType)).ToArray();
                m.Invoke(c.target, values);
            }
        }
        static object Arg(object v, Type t)
        {
            if (v == null || t.IsInstanceOfType(v)) return v;
            if (v is GameObject g && typeof(Component).IsAssignableFrom(t)) return g.GetComponent(t);
            if (t.IsEnum) return v is string s ? Enum.Parse(t, s) : Enum.ToObject(t, v);
            return Convert.ChangeType(v, t, System.Globalization.CultureInfo.InvariantCulture);
        }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        [NonSerialized] List<UnityAction> calls = new List<UnityAction>();
        List<UnityAction> Calls { get { return calls ?? (calls = new List<UnityAction>()); } }
        public void AddListener(UnityAction call) { Calls.Add(call); }
        public void Invoke() { InvokePersistent(new object[0]); foreach (var c in Calls.ToArray()) c(); }
    }
}

namespace UnityEngine.UI
{
    using UnityEngine.Events;

    public class Graphic : MonoBehaviour { public Color color = Color.white; }
    public class Image : Graphic { }
    public class Text : Graphic { public string text = ""; }
    public class Button : MonoBehaviour
    {
        [Serializable] public class ButtonClickedEvent : UnityEvent { }
        public bool interactable = true;
        public ButtonClickedEvent onClick = new ButtonClickedEvent();
        // the host's click: the OnClick message invokes onClick while the button is interactable and active
        void OnClick()
        {
            // Unity's Button returns silently in this case and answers pointer-click or submit
            // events rather than an OnClick message. Here the ignored click is logged.
            if (!interactable || !isActiveAndEnabled) { Debug.Log("Button.OnClick() ignored, not interactable or inactive: " + name); return; }
            onClick.Invoke();
        }
    }
    public class GraphicRaycaster : MonoBehaviour { }
}

namespace UnityEngine
{
    public class Canvas : Behaviour { }
}

namespace UnityEngine.SceneManagement
{
    using UnityEngine.Events;

    /// <summary>
    /// Only Single is declared here, while Unity's LoadSceneMode also has Additive. Every mode
    /// check in HostProcessLoad is therefore true, and each load replaces the active scene.
    /// </summary>
    public enum LoadSceneMode { Single = 0 }

    public struct Scene
    {
        internal int handle;
        public string name { get; internal set; }
        public int buildIndex { get; internal set; }
        public bool IsValid() { return handle != 0; }
        public override bool Equals(object o) { return o is Scene s && s.handle == handle; }
        public override int GetHashCode() { return handle; }
    }

    public static class SceneManager
    {
        static List<string> names = new List<string>();
        static Action<string> builder;
        static int nextHandle;
        static (int index, LoadSceneMode mode)? pending;
        internal static Scene active;
        public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;
        public static event UnityAction<Scene> sceneUnloaded;
        public static event UnityAction<Scene, Scene> activeSceneChanged;

        // host: the build's scene names in build order and the builder that creates a scene's root objects;
        // the first scene is the active one until a load (the host builds it, or calls LoadScene(0))
        public static void HostSetBuild(IList<string> sceneNames, Action<string> build)
        {
            names = sceneNames.ToList(); builder = build; pending = null;
            active = names.Count > 0 ? new Scene { handle = ++nextHandle, name = names[0], buildIndex = 0 } : default(Scene);
        }
        internal static void HostReset() { names = new List<string>(); builder = null; pending = null; active = default(Scene); }

        public static int sceneCountInBuildSettings { get { return names.Count; } }
        public static Scene GetActiveScene() { return active; }

        public static void LoadScene(string sceneName) { LoadScene(sceneName, LoadSceneMode.Single); }
        public static void LoadScene(string sceneName, LoadSceneMode mode) { Queue(Index(sceneName), mode); }
        public static void LoadScene(int sceneBuildIndex) { LoadScene(sceneBuildIndex, LoadSceneMode.Single); }
        public static void LoadScene(int sceneBuildIndex, LoadSceneMode mode) { Queue(sceneBuildIndex, mode); }
        static int Index(string n)
        {
            var i = names.IndexOf(n);
            // A name that matches no entry, whole or after a slash, becomes index -1. Queue then
            // reports it as build index -1, whereas Unity logs that the named scene couldn't be
            // loaded.
            if (i < 0) i = names.FindIndex(x => x.EndsWith("/" + n));
            return i;
        }
        static void Queue(int index, LoadSceneMode mode)
        {
            if (index < 0 || index >= names.Count)
            {
                Debug.LogError("Scene with build index " + index + " couldn't be loaded because it has not been added to the build settings");
                return;
            }
            pending = (index, mode);
        }

        // at the start of a frame: old scene's objects destroyed (DontDestroyOnLoad kept), the new one built, sceneLoaded raised
        internal static void HostProcessLoad()
        {
            if (pending == null) return;
            var (index, mode) = pending.Value;
            pending = null;
            var old = active;
            if (mode == LoadSceneMode.Single)
            {
                foreach (var g in EngineHost.Roots()) if (!g.keep) EngineHost.DestroyNow(g);
                if (old.IsValid()) sceneUnloaded?.Invoke(old);
            }
            var scene = new Scene { handle = ++nextHandle, name = names[index], buildIndex = index };
            if (mode == LoadSceneMode.Single) active = scene;
            try { builder?.Invoke(scene.name); }
            catch (Exception ex) { Debug.LogException(ex); }
            if (mode == LoadSceneMode.Single) activeSceneChanged?.Invoke(old, scene);
            if (sceneLoaded != null)
                foreach (UnityAction<Scene, LoadSceneMode> h in sceneLoaded.GetInvocationList())
                {
                    try { h(scene, mode); } catch (Exception ex) { Debug.LogException(ex); }
                }
        }
    }
}

namespace UnityEngine.Video
{
    public class VideoPlayer : Behaviour { }
}
