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
        Assert.Same(local, global.localManager);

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

    [Fact]
    public void OneShotEffectRemovesItselfWhenDoneAndLoopStaysUntilStopped()
    {
        var once = SoundEffectPlayer.PlayOnce("creature/bell", new Vector3(2, 3, 0), 0.5f);
        Assert.Equal(new Vector3(2, 3, 0), once.transform.position);
        Assert.Equal(0.5f, once.src.volume);
        var parent = new GameObject("parent");
        var loop = SoundEffectPlayer.Play("creature/hum", parent.transform);
        Runtime.RunSeconds(1.5f);
        Assert.True(once == null);
        Assert.True(loop != null && loop.src.isPlaying);
        loop.Stop();
        Runtime.Frame();
        Assert.True(loop == null);
    }

    [Fact]
    public void BgmFadeOutRunsItsEventOnceThenFadesBackIn()
    {
        var bgm = Root<BgmManager>();
        float full = bgm.source.volume;
        int calls = 0;
        Assert.True(bgm.FadeOut());
        Assert.False(bgm.FadeOut());
        bgm.fadeOutEvent = () => { calls++; return BgmManager.instance.FadeIn(); };
        Runtime.RunSeconds(1.2f);
        Assert.Equal(1, calls);
        Assert.Null(bgm.fadeOutEvent);
        Runtime.RunSeconds(1.2f);
        Assert.Equal(full, bgm.source.volume, 3);
    }
}
