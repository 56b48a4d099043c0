// Stand-in for the Spine runtime: animations, events, and the AnimationState that plays them on
// tracks. No pose is computed; the state keeps each track's entries and their times and raises
// Start, Interrupt, End, Dispose, Complete and Event as Update advances time. An animation made on
// demand (a name the data did not have) lasts Animation.DefaultDuration (1 second) and declares no
// events. SetAnimation/AddAnimation by name create the animation when the data lacks it.
using System;
using System.Collections.Generic;

namespace Spine
{
    public class EventData
    {
        public string Name { get; }
        internal EventData(string name) { Name = name ?? throw new ArgumentNullException(nameof(name)); }
        public override string ToString() => Name;
    }

    public class Event
    {
        public EventData Data { get; }
        internal float Time { get; }
        public override string ToString() => Data.Name;
    }

    public class Animation
    {
        public const float DefaultDuration = 1f;
        public string Name { get; }
        public float Duration { get; set; }
        /// <summary>The events the animation declares, each at its time.</summary>
        internal List<Event> Events { get; } = new List<Event>();
        public Animation(string name, float duration) { Name = name ?? throw new ArgumentNullException(nameof(name)); Duration = duration; }
        public override string ToString() => Name;
    }

    /// <summary>The skeleton data an AnimationState plays from (no mix durations are kept: every mix is 0).</summary>
    public class AnimationStateData
    {
        internal SkeletonData SkeletonData { get; }
        /// <summary>The same data under the name some callers use.</summary>
        public SkeletonData skeletonData => SkeletonData;
        public AnimationStateData(SkeletonData skeletonData) { SkeletonData = skeletonData ?? throw new ArgumentNullException(nameof(skeletonData)); }
    }

    public class TrackEntry
    {
        public Animation Animation { get; internal set; }
        public int TrackIndex { get; internal set; }
        public bool Loop { get; set; }
        /// <summary>Seconds (after the previous entry started) before this entry plays; counts down once it is current.</summary>
        internal float Delay { get; set; }
        internal float TrackTime { get; set; }
        internal float TrackEnd { get; set; } = float.MaxValue;
        internal float AnimationStart { get; set; }
        internal float AnimationEnd { get; set; }
        internal float AnimationLast = -1f;
        internal float TimeScale { get; set; } = 1f;
        internal TrackEntry Next { get; set; }
        /// <summary>The animation time the pose would show: wrapped when looping, held at the end otherwise.</summary>
        internal float AnimationTime
        {
            get
            {
                float duration = AnimationEnd - AnimationStart;
                if (Loop) return duration == 0f ? AnimationStart : AnimationStart + TrackTime % duration;
                return Math.Min(TrackTime + AnimationStart, AnimationEnd);
            }
        }

        internal event Action<TrackEntry> Start, Interrupt, End, Dispose, Complete;
        internal event Action<TrackEntry, Event> Event;

        internal void Raise(int kind, Event e)
        {
            switch (kind)
            {
                case 0: Start?.Invoke(this); break;
                case 1: Interrupt?.Invoke(this); break;
                case 2: End?.Invoke(this); break;
                case 3: Dispose?.Invoke(this); break;
                case 4: Complete?.Invoke(this); break;
                default: Event?.Invoke(this, e); break;
            }
        }
        public override string ToString() => Animation == null ? "<none>" : Animation.Name;
    }

    public class AnimationState
    {
        const int StartKind = 0, InterruptKind = 1, EndKind = 2, DisposeKind = 3, CompleteKind = 4, EventKind = 5;

        readonly List<TrackEntry> tracks = new List<TrackEntry>();
        readonly Queue<(int kind, TrackEntry entry, Event e)> queue = new Queue<(int, TrackEntry, Event)>();
        bool draining;

        public AnimationStateData Data { get; }
        internal float TimeScale { get; set; } = 1f;
        public event Action<TrackEntry> Start, Interrupt, End, Dispose, Complete;
        public event Action<TrackEntry, Event> Event;

        public AnimationState(AnimationStateData data) { Data = data ?? throw new ArgumentNullException(nameof(data)); }

        public TrackEntry GetCurrent(int trackIndex) => trackIndex >= 0 && trackIndex < tracks.Count ? tracks[trackIndex] : null;

        public TrackEntry SetAnimation(int trackIndex, string animationName, bool loop) => SetAnimation(trackIndex, Data.SkeletonData.GetOrAddAnimation(animationName), loop);

        /// <summary>Replaces the track's current entry (Interrupt, End, Dispose) and its queue (Dispose) with a new entry (Start).</summary>
        internal TrackEntry SetAnimation(int trackIndex, Animation animation, bool loop)
        {
            if (animation == null) throw new ArgumentNullException(nameof(animation));
            var entry = NewEntry(trackIndex, animation, loop);
            SetCurrent(trackIndex, entry, true);
            Drain();
            return entry;
        }

        /// <summary>Ends the track's current entry (End, Dispose) and disposes its queue.</summary>
        public void ClearTrack(int trackIndex)
        {
            var current = GetCurrent(trackIndex);
            if (current == null) return;
            tracks[trackIndex] = null;
            Post(EndKind, current);
            DisposeQueue(current);
            Post(DisposeKind, current);
            Drain();
        }

        public void ClearTracks()
        {
            for (int i = 0; i < tracks.Count; i++) ClearTrack(i);
            tracks.Clear();
        }

        /// <summary>Advances every track by delta × TimeScale × the entry's TimeScale: counts down delays, raises the events
        /// passed, Complete at each loop end (or once at the end), and moves to the next queued entry when its delay is reached.</summary>
        public void Update(float delta)
        {
            delta *= TimeScale;
            for (int i = 0; i < tracks.Count; i++)
            {
                var current = tracks[i];
                if (current == null) continue;
                float d = delta * current.TimeScale;
                if (current.Delay > 0f)
                {
                    current.Delay -= d;
                    if (current.Delay > 0f) continue;
                    d = -current.Delay;
                    current.Delay = 0f;
                }
                Advance(current, d);

                // Move through queued entries whose delay has passed.
                while (current.Next != null && tracks[i] == current && current.TrackTime - current.Next.Delay >= 0f)
                {
                    var next = current.Next;
                    float leftover = (current.TrackTime - next.Delay) / (current.TimeScale == 0f ? 1f : current.TimeScale) * next.TimeScale;
                    current.Next = null;
                    next.Delay = 0f;
                    SetCurrent(i, next, true);
                    Advance(next, leftover);
                    current = next;
                }
                if (tracks[i] == current && current.Next == null && current.TrackTime >= current.TrackEnd)
                    ClearTrack(i);
            }
            Drain();
        }

        /// <summary>Poses nothing (there is no pose to compute); returns whether any track played.</summary>
        public bool Apply(Skeleton skeleton)
        {
            if (skeleton == null) throw new ArgumentNullException(nameof(skeleton));
            return tracks.Exists(t => t != null && t.Delay <= 0f);
        }

        // ---- internals ----
        static TrackEntry NewEntry(int trackIndex, Animation animation, bool loop)
            => new TrackEntry { TrackIndex = trackIndex, Animation = animation, Loop = loop, AnimationEnd = animation.Duration };

        void SetCurrent(int index, TrackEntry entry, bool interrupt)
        {
            while (tracks.Count <= index) tracks.Add(null);
            var from = tracks[index];
            tracks[index] = entry;
            if (from != null)
            {
                if (interrupt) Post(InterruptKind, from);
                Post(EndKind, from);
                DisposeQueue(from);
                Post(DisposeKind, from);
            }
            Post(StartKind, entry);
        }

        void DisposeQueue(TrackEntry entry)
        {
            for (var n = entry.Next; n != null; n = n.Next) Post(DisposeKind, n);
            entry.Next = null;
        }

        void Advance(TrackEntry entry, float d)
        {
            float duration = entry.AnimationEnd - entry.AnimationStart;
            float before = entry.TrackTime;
            float lastTime = entry.AnimationTime;
            bool started = entry.AnimationLast < 0f;
            entry.TrackTime += d;
            float now = entry.AnimationTime;
            entry.AnimationLast = now;

            // Events declared by the animation between the last and the new animation time (wrapping when looping).
            bool wrapped = entry.Loop && duration > 0f && Math.Floor(entry.TrackTime / duration) > Math.Floor(before / duration);
            foreach (var e in entry.Animation.Events)
                if (wrapped ? e.Time > lastTime || e.Time <= now : (e.Time > lastTime || started && e.Time == lastTime) && e.Time <= now)
                    Post(EventKind, entry, e);

            bool complete = entry.Loop
                ? duration == 0f || wrapped
                : before < duration ? entry.TrackTime >= duration : duration == 0f && started;
            if (complete) Post(CompleteKind, entry);
        }

        void Post(int kind, TrackEntry entry, Event e = null) => queue.Enqueue((kind, entry, e));

        /// <summary>Raises queued events, the entry's listeners first, then the state's; listeners may change tracks
        /// (their events are raised by the same drain).</summary>
        void Drain()
        {
            if (draining) return;
            draining = true;
            try
            {
                while (queue.Count > 0)
                {
                    var (kind, entry, e) = queue.Dequeue();
                    entry.Raise(kind, e);
                    switch (kind)
                    {
                        case StartKind: Start?.Invoke(entry); break;
                        case InterruptKind: Interrupt?.Invoke(entry); break;
                        case EndKind: End?.Invoke(entry); break;
                        case DisposeKind: Dispose?.Invoke(entry); break;
                        case CompleteKind: Complete?.Invoke(entry); break;
                        default: Event?.Invoke(entry, e); break;
                    }
                }
            }
            finally { draining = false; }
        }
    }
}
