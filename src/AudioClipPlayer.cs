/*
 * Plays sound clips through the local or global audio manager from inspector-set entries: OnPlay
 * uses mainData and OnPlayInList uses an entry of genericData. A global entry plays its AudioType.
 * A local entry plays by index when localPlayIndex is not -1, otherwise by a non-empty name,
 * otherwise nothing.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class AudioClipPlayer : MonoBehaviour
{
    [Serializable]
    public class PlayerData
    {
        public AudioRegion region;
        public string localName = string.Empty;
        /// <summary>
        /// -1 marks no index, which lets localName be used instead.
        /// </summary>
        public int localPlayIndex = -1;
        public AudioType globalType = AudioType.CANCEL;
    }

    public PlayerData mainData;
    public List<PlayerData> genericData;
    

    public void PlayLocal()
    {
        if (mainData.localPlayIndex != -1)
        {
            LocalAudioManager.instance.PlayClip(mainData.localPlayIndex);
            return;
        }
        if(mainData.localName != string.Empty)
        {
            LocalAudioManager.instance.PlayClip(mainData.localName);
            return;
        }
    }

    public void PlayGlobal()
    {
        GlobalAudioManager.instance.PlayGlobalClip(mainData.globalType);
    }

    public void OnPlay()
    {
        if(mainData.region == AudioRegion.GLOBAL)
        {
            PlayGlobal();
        }
        else
        {
            PlayLocal();
        }
    }

    /// <summary>
    /// Makes the same choice as OnPlay and PlayLocal, but for any given entry rather than mainData.
    /// </summary>
    private void OnPlay(PlayerData data)
    {
        if(data.region == AudioRegion.GLOBAL)
        {
            GlobalAudioManager.instance.PlayGlobalClip(data.globalType);
        }
        else
        {
            if(data.localPlayIndex != -1)
            {
                LocalAudioManager.instance.PlayClip(data.localPlayIndex);
                return;
            }
            if(data.localName != string.Empty)
            {
                LocalAudioManager.instance.PlayClip(data.localName);
                return;
            }
        }
    }

    public void OnPlayInList(int index)
    {
        // Out-of-range indexes, negative ones included, are ignored rather than thrown.
        if(index < 0 || index >= genericData.Count)
        {
            return;
        }
        PlayerData target = genericData[index];
        OnPlay(target);
    }

}
