// Stand-in for Unity's (Shuriken) ParticleSystem: no particles are made; it keeps its settings and plays on the
// simulated game clock (particles follow timeScale): a looping system plays until stopped, a one-shot system for its
// duration plus its particles' lifetime. Play, Stop, Clear and Simulate reach the child systems as in Unity.
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class ParticleSystem : Component
    {
        enum State { Stopped, Playing, Paused }
        State state;
        float elapsedAtAnchor, anchorClock;

        // duration is read-only in Unity; the setter is the stand-in's own, for the host's scene data.
        public float duration { get; set; } = 5f;
        public bool loop { get; set; } = true;
        public bool playOnAwake { get; set; } = true;
        public bool enableEmission { get; set; } = true;
        public float startLifetime { get; set; } = 5f;

        float Elapsed { get { return state == State.Playing ? elapsedAtAnchor + (Time.time - anchorClock) : elapsedAtAnchor; } }
        void Refresh()
        {
            if (state == State.Playing && !loop && Elapsed >= duration + startLifetime) { state = State.Stopped; elapsedAtAnchor = 0f; }
        }
        public bool isPlaying { get { Refresh(); return state == State.Playing; } }

        IEnumerable<ParticleSystem> Systems(bool withChildren)
        {
            if (!withChildren) return new[] { this };
            return GetComponentsInChildren<ParticleSystem>(true);
        }
        public void Play() { Play(true); }
        public void Play(bool withChildren)
        {
            foreach (ParticleSystem ps in Systems(withChildren))
            {
                ps.Refresh();
                if (ps.state == State.Playing) continue;
                ps.state = State.Playing;
                ps.anchorClock = Time.time;
            }
        }
        public void Stop() { Stop(true); }
        public void Stop(bool withChildren) { foreach (ParticleSystem ps in Systems(withChildren)) { ps.state = State.Stopped; ps.elapsedAtAnchor = 0f; } }
        public void Clear() { Clear(true); }
        public void Clear(bool withChildren) { }
        // Runs the system forward by t seconds and leaves it paused there, as Unity does.
        public void Simulate(float t) { Simulate(t, true, true); }
        public void Simulate(float t, bool withChildren) { Simulate(t, withChildren, true); }
        public void Simulate(float t, bool withChildren, bool restart)
        {
            foreach (ParticleSystem ps in Systems(withChildren))
            {
                ps.Refresh();
                float from = restart ? 0f : ps.Elapsed;
                ps.elapsedAtAnchor = from + Mathf.Max(0f, t);
                ps.state = State.Paused;
            }
        }

        void Awake() { state = State.Stopped; elapsedAtAnchor = 0f; if (playOnAwake) Play(false); }
    }
}
