using UnityEngine;
using Xunit;

/// <summary>The loading screen shows while the day's map loads (the panels' tests: TitleTests' continue, StoryTests' credits, DayPlayTests' volume).</summary>
public class LoadingTests : GameTest
{
    [Fact]
    public void LoadingMapShowsTheScreenWhileTheMapLayerLoads()
    {
        Runtime.DoLoadScene(Player.Scenes.Boot);
        Player.Program.Command("scene Main");
        Player.Program.Command("frames 1");
        Assert.True(GlobalGameManager.instance.loadingScreen.gameObject.activeSelf);
        Assert.True(SefiraMapLayer.instance.nowLoading);
        Player.Program.Command("seconds 1");
        Assert.False(GlobalGameManager.instance.loadingScreen.gameObject.activeSelf);
    }
}
