// Stand-in for the engine's video playback (namespace UnityEngine.Video): a player that runs for the clip's length on the game clock.
using System;

namespace UnityEngine.Video
{
    /// <summary>A placeholder clip: <see cref="length"/> seconds (1 unless set) at 30 frames a second.</summary>
    public sealed class VideoClip : Object
    {
        internal VideoClip() { }
        public double length { get; set; } = 1.0;
        public double frameRate { get; set; } = 30.0;
        public ulong frameCount => (ulong)(length * frameRate);
        public uint width { get; set; } = 1920;
        public uint height { get; set; } = 1080;
    }

    public sealed class VideoPlayer : Behaviour
    {
        double startedAt = double.NaN, pausedAt = double.NaN, timeAtStart;
        bool prepared;
        public VideoClip clip { get; set; }
        public string url { get; set; }
        public bool playOnAwake { get; set; } = true;
        public bool isLooping { get; set; }
        public float playbackSpeed { get; set; } = 1f;
        public Camera targetCamera { get; set; }
        public RenderTexture targetTexture { get; set; }
        public Texture texture => null;
        public double length => clip != null ? clip.length : 0.0;
        public double frameRate => clip != null ? clip.frameRate : 0.0;
        public ulong frameCount => clip != null ? clip.frameCount : 0;
        static double Now => Time.time;

        public double time
        {
            get
            {
                double t = !double.IsNaN(pausedAt) ? pausedAt : double.IsNaN(startedAt) ? timeAtStart : timeAtStart + (Now - startedAt) * playbackSpeed;
                return isLooping && length > 0 ? t % length : Math.Min(t, length);
            }
            set { timeAtStart = value; if (!double.IsNaN(startedAt)) startedAt = Now; if (!double.IsNaN(pausedAt)) pausedAt = value; }
        }
        public long frame { get => (long)(time * frameRate); set => time = frameRate > 0 ? value / frameRate : 0; }

        public bool isPlaying
        {
            get
            {
                if (double.IsNaN(startedAt) || !double.IsNaN(pausedAt)) return false;
                if (isLooping || timeAtStart + (Now - startedAt) * playbackSpeed < length) return true;
                startedAt = double.NaN; timeAtStart = 0;
                loopPointReached?.Invoke(this);
                return false;
            }
        }
        public bool isPaused => !double.IsNaN(pausedAt);

        internal void Prepare() { prepared = true; prepareCompleted?.Invoke(this); }
        public void Play()
        {
            if (!prepared) Prepare();
            if (!double.IsNaN(pausedAt)) { timeAtStart = pausedAt; pausedAt = double.NaN; startedAt = Now; }
            else if (double.IsNaN(startedAt)) { timeAtStart = 0; startedAt = Now; }
            started?.Invoke(this);
        }
        public void Pause() { if (!double.IsNaN(startedAt) && double.IsNaN(pausedAt)) pausedAt = time; }
        public void Stop() { startedAt = double.NaN; pausedAt = double.NaN; timeAtStart = 0; prepared = false; }

        public delegate void EventHandler(VideoPlayer source);
        internal event EventHandler prepareCompleted;
        internal event EventHandler loopPointReached;
        public event EventHandler started;
    }
}
