using UnityEngine;
using Xunit;

/// <summary>J3: the loading screen shows its panel while the next scene loads.</summary>
public class LoadingTests : GameTest
{
    [Fact]
    public void CreditPanelHoldsTheScreenTwoSecondsWhileTheSceneLoads()
    {
        var manager = Root<GlobalGameManager>();
        Root<GlobalAudioManager>();
        AudioListener.volume = 0.7f;
        manager.loadingScene = "CreditLoadingScene";
        var screen = manager.loadingScreen;
        screen.LoadScene("NewTitleScene");
        Assert.True(screen.isLoading);
        Assert.True(screen.creditLoadingScene.gameObject.activeSelf);
        Assert.Equal(0f, AudioListener.volume);

        Runtime.RunSeconds(1f);
        Assert.Equal("NewTitleScene", ActiveScene);
        Assert.True(screen.isLoading);
        Runtime.RunSeconds(1.2f);
        Assert.False(screen.isLoading);
        Assert.Equal(0.7f, AudioListener.volume, 3);
    }

    [Fact]
    public void UnknownPanelNameFallsBackToTheDefaultPanelWhichHoldsUntilTheMapLayerHasLoaded()
    {
        Player.Scenes.Roots["MapLayerOnly"] = new[] { "SefiraMapLayer" };
        var manager = Root<GlobalGameManager>();
        Root<GlobalAudioManager>();
        manager.loadingScene = "NoSuchScene";
        manager.loadingScreen.LoadScene("MapLayerOnly");
        Assert.Same(manager.loadingScreen.defaultEndScene, manager.loadingScreen.currentLoadingScene);
        Runtime.Frame();
        Assert.Equal("MapLayerOnly", ActiveScene);
        Assert.True(manager.loadingScreen.isLoading);
        Runtime.RunSeconds(1f);
        Assert.False(SefiraMapLayer.instance.nowLoading);
        Assert.False(manager.loadingScreen.isLoading);
    }

    [Fact]
    public void LoadingMapShowsTheScreenWhileTheMapLayerLoads()
    {
        MapGraph.instance.LoadMap();
        var manager = Root<GlobalGameManager>();
        Root<SefiraMapLayer>();
        Root<LoadingMap>();
        Runtime.Frame();
        Assert.True(manager.loadingScreen.gameObject.activeSelf);
        Assert.True(SefiraMapLayer.instance.nowLoading);
        Runtime.RunSeconds(1f);
        Assert.False(manager.loadingScreen.gameObject.activeSelf);
    }
}
