// Stand-in for the Unity engine (plain replacement so the project's code runs): the frame loop (EngineHost), Time, coroutines.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class EngineHost
    {
        public static float FrameDelta = 1f / 30f;
        static string dataRoot;
        public static string DataRoot { get { return dataRoot ?? AppContext.BaseDirectory; } set { dataRoot = value; Resources.cache.Clear(); } }
        static string prefsPath;
        public static string PlayerPrefsPath { get { return prefsPath ?? System.IO.Path.Combine(DataRoot, "PlayerPrefs.json"); } set { prefsPath = value; } }
        public static int FrameCount { get; private set; }
        public static bool QuitRequested { get; internal set; }

        internal static int suspend, loadingAsset;
        internal static double time;
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Component> components = new List<Component>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<KeyValuePair<Object, float>> pendingDestroy = new List<KeyValuePair<Object, float>>();

        public static void Reset()
        {
            foreach (var g in Roots()) DestroyNow(g);
            objects.Clear(); components.Clear(); coroutines.Clear(); pendingDestroy.Clear();
            SceneManager.HostReset();
            time = 0; Time.deltaTime = 0; FrameCount = 0;
            Input.HostClear();
            QuitRequested = false;
            Resources.cache.Clear();
            PlayerPrefs.Reload();
        }

        public static void Run(float seconds)
        {
            int n = (int)Math.Round(seconds / FrameDelta);
            if (n < 1 && seconds > 0) n = 1;
            for (int i = 0; i < n && !QuitRequested; i++) Step();
        }

        public static void Step()
        {
            FrameCount++;
            // Every frame gets the same FrameDelta here, whereas Unity's deltaTime follows the
            // real time the last frame took.
            Time.deltaTime = FrameDelta;
            time += FrameDelta;
            Input.HostBeginFrame();
            SceneManager.HostProcessLoad();
            foreach (var c in components.ToArray())
                if (c is MonoBehaviour mb && !mb.started && mb.enabledCalled && !mb.destroyed && mb.go.activeInHierarchy)
                {
                    mb.started = true;
                    var m = Messages.Find(mb.GetType(), "Start", 0);
                    if (m != null && Messages.Invoke(mb, m, null) is IEnumerator e && !mb.destroyed && mb.go.activeInHierarchy) mb.StartCoroutine(e);
                }
            foreach (var c in components.ToArray())
            {
                if (c.destroyed || !c.enabledCalled) continue;
                // Animators advance inside this Update pass, in component order, so an Update on a
                // later component already sees the new state, whereas Unity runs its animation
                // update after every Update and before LateUpdate.
                if (c is MonoBehaviour mb) { if (mb.started) Messages.Call(mb, "Update"); }
                else if (c is Animator an) an.EngineUpdate(Time.deltaTime);
            }
            // resumed in the order they yielded (first in, first out)
            foreach (var co in coroutines.Where(c => !c.done).OrderBy(c => c.seq).ToArray()) if (!co.done && co.Ready()) co.Advance();
            foreach (var c in components.ToArray())
                if (c is MonoBehaviour mb && mb.started && mb.enabledCalled && !mb.destroyed) Messages.Call(mb, "LateUpdate");
            // Physics steps once per frame here, with the frame's delta and after LateUpdate, and
            // no FixedUpdate is sent, whereas Unity steps physics at its fixed timestep, together
            // with FixedUpdate, before Update.
            Physics.Simulate(Time.deltaTime);
            foreach (var co in coroutines.Where(c => !c.done && c.endOfFrame).OrderBy(c => c.seq).ToArray()) if (!co.done && co.endOfFrame) { co.endOfFrame = false; co.Advance(); }
            // Destroys asked for by OnDestroy handlers are carried out in the same pass.
            for (var due = Due(); due.Count > 0; due = Due())
                foreach (var p in due) { pendingDestroy.Remove(p); DestroyNow(p.Key); }
            coroutines.RemoveAll(c => c.done);
            objects.RemoveAll(g => g.destroyed);
            components.RemoveAll(c => c.destroyed);
            Input.HostEndFrame();
        }

        static List<KeyValuePair<Object, float>> Due() { return pendingDestroy.Where(p => p.Value <= Time.time + 1e-4f).ToList(); }

        internal static void DestroyNow(Object obj)
        {
            if (!Object.Alive(obj)) return;
            if (obj is GameObject g)
            {
                foreach (var ch in g.transform.children.ToArray()) DestroyNow(ch.gameObject);
                foreach (var c in g.components.ToArray()) if (!(c is Transform)) DestroyComponent(c);
                g.transform.destroyed = true;
                g.destroyed = true;
                if (g.transform.parent != null) g.transform.parent.children.Remove(g.transform);
            }
            else if (obj is Component c) { if (!(c is Transform)) { DestroyComponent(c); c.go.components.Remove(c); } }
            else obj.destroyed = true;
        }
        static void DestroyComponent(Component c)
        {
            // As in Unity, the component still compares as alive inside its own OnDisable and OnDestroy.
            if (c.destroyed || c.destroying) return;
            c.destroying = true;
            if (c.enabledCalled) { c.enabledCalled = false; c.OnEngineDisable(); }
            c.OnEngineDestroy();
            if (c.awoken && c is MonoBehaviour mb) Messages.Call(mb, "OnDestroy");
            c.destroyed = true;
        }

        public static List<GameObject> Roots() { return objects.Where(g => !g.destroyed && g.transform.parent == null).ToList(); }

        public static GameObject FindByPath(string path)
        {
            var segs = path.Split(new[] { '/' }, 2);
            var rest = segs.Length > 1 ? segs[1] : "";
            foreach (var r in Roots()) if (r.name == segs[0]) { var t = r.transform.Find(rest); if (t != null) return t.gameObject; }
            foreach (var r in Roots()) { var f = Below(r.transform, segs[0], rest); if (f != null) return f.gameObject; }
            return null;
        }
        static Transform Below(Transform t, string first, string rest)
        {
            foreach (var c in t.children)
            {
                if (c.name == first) { var f = c.Find(rest); if (f != null) return f; }
                var d = Below(c, first, rest);
                if (d != null) return d;
            }
            return null;
        }

        internal static IEnumerable<Object> LiveObjects(Type type, bool includeInactive)
        {
            if (type == typeof(GameObject) || type == typeof(Object))
                foreach (var g in objects) if (!g.destroyed && (includeInactive || g.activeInHierarchy)) yield return g;
            if (type == typeof(GameObject)) yield break;
            foreach (var c in components)
                if (!c.destroyed && type.IsInstanceOfType(c) && (includeInactive || c.go.activeInHierarchy)) yield return c;
        }
    }

    public static class Time
    {
        public static float time { get { return (float)EngineHost.time; } }
        public static float deltaTime { get; internal set; }
        public static int frameCount { get { return EngineHost.FrameCount; } }
    }

    public class YieldInstruction { }
    public sealed class WaitForSeconds : YieldInstruction { internal readonly float seconds; public WaitForSeconds(float seconds) { this.seconds = seconds; } }
    public sealed class WaitForEndOfFrame : YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour owner;
        internal readonly IEnumerator root;
        internal readonly string methodName;
        readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal bool done, endOfFrame;
        int resumeFrame;
        double waitUntil = -1;
        Coroutine waitFor;

        internal Coroutine(MonoBehaviour owner, IEnumerator e, string methodName) { this.owner = owner; root = e; this.methodName = methodName; stack.Push(e); }
        internal void Stop() { done = true; stack.Clear(); owner.routines.Remove(this); }
        internal bool Ready()
        {
            if (endOfFrame) return false;
            if (waitFor != null) return waitFor.done;
            if (waitUntil >= 0) return EngineHost.time >= waitUntil - 1e-4;
            return EngineHost.FrameCount >= resumeFrame;
        }
        static long yields;
        internal long seq;
        internal void Advance() { Step(); seq = ++yields; }
        void Step()
        {
            waitFor = null; waitUntil = -1;
            while (!done)
            {
                if (stack.Count == 0)
                {
                    Stop();
                    // a coroutine waiting on this one goes on in the same frame
                    foreach (var o in EngineHost.coroutines.ToArray()) if (!o.done && o.waitFor == this) o.Advance();
                    return;
                }
                var top = stack.Peek();
                bool moved;
                try { moved = top.MoveNext(); }
                catch (Exception ex) { Debug.LogException(ex); Stop(); return; }
                if (done) return;
                if (!moved) { stack.Pop(); continue; }
                var y = top.Current;
                if (y is WaitForSeconds w) { waitUntil = EngineHost.time + w.seconds; return; }
                if (y is WaitForEndOfFrame) { endOfFrame = true; return; }
                if (y is Coroutine c) { if (!c.done) { waitFor = c; return; } resumeFrame = EngineHost.FrameCount + 1; return; }
                if (y is IEnumerator e) { stack.Push(e); continue; }
                resumeFrame = EngineHost.FrameCount + 1;
                return;
            }
        }
    }
}
