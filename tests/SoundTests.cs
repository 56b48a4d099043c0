using System.Collections.Generic;
using UnityEngine;
using Xunit;

/// <summary>J40: interface sounds, scene clips, sound effects and background music.</summary>
public class SoundTests : GameTest
{
    [Fact]
    public void ClipPlayerPlaysGlobalAndLocalClips()
    {
        Root<GlobalGameManager>();
        var global = Root<GlobalAudioManager>();
        var local = Root<LocalAudioManager>();
        var bell = Resources.Load<AudioClip>("Sounds/bell");
        local.audioData = new List<LocalAudioData> { new LocalAudioData { sourceName = "bell", clip = bell } };
        Runtime.Frame();

        var player = Root<AudioClipPlayer>();
        player.mainData.region = AudioRegion.LOCAL;
        player.mainData.localName = "bell";
        player.OnPlay();
        Assert.True(global.source.isPlaying);

        Runtime.RunSeconds(1.5f);
        Assert.False(global.source.isPlaying);
        player.mainData.region = AudioRegion.GLOBAL;
        player.OnPlay();
        Assert.True(global.source.isPlaying);
    }

    [Fact]
    public void LocalClipOutOfRangeIsLoggedAndSkipped()
    {
        var global = Root<GlobalAudioManager>();
        var local = Root<LocalAudioManager>();
        Runtime.Frame();
        local.PlayClip(3);
        Assert.False(global.source.isPlaying);
        Assert.Contains(Debug.History, l => l.Contains("index out of ragne"));
    }
}
