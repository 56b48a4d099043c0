// Stand-in for the engine's audio mixers (namespace UnityEngine.Audio): the mixer group a source names.

namespace UnityEngine.Audio
{
    internal class AudioMixerGroup : Object
    {
        internal AudioMixerGroup() { }
    }
}
