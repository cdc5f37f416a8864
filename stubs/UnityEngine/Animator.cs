// Stand-in for the Unity engine (plain replacement so the project's code runs): Animator with a controller read from JSON.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class RuntimeAnimatorController : Object
    {
        public class State { public string name; public float length = 1f; public bool loop; }
        public class Condition { public string param; public string mode = "If"; public float value; }
        public class Transition { public string from = "Any"; public string to; public float exitTime = -1f; public List<Condition> conditions = new List<Condition>(); }
        public string defaultState;
        public List<State> states = new List<State>();
        public List<Transition> transitions = new List<Transition>();
    }

    public struct AnimatorStateInfo
    {
        internal string stateName;
        public int fullPathHash { get; internal set; }
        public int shortNameHash { get; internal set; }
        public float normalizedTime { get; internal set; }
        public float length { get; internal set; }
        public bool loop { get; internal set; }
        public bool IsName(string name) { return name == stateName || name == "Base Layer." + stateName; }
    }

    public class Animator : Behaviour
    {
        public RuntimeAnimatorController runtimeAnimatorController;
        public float speed = 1f;
        readonly Dictionary<int, float> floats = new Dictionary<int, float>();
        readonly Dictionary<int, int> ints = new Dictionary<int, int>();
        readonly Dictionary<int, bool> bools = new Dictionary<int, bool>();
        readonly HashSet<int> triggers = new HashSet<int>();
        RuntimeAnimatorController.State current;
        float stateTime;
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
        public void SetInteger(string name, int value) { ints[StringToHash(name)] = value; }
        public int GetInteger(string name) { return GetInteger(StringToHash(name)); }
        public int GetInteger(int id) { return ints.TryGetValue(id, out var v) ? v : 0; }
        public void SetBool(string name, bool value) { bools[StringToHash(name)] = value; }
        public bool GetBool(string name) { return GetBool(StringToHash(name)); }
        public bool GetBool(int id) { return bools.TryGetValue(id, out var v) && v; }
        public void SetTrigger(string name) { triggers.Add(StringToHash(name)); }

        public void Play(string stateName) { Play(stateName, -1, float.NegativeInfinity); }
        /// <summary>
        /// Unlike Unity, which applies Play at the next animator update, this stub enters the state
        /// at once and ignores the layer argument, so GetCurrentAnimatorStateInfo reports the new
        /// state in the same frame.
        /// </summary>
        public void Play(string stateName, int layer, float normalizedTime)
        {
            var s = Find(stateName);
            if (s == null) { Debug.LogWarning("Animator.Play: State could not be found: " + stateName); return; }
            Enter(s, float.IsNegativeInfinity(normalizedTime) ? 0f : normalizedTime * s.length);
        }

        RuntimeAnimatorController.State Find(string name)
        {
            if (name == null || runtimeAnimatorController == null) return null;
            if (name.StartsWith("Base Layer.")) name = name.Substring(11);
            return runtimeAnimatorController.states.FirstOrDefault(s => s.name == name);
        }
        void Enter(RuntimeAnimatorController.State s, float time) { current = s; stateTime = time; entered = true; }

        /// <summary>
        /// layerIndex is ignored here, because the stub keeps one state for the whole Animator,
        /// whereas Unity reports the state of the given layer.
        /// </summary>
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

        void EnsureEntered()
        {
            if (entered || runtimeAnimatorController == null) return;
            var d = Find(runtimeAnimatorController.defaultState) ?? runtimeAnimatorController.states.FirstOrDefault();
            if (d != null) Enter(d, 0f);
        }

        /// <summary>
        /// A transition whose conditions hold switches state at once here, whereas Unity blends
        /// over the transition's duration and keeps the old state as the current one until the
        /// blend ends.
        /// </summary>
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
}
