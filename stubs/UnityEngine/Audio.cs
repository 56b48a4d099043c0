// Stand-in for the engine's audio: sources that hold their settings and play for the clip's length; nothing is heard.
using System;
using System.Linq;

namespace UnityEngine
{
    public enum AudioRolloffMode { Logarithmic, Linear, Custom }

    /// <summary>A placeholder clip: silent samples for <see cref="length"/> seconds (1 unless set).</summary>
    public sealed class AudioClip : Object
    {
        float m_length = 1f;
        internal AudioClip() { }
        /// <summary>
        /// Unity's AudioClip.length is read-only; this stub lets it be set and clamps it at zero.
        /// </summary>
        public float length { get => m_length; set => m_length = Math.Max(0f, value); }
        internal int frequency { get; set; } = 44100;
        internal int channels { get; set; } = 2;
        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream) =>
            new AudioClip { name = name, channels = channels, frequency = frequency, length = frequency > 0 ? (float)lengthSamples / frequency : 0f };
    }

    /// <summary>A source that plays its clip for the clip's length (scaled by |pitch|), or forever while looping,
    /// on the game clock. One-shots keep isPlaying true until the longest of them ends.</summary>
    public sealed class AudioSource : Behaviour
    {
        AudioClip m_clip;
        float playStart = float.NaN, pausedTime = float.NaN, timeAtStart, oneShotsUntil = float.NegativeInfinity, delayUntil = float.NegativeInfinity;
        float m_pitch = 1f;

        public AudioClip clip { get => m_clip; set { if (m_clip == value) return; Stop(); m_clip = value; } }
        public float volume { get; set; } = 1f;
        public bool loop { get; set; }
        public float spatialBlend { get; set; }
        public float minDistance { get; set; } = 1f;
        public float maxDistance { get; set; } = 500f;
        public AudioRolloffMode rolloffMode { get; set; }

        static float Now => Time.unscaledTime;
        float ClipSeconds => m_clip == null ? 0f : m_clip.length;
        float Rate => Math.Abs(m_pitch);

        /// <summary>Seconds into the clip.</summary>
        public float time
        {
            get
            {
                if (m_clip == null) return 0f;
                float t = !float.IsNaN(pausedTime) ? pausedTime : float.IsNaN(playStart) ? timeAtStart : timeAtStart + Math.Max(0f, Now - playStart) * Rate;
                if (loop && ClipSeconds > 0f) t %= ClipSeconds;
                return Math.Min(t, ClipSeconds);
            }
            set { timeAtStart = Math.Max(0f, value); if (!float.IsNaN(playStart)) playStart = Math.Max(Now, delayUntil); if (!float.IsNaN(pausedTime)) pausedTime = timeAtStart; }
        }

        bool ClipPlaying
        {
            get
            {
                if (float.IsNaN(playStart) || !float.IsNaN(pausedTime)) return false;
                if (loop) return true;
                if (timeAtStart + Math.Max(0f, Now - playStart) * Rate < ClipSeconds || (Now < delayUntil)) return true;
                playStart = float.NaN; timeAtStart = 0f;
                return false;
            }
        }
        public bool isPlaying => isActiveAndEnabled && (ClipPlaying || Now < oneShotsUntil);

        bool CanPlay()
        {
            if (isActiveAndEnabled) return true;
            Debug.LogWarning("Can not play a disabled audio source");
            return false;
        }
        /// <summary>
        /// Unlike Unity, Play also writes a Debug.Log line through Heard each time it starts a
        /// clip.
        /// </summary>
        public void Play() { if (!CanPlay() || m_clip == null) return; pausedTime = float.NaN; timeAtStart = 0f; playStart = Now; delayUntil = float.NegativeInfinity; Heard(m_clip); }
        public void PlayOneShot(AudioClip clip) => PlayOneShot(clip, 1f);
        /// <summary>
        /// The volume scale is ignored here, while Unity scales the one-shot's volume by it.
        /// </summary>
        public void PlayOneShot(AudioClip clip, float volumeScale)
        {
            if (clip == null || !CanPlay()) return;
            oneShotsUntil = Math.Max(oneShotsUntil, Now + (Rate > 0f ? clip.length / Rate : 0f));
            Heard(clip);
        }
        /// <summary>What a source plays is logged, as nothing is heard: "[Audio] OBJECT plays CLIP".</summary>
        void Heard(AudioClip c) => Debug.Log("[Audio] " + (transform.parent != null ? transform.parent.name + "/" : "") + gameObject.name + " plays " + c.name + (loop ? " (loop)" : ""));
        public void Stop() { playStart = float.NaN; pausedTime = float.NaN; timeAtStart = 0f; oneShotsUntil = float.NegativeInfinity; delayUntil = float.NegativeInfinity; }
        public void Pause() { if (ClipPlaying) pausedTime = time; }
        public void UnPause()
        {
            if (float.IsNaN(pausedTime)) return;
            timeAtStart = pausedTime; pausedTime = float.NaN; playStart = Now;
        }
    }

    public sealed class AudioListener : Behaviour
    {
        public static float volume { get; set; } = 1f;
    }

}
