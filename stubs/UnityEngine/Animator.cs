// Stand-in for the Unity engine (plain replacement so the project's code runs): Animator with a controller read from JSON, Animation.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum AnimatorControllerParameterType { Float = 1, Int = 3, Bool = 4, Trigger = 9 }
    public enum AnimatorCullingMode { AlwaysAnimate = 0, CullUpdateTransforms = 1, CullCompletely = 2 }
    public enum AnimatorUpdateMode { Normal = 0, AnimatePhysics = 1, UnscaledTime = 2 }

    public class RuntimeAnimatorController : Object
    {
        public class State { public string name; public float length = 1f; public bool loop; }
        public class Condition { public string param; public string mode = "If"; public float value; }
        public class Transition { public string from = "Any"; public string to; public float exitTime = -1f; public List<Condition> conditions = new List<Condition>(); }
        public string defaultState;
        public List<State> states = new List<State>();
        public List<Transition> transitions = new List<Transition>();
        public AnimationClip[] animationClips { get { return states.Select(s => new AnimationClip { name = s.name, length = s.length }).ToArray(); } }
    }
    public class AnimationClip : Object { public float length = 1f; public bool isLooping; public float frameRate = 30f; }
    public class Avatar : Object { }

    public struct AnimatorStateInfo
    {
        internal string stateName;
        public int fullPathHash { get; internal set; }
        public int shortNameHash { get; internal set; }
        public int nameHash { get { return fullPathHash; } }
        public float normalizedTime { get; internal set; }
        public float length { get; internal set; }
        public bool loop { get; internal set; }
        public float speed { get { return 1f; } }
        public int tagHash { get { return 0; } }
        public bool IsName(string name) { return name == stateName || name == "Base Layer." + stateName; }
        public bool IsTag(string tag) { return false; }
    }
    public struct AnimatorClipInfo { public AnimationClip clip { get; internal set; } public float weight { get; internal set; } }
    public class AnimatorControllerParameter { public string name; public AnimatorControllerParameterType type; public int nameHash { get { return Animator.StringToHash(name); } } }

    public class Animator : Behaviour
    {
        public RuntimeAnimatorController runtimeAnimatorController;
        public Avatar avatar;
        public bool applyRootMotion;
        public float speed = 1f;
        public AnimatorCullingMode cullingMode;
        public AnimatorUpdateMode updateMode;
        readonly Dictionary<int, float> floats = new Dictionary<int, float>();
        readonly Dictionary<int, int> ints = new Dictionary<int, int>();
        readonly Dictionary<int, bool> bools = new Dictionary<int, bool>();
        readonly HashSet<int> triggers = new HashSet<int>();
        RuntimeAnimatorController.State current;
        float stateTime;
        string pendingPlay;
        bool entered;

        public static int StringToHash(string name)
        {
            // CRC32 of the name, as a signed int
            uint crc = 0xFFFFFFFF;
            foreach (var b in System.Text.Encoding.UTF8.GetBytes(name ?? ""))
            {
                crc ^= b;
                for (int k = 0; k < 8; k++) crc = (crc & 1) != 0 ? (crc >> 1) ^ 0xEDB88320u : crc >> 1;
            }
            return (int)~crc;
        }

        public void SetFloat(string name, float value) { floats[StringToHash(name)] = value; }
        public void SetFloat(int id, float value) { floats[id] = value; }
        public void SetFloat(string name, float value, float dampTime, float deltaTime) { SetFloat(name, value); }
        public float GetFloat(string name) { return GetFloat(StringToHash(name)); }
        public float GetFloat(int id) { return floats.TryGetValue(id, out var v) ? v : 0f; }
        public void SetInteger(string name, int value) { ints[StringToHash(name)] = value; }
        public void SetInteger(int id, int value) { ints[id] = value; }
        public int GetInteger(string name) { return GetInteger(StringToHash(name)); }
        public int GetInteger(int id) { return ints.TryGetValue(id, out var v) ? v : 0; }
        public void SetBool(string name, bool value) { bools[StringToHash(name)] = value; }
        public void SetBool(int id, bool value) { bools[id] = value; }
        public bool GetBool(string name) { return GetBool(StringToHash(name)); }
        public bool GetBool(int id) { return bools.TryGetValue(id, out var v) && v; }
        public void SetTrigger(string name) { triggers.Add(StringToHash(name)); }
        public void SetTrigger(int id) { triggers.Add(id); }
        public void ResetTrigger(string name) { triggers.Remove(StringToHash(name)); }
        public void ResetTrigger(int id) { triggers.Remove(id); }
        public bool isInitialized { get { return runtimeAnimatorController != null; } }
        public int layerCount { get { return 1; } }
        public AnimatorControllerParameter[] parameters
        {
            get
            {
                var c = runtimeAnimatorController; if (c == null) return new AnimatorControllerParameter[0];
                return c.transitions.SelectMany(t => t.conditions).GroupBy(x => x.param).Select(g => new AnimatorControllerParameter { name = g.Key, type = g.First().mode == "If" || g.First().mode == "IfNot" ? AnimatorControllerParameterType.Bool : AnimatorControllerParameterType.Int }).ToArray();
            }
        }

        public void Play(string stateName) { Play(stateName, -1, float.NegativeInfinity); }
        public void Play(string stateName, int layer) { Play(stateName, layer, float.NegativeInfinity); }
        public void Play(string stateName, int layer, float normalizedTime)
        {
            var s = Find(stateName);
            if (s == null) { Debug.LogWarning("Animator.Play: State could not be found: " + stateName); return; }
            Enter(s, float.IsNegativeInfinity(normalizedTime) ? 0f : normalizedTime * s.length);
        }
        public void Play(int stateNameHash, int layer = -1, float normalizedTime = float.NegativeInfinity)
        {
            var s = runtimeAnimatorController?.states.FirstOrDefault(x => StringToHash(x.name) == stateNameHash || StringToHash("Base Layer." + x.name) == stateNameHash);
            if (s != null) Enter(s, float.IsNegativeInfinity(normalizedTime) ? 0f : normalizedTime * s.length);
        }
        public void CrossFade(string stateName, float transitionDuration) { Play(stateName); }
        public void CrossFade(string stateName, float transitionDuration, int layer) { Play(stateName); }
        public void CrossFadeInFixedTime(string stateName, float transitionDuration) { Play(stateName); }
        public void Rebind() { current = null; entered = false; stateTime = 0; }
        public void Update(float deltaTime) { EngineUpdate(deltaTime); }

        RuntimeAnimatorController.State Find(string name)
        {
            if (name == null || runtimeAnimatorController == null) return null;
            if (name.StartsWith("Base Layer.")) name = name.Substring(11);
            return runtimeAnimatorController.states.FirstOrDefault(s => s.name == name);
        }
        void Enter(RuntimeAnimatorController.State s, float time) { current = s; stateTime = time; entered = true; }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            EnsureEntered();
            if (current == null) return new AnimatorStateInfo { stateName = "", fullPathHash = 0, shortNameHash = 0 };
            float len = current.length > 0 ? current.length : 1f;
            return new AnimatorStateInfo
            {
                stateName = current.name, fullPathHash = StringToHash("Base Layer." + current.name), shortNameHash = StringToHash(current.name),
                normalizedTime = stateTime / len, length = current.length, loop = current.loop
            };
        }
        public AnimatorStateInfo GetNextAnimatorStateInfo(int layerIndex) { return new AnimatorStateInfo { stateName = "" }; }
        public bool IsInTransition(int layerIndex) { return false; }
        public AnimatorClipInfo[] GetCurrentAnimatorClipInfo(int layerIndex)
        {
            EnsureEntered();
            return current == null ? new AnimatorClipInfo[0] : new[] { new AnimatorClipInfo { clip = new AnimationClip { name = current.name, length = current.length, isLooping = current.loop }, weight = 1f } };
        }

        void EnsureEntered()
        {
            if (entered || runtimeAnimatorController == null) return;
            var d = Find(runtimeAnimatorController.defaultState) ?? runtimeAnimatorController.states.FirstOrDefault();
            if (d != null) Enter(d, 0f);
        }

        internal void EngineUpdate(float dt)
        {
            if (runtimeAnimatorController == null) return;
            if (!entered) { EnsureEntered(); }
            else stateTime += dt * speed;
            if (current == null) return;
            float len = current.length > 0 ? current.length : 1f;
            float nt = stateTime / len;
            foreach (var t in runtimeAnimatorController.transitions)
            {
                bool any = t.from == "Any";
                if (!any && t.from != current.name) continue;
                if (any && t.to == current.name) continue;
                if (t.exitTime >= 0 && nt < t.exitTime) continue;
                if (!t.conditions.All(Holds)) continue;
                foreach (var c in t.conditions) if (c.mode == "If" && triggers.Contains(StringToHash(c.param))) triggers.Remove(StringToHash(c.param));
                var to = Find(t.to);
                if (to != null) Enter(to, 0f);
                break;
            }
        }
        bool Holds(RuntimeAnimatorController.Condition c)
        {
            int h = StringToHash(c.param);
            switch (c.mode)
            {
                case "If": return triggers.Contains(h) || GetBool(h);
                case "IfNot": return !triggers.Contains(h) && !GetBool(h);
                case "Equals": return Value(h) == c.value;
                case "NotEqual": return Value(h) != c.value;
                case "Greater": return Value(h) > c.value;
                case "Less": return Value(h) < c.value;
            }
            return false;
        }
        float Value(int h) { return ints.TryGetValue(h, out var i) ? i : floats.TryGetValue(h, out var f) ? f : 0f; }
    }

    public enum WrapMode { Once = 1, Loop = 2, PingPong = 4, Default = 0, ClampForever = 8 }
    public class Animation : Behaviour
    {
        public AnimationClip clip;
        public bool playAutomatically = true;
        public WrapMode wrapMode;
        string playing; float until;
        public bool isPlaying { get { return playing != null && Time.time < until; } }
        public bool Play() { return Play(clip != null ? clip.name : ""); }
        public bool Play(string animation) { playing = animation; until = Time.time + (clip != null ? clip.length : 1f); return true; }
        public bool IsPlaying(string name) { return playing == name && isPlaying; }
        public void Stop() { playing = null; }
        public void CrossFade(string animation) { Play(animation); }
    }
}
