/*
 * Drives the game from its title scene through the player's command interface, then checks the
 * active scene, game mode, save data and localized text. ToTitle gives each test a fresh title: it
 * loads the boot scene, releases any game an earlier test left, and loads the title.
 * NewGameToTheDay builds on it to reach a begun first day in Main. Frames and simulated seconds
 * must pass after each command so scene loads and loading-screen panels finish before the asserts
 * read state.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The title's buttons, the continue from the save and the title-end panel.</summary>
public class TitleTests : GameTest
{
    static void ToTitle()
    {
        Runtime.DoLoadScene(Player.Scenes.Boot);
        Runtime.Frame();
        // Releasing after boot and before the title clears whatever game the previous test left
        // running.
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
        // The new-game button both loads the first story scene and sets story mode.
        Assert.Equal(GameMode.STORY_MODE, GlobalGameManager.instance.gameMode);

        // A saved second day, then a released game back at the title: continue loads it into Main.
        PlayerModel.instance.SetDay(1);
        GlobalGameManager.instance.SaveData();
        // Releasing after the save means the continue below must read day 1 back from the save
        // file.
        GlobalGameManager.instance.ReleaseGame();
        Runtime.DoLoadScene("NewTitleScene");
        Runtime.Frame();
        Player.Program.Command("click ContinueButton");
        // The continue button starts the continue loading panel at once, before any frame has run.
        Assert.Same(GlobalGameManager.instance.loadingScreen.continueLoadingScene, GlobalGameManager.instance.loadingScreen.currentLoadingScene);
        Runtime.RunSeconds(5f);
        Assert.Equal("Main", ActiveScene);
        Assert.Equal(1, PlayerModel.instance.GetDay());
        // PreLoadData reports the saved day, so it agrees with the loaded model's day.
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
        // Loading Main with no game chosen leaves the save alone: the saved day still reads 1.
        Assert.Equal(1, GlobalGameManager.instance.PreLoadData());

        // The wildcard overwrites every file whose name starts with saveData.dat, so LoadData can
        // fall back to none of them and returns false.
        foreach (var file in System.IO.Directory.GetFiles(Application.persistentDataPath, "saveData.dat*"))
            System.IO.File.WriteAllText(file, "broken");
        GlobalGameManager.instance.InitStoryMode();
        Assert.False(GlobalGameManager.instance.LoadData());
    }

    /// <summary>From the title, a new game's first day begun from its preparation phase.</summary>
    static void NewGameToTheDay()
    {
        ToTitle();
        GlobalGameManager.instance.InitStoryMode();
        Player.Program.Command("scene Main");
        Player.Program.Command("seconds 1");
        BeginDay();
    }

    [Fact]
    public void TheEscapeMenusTitleButtonGoesBackToTheTitleThroughItsPanelWhichThenCloses()
    {
        NewGameToTheDay();
        Player.Program.Command("key Escape");
        Player.Program.Command("click TitleButton");
        var screen = GlobalGameManager.instance.loadingScreen;
        // The escape menu's title button runs the loading screen's title-end panel.
        Assert.Same(screen.titleEndScene, screen.currentLoadingScene);
        Player.Program.Command("seconds 2");
        // At 2 seconds the panel is still showing; by 8 seconds in all, the title has loaded, the
        // screen is hidden and the game mode is back to NONE.
        Assert.True(screen.gameObject.activeSelf);
        Player.Program.Command("seconds 6");
        Assert.Equal("NewTitleScene", ActiveScene);
        Assert.False(screen.gameObject.activeSelf);
        Assert.Equal(GameMode.NONE, GlobalGameManager.instance.gameMode);
    }

    [Fact]
    public void InKoreanEveryCommonTextHasItsKoreanLine()
    {
        NewGameToTheDay();
        foreach (var line in new[] { "key Escape", "click OptionButton", "click LanguageDropdown", "click Item 1: 한국어" })
            Player.Program.Command(line);
        Assert.Equal("kr", GlobalGameManager.instance.GetCurrentLanguage());
        var texts = LocalizeTextDataModel.instance;
        Assert.Equal("말쿠트", texts.GetTextAppend("Malkut", "Name"));
        Assert.Equal("완료", texts.GetText("GameState_Finish"));
        // A file of the language stands for the whole file: each id of the English one is in it.
        var english = System.Xml.Linq.XDocument.Parse(Resources.Load<TextAsset>("xml/Language/Localize/en/Common_en").text).Root.Elements("text").Select(e => e.Attribute("id").Value);
        Assert.All(english, id => Assert.NotEqual(LocalizeTextDataModel.Failed, texts.GetText(id)));
        // Files with no Korean copy come from English.
        Assert.Equal("Good morning, manager. Today's work is about to begin.", texts.GetText("story_sample_1"));
        // Switching back to English keeps the Korean setting out of later tests.
        GlobalGameManager.instance.ChangeLanguage("en");
    }
}
