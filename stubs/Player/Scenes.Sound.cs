// The stand-in player's scene table, the sound: the scenes' local clip managers, the effect sounds and the day's music.
using System;
using System.Linq;
using UnityEngine;

namespace Player
{
    public static partial class Scenes
    {
        static void RegisterSound()
        {
            // The scenes whose interface sounds play through a local clip manager (AudioClipPlayer's
            // local entries); each registers with the global audio manager as it starts.
            foreach (var scene in new[] { "Main", "StoryV2", "StoryViewer" }) AddRoots(scene, "LocalAudioManager");
            // The interface's effect sounds (clicks, alarms) play through their own source, from the boot scene on.
            AddRoots(Boot, "EffectSound");

            // The day's music: the music manager's source holds the normal track and plays it as
            // the scene wakes (its source plays on awake).
            AddParts("Main", () =>
            {
                var bgm = BgmManager.instance ?? (BgmManager)CreateRoot(typeof(BgmManager));
                bgm.normalBgm = Resources.Load<AudioClip>("Sounds/BGM/Main");
                bgm.source.clip = bgm.normalBgm;
                bgm.source.Play();
            });
        }
    }
}
