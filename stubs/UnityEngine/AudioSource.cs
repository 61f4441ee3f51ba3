// Stand-in for Unity's AudioSource, AudioListener, AudioSettings, AudioReverbFilter, AudioRolloffMode and
// AudioReverbPreset: no sound is made; playback is timed on the simulated unscaled clock (audio ignores timeScale),
// so isPlaying and time behave as a playing clip would.
namespace UnityEngine
{
    /// <summary>
    /// Unity also has Custom (2), which this stub leaves out.
    /// </summary>
    public enum AudioRolloffMode { Logarithmic = 0, Linear = 1 }
    /// <summary>
    /// Unity defines many more presets, and this stub declares only these two.
    /// </summary>
    public enum AudioReverbPreset { Room = 3, User = 27 }

    public sealed class AudioSource : Behaviour
    {
        enum State { Stopped, Playing }

        AudioClip clipValue;
        float volumeValue = 1f, pitchValue = 1f, panValue;
        bool loopValue, timeSet;
        State state;
        float anchorPosition, anchorClock;

        public bool playOnAwake { get; set; } = true;
        public float minDistance { get; set; } = 1f;
        public float maxDistance { get; set; } = 500f;
        public float dopplerLevel { get; set; } = 1f;
        public AudioRolloffMode rolloffMode { get; set; } = AudioRolloffMode.Logarithmic;

        static float Now { get { return Time.unscaledTime; } }

        public AudioClip clip
        {
            get { return clipValue; }
            set
            {
                if (ReferenceEquals(clipValue, value)) return;
                clipValue = value;
                state = State.Stopped; anchorPosition = 0f; timeSet = false;
            }
        }
        public float volume { get { return volumeValue; } set { volumeValue = Mathf.Clamp01(value); } }
        public float pitch { get { return pitchValue; } set { Reanchor(); pitchValue = Mathf.Clamp(value, -3f, 3f); } }
        public bool loop { get { return loopValue; } set { Reanchor(); loopValue = value; } }
        public float pan { get { return panValue; } set { panValue = Mathf.Clamp(value, -1f, 1f); } }

        float RawPosition
        {
            get
            {
                if (state != State.Playing) return anchorPosition;
                // Negative pitch still moves time forward here. In Unity it plays the clip
                // backwards.
                return anchorPosition + Mathf.Max(0f, Now - anchorClock) * Mathf.Abs(pitchValue);
            }
        }
        // A non-looping clip that has run its length stops and goes back to the start, as in Unity.
        void Refresh()
        {
            if (state != State.Playing) return;
            if (clipValue == null) { state = State.Stopped; anchorPosition = 0f; return; }
            if (!loopValue && RawPosition >= clipValue.length) { state = State.Stopped; anchorPosition = 0f; }
        }
        void Reanchor()
        {
            Refresh();
            if (state != State.Playing) return;
            float p = RawPosition;
            if (loopValue && clipValue != null && clipValue.length > 0f) p %= clipValue.length;
            anchorPosition = p;
            anchorClock = Mathf.Max(Now, anchorClock);
        }

        public bool isPlaying
        {
            get
            {
                Refresh();
                return state == State.Playing;
            }
        }
        public float time
        {
            get
            {
                Refresh();
                if (clipValue == null) return 0f;
                float p = RawPosition;
                return loopValue && clipValue.length > 0f ? p % clipValue.length : Mathf.Min(p, clipValue.length);
            }
            set
            {
                if (clipValue == null) return;
                Refresh();
                anchorPosition = Mathf.Clamp(value, 0f, clipValue.length);
                if (state == State.Playing) anchorClock = Mathf.Max(Now, anchorClock);
                timeSet = true;
            }
        }

        public void Play() { PlayDelayed(0f); }
        public void PlayDelayed(float delay)
        {
            if (clipValue == null) return;
            if (!isActiveAndEnabled) { Debug.LogWarning("Can not play a disabled audio source"); return; }
            Refresh();
            // Play restarts a playing clip, from the time set just before if one was.
            if (state == State.Playing) anchorPosition = timeSet ? RawPosition : 0f;
            timeSet = false;
            state = State.Playing;
            anchorClock = Now + Mathf.Max(0f, delay);
        }
        public void Stop()
        {
            state = State.Stopped; anchorPosition = 0f; timeSet = false;
        }
        public static void PlayClipAtPoint(AudioClip clip, Vector3 position, float volume)
        {
            if (clip == null) return;
            var go = new GameObject("One shot audio");
            go.transform.position = position;
            // Unity also makes this source fully 3D (spatialBlend 1). This stub has no
            // spatialBlend.
            AudioSource source = go.AddComponent<AudioSource>();
            source.clip = clip;
            source.volume = volume;
            source.Play();
            Object.Destroy(go, clip.length * (Time.timeScale < 0.01f ? 0.01f : Time.timeScale));
        }

        // A copied source does not carry on its original's playback; playOnAwake starts it when enabled.
        void Awake() { state = State.Stopped; anchorPosition = 0f; }
        void OnEnable() { if (playOnAwake && clipValue != null) Play(); }
        void OnDisable() { Stop(); }
    }

    public sealed class AudioListener : Behaviour
    {
        public static float volume { get; set; } = 1f;
    }

    public sealed class AudioReverbFilter : Behaviour
    {
        public AudioReverbPreset reverbPreset { get; set; } = AudioReverbPreset.User;
    }

    public sealed class AudioSettings
    {
        public static int outputSampleRate { get; set; } = 44100;
    }
}
