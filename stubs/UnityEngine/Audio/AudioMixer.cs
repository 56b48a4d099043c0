// Stand-in for the engine's audio mixers (namespace UnityEngine.Audio): exposed parameters and snapshots held as values.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Audio
{
    public enum AudioMixerUpdateMode { Normal, UnscaledTime }

    public class AudioMixer : Object
    {
        readonly Dictionary<string, float> exposed = new Dictionary<string, float>();
        readonly List<AudioMixerGroup> groups = new List<AudioMixerGroup>();
        readonly List<AudioMixerSnapshot> snapshots = new List<AudioMixerSnapshot>();
        internal AudioMixer() { }
        public AudioMixerGroup outputAudioMixerGroup { get; set; }
        public AudioMixerUpdateMode updateMode { get; set; }
        internal AudioMixerSnapshot current;
        /// <summary>Sets an exposed parameter (any name is accepted).</summary>
        public bool SetFloat(string name, float value) { exposed[name] = value; return true; }
        public bool GetFloat(string name, out float value) => exposed.TryGetValue(name, out value);
        public bool ClearFloat(string name) => exposed.Remove(name);
        public AudioMixerSnapshot FindSnapshot(string name)
        {
            var s = snapshots.FirstOrDefault(x => x.name == name);
            if (s == null) { s = new AudioMixerSnapshot { name = name, audioMixer = this }; snapshots.Add(s); }
            return s;
        }
        public AudioMixerGroup[] FindMatchingGroups(string subPath)
        {
            if (!groups.Any(g => g.name == "Master")) groups.Add(new AudioMixerGroup { name = "Master", audioMixer = this });
            if (!string.IsNullOrEmpty(subPath) && !groups.Any(g => g.name == subPath)) groups.Add(new AudioMixerGroup { name = subPath, audioMixer = this });
            return groups.Where(g => string.IsNullOrEmpty(subPath) || g.name.Contains(subPath)).ToArray();
        }
        public void TransitionToSnapshots(AudioMixerSnapshot[] snapshots, float[] weights, float timeToReach)
        {
            if (snapshots == null || snapshots.Length == 0) return;
            int best = 0;
            for (int i = 1; i < snapshots.Length && weights != null && i < weights.Length; i++) if (weights[i] > weights[best]) best = i;
            current = snapshots[best];
        }
    }

    public class AudioMixerGroup : Object
    {
        internal AudioMixerGroup() { }
        public AudioMixer audioMixer { get; internal set; }
    }

    public class AudioMixerSnapshot : Object
    {
        internal AudioMixerSnapshot() { }
        public AudioMixer audioMixer { get; internal set; }
        public void TransitionTo(float timeToReach) { if (audioMixer != null) audioMixer.current = this; }
    }
}
