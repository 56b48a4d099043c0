// Stand-in for the engine's audio mixers (namespace UnityEngine.Audio): exposed parameters and snapshots held as values.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Audio
{
    public class AudioMixer : Object
    {
        readonly Dictionary<string, float> exposed = new Dictionary<string, float>();
        readonly List<AudioMixerGroup> groups = new List<AudioMixerGroup>();
        readonly List<AudioMixerSnapshot> snapshots = new List<AudioMixerSnapshot>();
        internal AudioMixer() { }
        public AudioMixerGroup outputAudioMixerGroup { get; set; }
        internal AudioMixerSnapshot current;
        /// <summary>Sets an exposed parameter (any name is accepted).</summary>
        public bool SetFloat(string name, float value) { exposed[name] = value; return true; }
        public bool GetFloat(string name, out float value) => exposed.TryGetValue(name, out value);
    }

    public class AudioMixerGroup : Object
    {
        internal AudioMixerGroup() { }
    }

    internal class AudioMixerSnapshot : Object
    {
        internal AudioMixerSnapshot() { }
    }
}
