// Stand-in for the engine's video playback (namespace UnityEngine.Video): a player that runs for the clip's length on the game clock,
// from when it is first found active (the engine's play on awake); its clip, the movie a scene gives it, is a blank placeholder.
using System;

namespace UnityEngine.Video
{
    /// <summary>A placeholder clip: <see cref="length"/> seconds (1 unless set) at 30 frames a second.</summary>
    internal sealed class VideoClip : Object
    {
        internal VideoClip() { }
        internal double length { get; set; } = 1.0;
        internal double frameRate { get; set; } = 30.0;
        internal ulong frameCount => (ulong)(length * frameRate);
    }

    public sealed class VideoPlayer : Behaviour
    {
        double startedAt = double.NaN, pausedAt = double.NaN, timeAtStart;
        bool prepared, everStarted;
        internal VideoClip clip { get; set; } = new VideoClip();
        internal bool isLooping { get; set; }
        internal float playbackSpeed { get; set; } = 1f;
        public Camera targetCamera { get; set; }
        internal double length => clip != null ? clip.length : 0.0;
        internal double frameRate => clip != null ? clip.frameRate : 0.0;
        static double Now => Time.time;

        internal double time
        {
            get
            {
                double t = !double.IsNaN(pausedAt) ? pausedAt : double.IsNaN(startedAt) ? timeAtStart : timeAtStart + (Now - startedAt) * playbackSpeed;
                return isLooping && length > 0 ? t % length : Math.Min(t, length);
            }
            set { timeAtStart = value; if (!double.IsNaN(startedAt)) startedAt = Now; if (!double.IsNaN(pausedAt)) pausedAt = value; }
        }

        public bool isPlaying
        {
            get
            {
                if (!everStarted && isActiveAndEnabled) { everStarted = true; startedAt = Now; }
                if (double.IsNaN(startedAt) || !double.IsNaN(pausedAt)) return false;
                if (isLooping || timeAtStart + (Now - startedAt) * playbackSpeed < length) return true;
                startedAt = double.NaN; timeAtStart = 0;
                loopPointReached?.Invoke(this);
                return false;
            }
        }


        internal delegate void EventHandler(VideoPlayer source);
        internal event EventHandler prepareCompleted;
        internal event EventHandler loopPointReached;
        internal event EventHandler started;
    }
}
