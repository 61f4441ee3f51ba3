// Stand-in for Unity's legacy Animation (Animation, AnimationState, AnimationClip, PlayMode) and Mecanim's Animator
// (parameters, Play, AnimatorStateInfo, AnimationEvent). Nothing moves: Animation plays a clip by name for its length on
// the simulated game clock (looping wrap modes play until another clip is played); Animator keeps its parameters and its
// current state, which, as a controller's exit-time transition would, goes back to the default state after a second; a
// trigger set can start a state (a transition) and a state's animation events are sent to the object as its time passes them.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum PlayMode { StopSameLayer = 0, StopAll = 4 }

    public sealed class AnimationClip : Object
    {
        readonly Dictionary<string, AnimationCurve> curves = new Dictionary<string, AnimationCurve>();
        float fixedLength = -1f;

        public AnimationClip() { }
        // The stand-in's own: a clip of the given length, as an imported clip would be.
        public AnimationClip(string name, float length) { this.name = name; fixedLength = length; }

        public WrapMode wrapMode { get; set; } = WrapMode.Default;
        public float length
        {
            get
            {
                if (fixedLength >= 0f) return fixedLength;
                float end = 0f;
                foreach (AnimationCurve c in curves.Values)
                    if (c != null && c.length > 0) end = Mathf.Max(end, c.keys[c.length - 1].time);
                return end;
            }
        }
        public void SetCurve(string relativePath, System.Type type, string propertyName, AnimationCurve curve)
        {
            string key = relativePath + "|" + type?.Name + "|" + propertyName;
            if (curve == null) curves.Remove(key); else curves[key] = curve;
        }
        // The stand-in's own: the curve set for a path, type and property (null if none), to be read.
        public AnimationCurve GetCurve(string relativePath, System.Type type, string propertyName)
        {
            return curves.TryGetValue(relativePath + "|" + type?.Name + "|" + propertyName, out AnimationCurve c) ? c : null;
        }
    }

    public sealed class AnimationState
    {
        internal Animation owner;
        internal bool playing;
        internal float startClock, startTime;

        public string name { get; set; }
        public AnimationClip clip { get; internal set; }
        public float length { get { return clip != null ? clip.length : 0f; } }
        public float speed { get; set; } = 1f;
        public int layer { get; set; }
        public WrapMode wrapMode { get; set; } = WrapMode.Default;
        WrapMode Wrap { get { WrapMode w = wrapMode != WrapMode.Default ? wrapMode : owner.wrapMode; return w != WrapMode.Default ? w : (clip != null ? clip.wrapMode : w); } }
        internal bool Ended { get { WrapMode w = Wrap; return (w == WrapMode.Default || w == WrapMode.Once) && Raw >= length; } }
        float Raw { get { return playing ? startTime + (Time.time - startClock) * speed : startTime; } }
        internal void Start(float from) { playing = true; startTime = from; startClock = Time.time; }
    }

    public sealed class Animation : Behaviour
    {
        List<AnimationState> states = new List<AnimationState>();

        public AnimationClip clip { get; set; }
        public bool playAutomatically { get; set; } = true;
        public bool animatePhysics { get; set; }
        public WrapMode wrapMode { get; set; } = WrapMode.Default;

        public AnimationState this[string name] { get { return states.FirstOrDefault(s => s.name == name); } }
        public AnimationClip GetClip(string name) { return this[name]?.clip; }
        public void AddClip(AnimationClip clip, string newName)
        {
            RemoveClip(newName);
            states.Add(new AnimationState { owner = this, name = newName, clip = clip });
        }
        public void RemoveClip(string clipName) { states.RemoveAll(s => s.name == clipName); }

        internal void Refresh() { foreach (AnimationState s in states) if (s.playing && s.Ended) s.playing = false; }
        public bool isPlaying { get { Refresh(); return states.Any(s => s.playing); } }
        public bool IsPlaying(string name) { Refresh(); AnimationState s = this[name]; return s != null && s.playing; }

        // Play() plays the default clip, taking it into the list as Unity's inspector would have.
        public bool Play() { return Play(PlayMode.StopSameLayer); }
        public bool Play(PlayMode mode)
        {
            if (clip == null) return false;
            AnimationState s = states.FirstOrDefault(x => x.clip == clip) ?? this[clip.name];
            if (s == null) { AddClip(clip, clip.name); s = this[clip.name]; }
            return Play(s.name, mode);
        }
        public bool Play(string animation) { return Play(animation, PlayMode.StopSameLayer); }
        public bool Play(string animation, PlayMode mode)
        {
            AnimationState s = this[animation];
            if (s == null)
            {
                Debug.LogWarning("The animation state " + animation + " could not be played because it couldn't be found!");
                return false;
            }
            foreach (AnimationState other in states)
                if (other != s && (mode == PlayMode.StopAll || other.layer == s.layer)) other.playing = false;
            s.Start(0f);
            return true;
        }

        void OnEnable() { if (playAutomatically && clip != null && !isPlaying) Play(); }
    }

    public struct AnimatorStateInfo
    {
        internal string stateName;
        public bool IsName(string name) { return name == stateName || name == "Base Layer." + stateName; }
    }

    public sealed class AnimationEvent
    {
        public string functionName { get; set; }
        public float time { get; set; }
    }

    public sealed class Animator : Behaviour
    {
        readonly Dictionary<string, object> parameters = new Dictionary<string, object>();
        string state;
        float stateTime;

        // The stand-in's own: the state the controller rests in (each state lasts 1 s).
        public string defaultState { get; set; } = "Idle";
        public string currentState { get { return state ?? defaultState; } }
        // The stand-in's own: the state a set trigger starts (the trigger is used up), and each state's animation events.
        public Dictionary<string, string> triggerStates = new Dictionary<string, string>();
        public Dictionary<string, AnimationEvent[]> stateEvents = new Dictionary<string, AnimationEvent[]>();

        public bool animatePhysics { get; set; }
        public float speed { get; set; } = 1f;

        T Get<T>(string name) { return parameters.TryGetValue(name, out object v) && v is T t ? t : default(T); }
        public void SetBool(string name, bool value) { parameters[name] = value; }
        public bool GetBool(string name) { return Get<bool>(name); }
        public void SetFloat(string name, float value) { parameters[name] = value; }
        public float GetFloat(string name) { return Get<float>(name); }
        public void SetTrigger(string name) { parameters[name] = true; }
        public void ResetTrigger(string name) { parameters[name] = false; }

        float LengthOf(string s) { return 1f; }
        public void Play(string stateName) { Play(stateName, -1, 0f); }
        public void Play(string stateName, int layer, float normalizedTime)
        {
            state = stateName;
            stateTime = float.IsNegativeInfinity(normalizedTime) ? 0f : normalizedTime * LengthOf(stateName);
        }
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            return new AnimatorStateInfo { stateName = currentState };
        }

        void Update()
        {
            foreach (var t in triggerStates) if (GetBool(t.Key)) { ResetTrigger(t.Key); Play(t.Value); }
            float before = stateTime;
            stateTime += Time.deltaTime * speed;
            if (stateEvents.TryGetValue(currentState, out AnimationEvent[] events))
                foreach (AnimationEvent e in events)
                    if (e.time >= before && e.time < stateTime) gameObject.SendMessage(e.functionName, SendMessageOptions.DontRequireReceiver);
            if (state != null && state != defaultState && stateTime >= LengthOf(state)) { state = null; stateTime = 0f; }
        }
    }
}
