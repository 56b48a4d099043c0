using UnityEngine;
using Xunit;

/// <summary>J2, J38, J3: the title's buttons, the continue from the save and the title-end panel.</summary>
public class TitleTests : GameTest
{
    static void ToTitle()
    {
        Runtime.DoLoadScene(Player.Scenes.Boot);
        Runtime.Frame();
        GlobalGameManager.instance.ReleaseGame();
        Runtime.DoLoadScene("NewTitleScene");
        Runtime.Frame();
    }

    [Fact]
    public void NewGameOpensTheFirstStoryAndContinueLoadsTheSavedDay()
    {
        ToTitle();
        Player.Program.Command("click NewGameButton");
        Runtime.Frame();
        Assert.Equal("StoryV2", ActiveScene);
        Assert.Equal(GameMode.STORY_MODE, GlobalGameManager.instance.gameMode);

        // A saved second day, then a released game back at the title: continue loads it into Main.
        PlayerModel.instance.SetDay(1);
        GlobalGameManager.instance.SaveData();
        GlobalGameManager.instance.ReleaseGame();
        Runtime.DoLoadScene("NewTitleScene");
        Runtime.Frame();
        Player.Program.Command("click ContinueButton");
        Assert.Same(GlobalGameManager.instance.loadingScreen.continueLoadingScene, GlobalGameManager.instance.loadingScreen.currentLoadingScene);
        Runtime.RunSeconds(5f);
        Assert.Equal("Main", ActiveScene);
        Assert.Equal(1, PlayerModel.instance.GetDay());
        Assert.Equal(1, GlobalGameManager.instance.PreLoadData());
    }

    [Fact]
    public void MainWithNoGameChosenLeavesTheSaveAndAnUnreadableSaveIsRefused()
    {
        ToTitle();
        GlobalGameManager.instance.InitStoryMode();
        PlayerModel.instance.SetDay(1);
        GlobalGameManager.instance.SaveData();
        GlobalGameManager.instance.ReleaseGame();
        Runtime.DoLoadScene("Main");
        Runtime.RunSeconds(1f);
        Assert.Equal(1, GlobalGameManager.instance.PreLoadData());

        foreach (var file in System.IO.Directory.GetFiles(Application.persistentDataPath, "saveData.dat*"))
            System.IO.File.WriteAllText(file, "broken");
        GlobalGameManager.instance.InitStoryMode();
        Assert.False(GlobalGameManager.instance.LoadData());
    }
}
