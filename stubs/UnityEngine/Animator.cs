// Stand-in for the Unity engine's Animator: states with a length, looping or going on to a next
// state, bool and int parameters that set off transitions from any state, speed, and
// animation events (a method name and an optional argument) sent to the object when the clip
// passes them. The host gives each animator its states, as an animation asset would.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public struct AnimatorStateInfo
    {
        internal string state;
        public float normalizedTime { get; internal set; }
        public float length { get; internal set; }
        public bool IsName(string name) => state == name || (state != null && state.EndsWith("." + name));
        public override string ToString() => state;
    }

    public class Animator : Behaviour, IEngineUpdate
    {
        public class State
        {
            public string name, next;
            public float length = 1;
            public bool loop;
            public List<(float time, string method, object arg)> events = new List<(float, string, object)>();
            // Objects the clip switches on or off, as an animated "active" property does.
            public List<(GameObject target, bool active)> activations = new List<(GameObject, bool)>();
        }

        public List<State> states = new List<State>();
        public List<(string param, object value, string to)> transitions = new List<(string, object, string)>();
        public float speed = 1;
        public AnimatorUpdateMode updateMode;
        [NoClone] State current;
        [NoClone] float elapsed;
        [NoClone] bool activationDue;

        // What the host's scene gives the animator.
        public State AddState(string name, float length = 1, bool loop = false, string next = null)
        {
            var s = new State { name = name, length = length, loop = loop, next = next };
            states.Add(s);
            return s;
        }
        public Animator AddEvent(string state, float time, string method, object arg = null)
        {
            states.First(s => s.name == state).events.Add((time, method, arg));
            return this;
        }
        public Animator AddActivation(string state, GameObject target, bool active)
        {
            states.First(s => s.name == state).activations.Add((target, active));
            return this;
        }
        public Animator AddTransition(string param, object value, string to)
        {
            transitions.Add((param, value, to));
            return this;
        }

        internal override void OnAwake() { if (current == null && states.Count > 0) Enter(states[0]); }

        public void Play(string stateName) => Play(stateName, -1, 0);
        public void Play(string stateName, int layer) => Play(stateName, layer, 0);
        public void Play(string stateName, int layer, float normalizedTime)
        {
            State s = states.FirstOrDefault(x => x.name == stateName);
            if (s == null) { Debug.LogWarning("Animator " + name + ": state " + stateName + " not found"); return; }
            Enter(s);
            elapsed = normalizedTime * s.length;
        }
        void Enter(State s) { current = s; elapsed = 0; activationDue = true; }

        public void SetBool(string name, bool value) => Set(name, value);
        public void SetInteger(string name, int value) => Set(name, value);
        void Set(string name, object value)
        {
            foreach (var t in transitions)
                if (t.param == name && Equals(t.value, value) && (current == null || current.name != t.to))
                {
                    Play(t.to);
                    break;
                }
        }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layer) => new AnimatorStateInfo
        {
            state = current?.name,
            length = current?.length ?? 0,
            normalizedTime = current == null || current.length <= 0 ? 0 : elapsed / current.length
        };

        public void EngineUpdate(float dt)
        {
            if (activationDue && current != null && enabled)
            {
                // The clip's first frame is applied in the animator's update, after Start.
                activationDue = false;
                foreach (var a in current.activations) a.target.SetActive(a.active);
            }
            // A clip held at its end (no loop, no next state) has passed all its events.
            if (current == null || !enabled || (elapsed >= current.length && !current.loop && current.next == null)) return;
            float step = (updateMode == AnimatorUpdateMode.UnscaledTime ? dt : dt * Time.timeScale) * speed;
            if (step <= 0) return;
            State s = current;
            float from = elapsed, to = elapsed + step;
            elapsed = to;
            foreach (var e in s.events)
                if (e.time >= from && e.time < to || (e.time >= s.length && from < s.length && to >= s.length && e.time == s.length))
                {
                    gameObject.SendMessage(e.method, e.arg, SendMessageOptions.DontRequireReceiver);
                    if (current != s) return;
                }
            if (elapsed >= s.length)
            {
                if (s.loop) elapsed -= s.length;
                else if (s.next != null) Play(s.next);
                else elapsed = s.length;
            }
        }
    }
    public enum AnimatorUpdateMode { Normal, AnimatePhysics, UnscaledTime }
}
