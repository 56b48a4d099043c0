/*
 * Covers scenes outside the day's play: the credits, the manual, advisor messages, the story
 * leader list, the new game story with its department expansion, and the story archive. Each test
 * boots first, then drives scenes through Runtime and Input directly or through Player.Program
 * commands wrapped by Say. xUnit builds a new instance for each test, so the InventoryModel
 * singleton is captured through reflection as each instance is built and put back on Dispose
 * before the inherited Dispose runs; stock the tutorial creates therefore does not reach other
 * tests.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>Credits, tutorials, manual, missions, department expansion, advisor messages, story scenes (with a click sound, a camera filter), story archive.</summary>
public class StoryTests : GameTest, System.IDisposable
{
    // The tutorial's gear stays out of the stock the other tests see.
    static readonly System.Reflection.FieldInfo Stock = typeof(InventoryModel).GetField("_instance", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static);
    /// <summary>
    /// Read when the instance is built, before the test body runs.
    /// </summary>
    readonly object otherStock = Stock.GetValue(null);

    void System.IDisposable.Dispose()
    {
        // The saved stock is restored before the inherited clean-up.
        Stock.SetValue(null, otherStock);
        Dispose();
    }

    static void Boot()
    {
        Runtime.DoLoadScene(Player.Scenes.Boot);
        // One frame lets the Boot scene run before the next scene is loaded.
        Runtime.Frame();
    }

    [Fact]
    public void CreditConversationWaitsForAKeyAfterEachLineThenTheCreditsRoll()
    {
        Boot();
        Runtime.DoLoadScene("Credit");
        var scene = Credit.CreditSceneController.Controller;

        // No key: the first line stays on screen.
        Runtime.RunSeconds(5f);
        Assert.True(scene.conversationController.gameObject.activeSelf);
        Assert.False(scene.creditController.gameObject.activeSelf);

        // Holding Space for 30 seconds carries the conversation past every line; the key is
        // released and a frame run before the check.
        Input.PressKey(KeyCode.Space);
        Runtime.RunSeconds(30f);
        Input.ReleaseKey(KeyCode.Space);
        Runtime.Frame();
        Assert.False(scene.conversationController.gameObject.activeSelf);
        Assert.True(scene.creditController.gameObject.activeSelf);
        // The credit data loaded three sections.
        Assert.Contains("[StaticData] credit sections: 3", Debug.History);
    }

    [Fact]
    public void TheCreditsRollEveryLineToTheLastAndReturnToTheTitle()
    {
        Boot();
        Runtime.DoLoadScene("Credit");
        var scene = Credit.CreditSceneController.Controller;
        // At most 16 presses, three seconds apart, stopping as soon as the conversation closes.
        for (int i = 0; i < 16 && scene.conversationController.gameObject.activeSelf; i++)
        {
            Player.Program.Command("key Space");
            Runtime.RunSeconds(3f);
        }
        var names = new HashSet<string>();
        // Up to 30 passes of four seconds, 120 in all, while Credit stays loaded, gathering the
        // text of every credit unit on screen along the way.
        for (int i = 0; i < 30 && ActiveScene == "Credit"; i++)
        {
            names.UnionWith(Object.FindObjectsOfType<Credit.CreditTextUnit>().Select(u => u.creditTextUi.text));
            Runtime.RunSeconds(4f);
        }
        Assert.Contains("Programming", names);
        Assert.Contains("Thank you for playing.", names);
        // Leaving the credits shows the loading screen's credit scene; three seconds more reach
        // the title with the loading screen gone.
        Assert.Same(GlobalGameManager.instance.loadingScreen.creditLoadingScene, GlobalGameManager.instance.loadingScreen.currentLoadingScene);
        Runtime.RunSeconds(3f);
        Assert.Equal("AlterTitleScene", ActiveScene);
        Assert.False(GlobalGameManager.instance.loadingScreen.gameObject.activeSelf);
    }

    // Manual
    /// <summary>The day's manual, opened from its escape menu.</summary>
    static ManualUI OpenManual()
    {
        Boot();
        // Escape in the day opens its menu, whose manual button opens the manual.
        foreach (var line in new[] { "scene Main", "seconds 1", "key Escape", "click ManualButton" }) Say(line);
        Assert.True(ManualUI.Instance.IsActivated);
        return ManualUI.Instance;
    }

    [Fact]
    public void ManualStaysOnTheFirstPageBackwardsAndClosesOnEscape()
    {
        var manual = OpenManual();
        // Going back from the first page keeps it on Basics and the manual open.
        Say("key LeftArrow");
        Say("seconds 0.3");
        Assert.Equal("Basics", manual.mainTexture.sprite.name);
        Assert.True(manual.IsActivated);

        // Escape closes the manual itself.
        Say("key Escape");
        Assert.False(manual.IsActivated);
    }

    [Fact]
    public void ManualTurnsToTheNextPageWhereAListNumbersItsLines()
    {
        var manual = OpenManual();
        Say("key RightArrow");
        Say("seconds 0.3");
        Assert.Equal("Work", manual.mainTexture.sprite.name);
        // The page's list lines are the Text components under dataParent.
        var lines = manual.dataParent.GetComponentsInChildren<UnityEngine.UI.Text>().Select(t => t.text).ToList();
        Assert.Contains("1. Select an employee.", lines);
        Assert.Contains("2. Click a containment unit and choose a work.", lines);
    }

    // Advisor messages
    [Fact]
    public void AnAgentsViolentPanicIsToldByTheAdvisorWithTheAgentsName()
    {
        Boot();
        Runtime.DoLoadScene("Main");
        Runtime.RunSeconds(0.5f);
        var agent = AgentManager.instance.GetAgentList()[0];
        // R forces a violent panic; a frame lets the advisor report it.
        agent.ForcelyPanic(RwbpType.R);
        Runtime.Frame();

        var ui = AngelaConversationUI.instance;
        Assert.True(ui.rootGameObject.activeSelf);
        Assert.Equal(agent.GetUnitName() + " has panicked and is attacking the people nearby.", ui.messageText.text);
    }

    [Fact]
    public void AdvisorMessagesWaitTheirTurnAnInterruptingOneLocksTheOthersOutAndTheTutorialDropsThem()
    {
        Boot();
        Runtime.DoLoadScene("Main");
        Runtime.RunSeconds(0.5f);
        var agent = AgentManager.instance.GetAgentList()[0];
        var ui = AngelaConversationUI.instance;
        var advisor = AngelaConversation.instance;

        // A second message waits until the first has been shown for its time.
        advisor.MakeMessage(AngelaMessageState.OVERENERGY);
        // Queued behind OVERENERGY, the D message for the agent is not shown at once.
        advisor.MakeDefaultMessage(AngelaMessageState.D, false, false, agent);
        Assert.Equal("The energy output has gone past the quota.", ui.messageText.text);
        // Two seconds end the first message's time and bring the queued one up.
        Runtime.RunSeconds(2f);
        Assert.Equal(agent.GetUnitName() + " has panicked and is attacking the people nearby.", ui.messageText.text);

        // An interrupting, locking message shows at once and keeps the next one out.
        advisor.MakeDefaultMessage(AngelaMessageState.C, true, true, agent);
        advisor.MakeMessage(AngelaMessageState.OVERENERGY);
        // Three seconds on, the locked C message is still up, so OVERENERGY was kept out.
        Runtime.RunSeconds(3f);
        Assert.Equal(agent.GetUnitName() + " has panicked and is thinking of ending it all.", ui.messageText.text);

        // Once unlocked, tutorial mode alone drops the new message, leaving the C text on screen.
        ui.Unlock();
        GlobalGameManager.instance.gameMode = GameMode.TUTORIAL;
        advisor.MakeMessage(AngelaMessageState.OVERENERGY);
        Assert.Equal(agent.GetUnitName() + " has panicked and is thinking of ending it all.", ui.messageText.text);
    }

    // Missions
    /// <summary>The row of the story's leader list (its leader button) for a game saved with those missions.</summary>
    static StorySefiraInfoItemUI LeaderRow(Dictionary<string, object> missions)
    {
        // Reset first, so missions loaded by an earlier call do not remain; null loads nothing.
        MissionManager.instance.ResetData();
        if (missions != null) MissionManager.instance.LoadData(missions);
        foreach (var line in new[] { "scene StoryV2", "seconds 1", "click SefiraButton" }) Say(line);
        // Filtering on "Clone" picks the row built for the list out of any other
        // StorySefiraInfoItemUI found.
        return Object.FindObjectsOfType<StorySefiraInfoItemUI>().Single(r => r.name.Contains("Clone"));
    }

    [Fact]
    public void TheLeaderListShowsTheMissionUnderWayAndWhetherItIsClearedElseTheNextAndWhatItStillNeeds()
    {
        Boot();
        // No mission under way: the next one, not a first-level one, and what it still needs.
        Assert.Equal("No mission for now.", LeaderRow(null).qliphothText.text);
        SefiraManager.instance.GetSefira(SefiraEnum.MALKUT).openLevel = 0;
        // Mission 1 finished and Malkut at open level 0: the row offers mission 2, with Malkut's
        // name and 1 as what it still needs.
        var row = LeaderRow(new Dictionary<string, object> { ["finished"] = new Dictionary<int, bool> { [1] = true } });
        Assert.Equal("Mission2: 'Hard Work'", row.missionText.text);
        Assert.Equal(SefiraName.GetSefiraByEnum(SefiraEnum.MALKUT) + " 1", row.missionContext.text);

        // Malkut's second mission under way and its goal met.
        SefiraManager.instance.GetSefira(SefiraEnum.MALKUT).openLevel = 1;
        // Mission 2, both in progress and in the cleared list, shows as under way with "(Clear)"
        // and its goal text.
        row = LeaderRow(new Dictionary<string, object>
        {
            ["inProgress"] = new List<int> { 2 },
            ["inProgressCleared"] = new List<int> { 2 },
            ["finished"] = new Dictionary<int, bool> { [1] = true },
        });
        Assert.Equal("Mission2: 'Hard Work' (Clear)", row.missionText.text);
        Assert.Equal("Finish 20 works.", row.missionContext.text);
    }

    // Story scenes
    static string Line(StoryUI story) => story.dialogueUI.dialogueDisplay.GetComponent<UnityEngine.UI.Text>().text.Replace("\n", "");

    /// <summary>
    /// Shorthand for a Player.Program command.
    /// </summary>
    static void Say(string line) => Player.Program.Command(line);

    /// <summary>From the title's new game to the end of the first day's story, with its second choice made.</summary>
    static StoryUI NewGameStory()
    {
        Boot();
        // Releasing the game lets the title's button start a new one.
        GlobalGameManager.instance.ReleaseGame();
        Say("scene NewTitleScene");
        Say("click NewGameButton");
        Say("seconds 3");
        var story = Object.FindObjectOfType<StoryUI>();
        // Line strips line breaks so the text compares as one line.
        Assert.Equal("Good morning, manager. Today's work is about to begin.", Line(story));
        Say("click dialogueUI");
        Assert.Contains("[Audio] GlobalAudioManager/source plays CANCEL", Debug.History);   // the click's sound
        // The second line comes with a pulse of the camera's distortion filter, which rises and falls.
        var filter = Camera.main.GetComponent<CameraFilterPack_TV_Distorted>();
        Say("seconds 0.2");
        // 0.2 seconds into the pulse the distortion is between 6 and 10; after 3 more it is back
        // to 0 within three decimals.
        Assert.InRange(filter.Distortion, 6f, 10f);
        Say("seconds 3");
        Assert.Equal(0f, filter.Distortion, 3);
        Assert.Equal("Gather energy, and keep the employees alive.", Line(story));
        Say("click dialogueUI");
        Say("seconds 2");
        Assert.Null(Camera.main.GetComponent<TVDistortedFadeEffecter>());   // gone with its filter
        // Options are read by index in optionUIs; Option2 below clicks the one showing
        // "Understood."
        Assert.Equal("Understood.", story.selectionUI.optionUIs[2].textUI.text);
        Assert.Equal("What is the energy for?", story.selectionUI.optionUIs[1].textUI.text);
        Say("click Option2");
        Say("seconds 5");
        Assert.Equal("It keeps the facility running. You will learn the rest as you work.", Line(story));
        return story;
    }

    [Fact]
    public void NewGamesStoryTakesAChoiceThenTheExpansionOpensADepartmentAndLoadsTheDay()
    {
        NewGameStory();
        Say("click dialogueUI");
        Say("seconds 1");
        var ui = ExpandUI.instance;
        Assert.True(ui.gameObject.activeSelf);
        var yesod = ui.panels.Single(p => p.sefira == SefiraEnum.YESOD).script;
        // Yesod's tile is not openable at this point.
        Assert.False(yesod.IsOpenable);
        // An open department's tile hides its block with the block's text; a locked one shows both.
        Assert.False(ui.panels.Single(p => p.sefira == SefiraEnum.MALKUT).script.BlockedStateText.gameObject.activeInHierarchy);
        Assert.True(yesod.BlockedStateText.gameObject.activeInHierarchy);

        // A locked tile refuses; the open one is chosen, its supervisor speaks, and the confirm opens it further.
        Say("click ExpandPanel_YESOD");
        // Clicking the locked tile chooses no panel.
        Assert.Null(ui.CurrentPanel);
        Say("click ExpandPanel_MALKUT");
        Say("seconds 1");
        Assert.Equal("Shall Malkuth's department grow?", ui.diaglogUI.dialogueDisplay.GetComponent<UnityEngine.UI.Text>().text.Replace("\n", ""));
        // Confirming raises Malkut to open level 2, and after 8 seconds Main is up with its
        // loading screen gone.
        Say("click ConfirmButton");
        Say("seconds 8");
        Assert.Equal("Main", ActiveScene);
        Assert.Equal(2, SefiraManager.instance.GetSefiraOpenLevel(SefiraEnum.MALKUT));
        Assert.False(GlobalGameManager.instance.loadingScreen.gameObject.activeSelf);
    }

    [Fact]
    public void ExpansionLocksATileUntilTheOneBeforeItIsFullAndALayerUntilTheLayerAboveIs()
    {
        NewGameStory();
        // Every upper department at level 5 counts as full and unlocks the middle layer.
        foreach (var sefira in SefiraLevelData.Upper) SefiraManager.instance.GetSefira(sefira).openLevel = 5;   // the upper layer full
        Say("click dialogueUI");
        Say("seconds 1");
        var ui = ExpandUI.instance;
        var chesed = ui.panels.Single(p => p.sefira == SefiraEnum.CHESED).script;
        Assert.True(ui.panels.Single(p => p.sefira == SefiraEnum.TIPERERTH1).script.IsOpenable);   // the middle layer's first
        Assert.False(chesed.IsOpenable);                                                            // Tiphereth not full
        // Chesed's blocked control shows; the middle layer's blocking overlay lets clicks through
        // while the lower one catches them.
        Assert.True(chesed.BlockedActiveContorl.activeSelf);
        Assert.False(ui.MiddleLayerBlockedEffect.blocksRaycasts);
        Assert.True(ui.LowerLayerBlockedEFfect.blocksRaycasts);
        Say("click ExpandPanel_CHESED");
        Assert.Null(ui.CurrentPanel);
    }

    [Fact]
    public void EscapeInTheStoryOpensItsMenuAndTheSkipButtonRunsToTheChoiceThenToTheEnd()
    {
        Boot();
        GlobalGameManager.instance.ReleaseGame();
        Say("scene NewTitleScene");
        Say("click NewGameButton");
        Say("seconds 3");
        // Escape during the story opens its menu; Continue closes it before the skip.
        Say("key Escape");
        Assert.True(EscapeUI.instance.IsOpened);
        Say("click ContinueButton");
        Say("click dialogueSkipUI");
        Say("seconds 5");
        // Skipping stops at the choice, which must be answered before the second skip runs on to
        // the expansion.
        Assert.True(Object.FindObjectOfType<StoryUI>().selectionUI.gameObject.activeInHierarchy);
        Say("click Option1");
        Say("click dialogueSkipUI");
        Say("seconds 10");
        Assert.True(ExpandUI.instance.gameObject.activeSelf);
    }

    [Fact]
    public void WhereNoDepartmentCanOpenTheStoryEndsInTheDay()
    {
        NewGameStory();
        // With every department at level 5 none can open, so the story goes straight into Main and
        // Malkut stays at 5.
        foreach (var sefira in SefiraManager.instance.sefiraList) sefira.openLevel = 5;
        Say("click dialogueUI");
        Say("seconds 8");
        Assert.Equal("Main", ActiveScene);
        Assert.Equal(5, SefiraManager.instance.GetSefiraOpenLevel(SefiraEnum.MALKUT));
    }

    [Fact]
    public void AClearedDayOpensTheNextDaysStoryThenTheDay()
    {
        Boot();
        GlobalGameManager.instance.ReleaseGame();
        GlobalGameManager.instance.InitStoryMode();
        Say("scene Main");
        Say("seconds 0.5");
        BeginDay();
        // With the day's quota met, the next day button, the result screen and its accept lead to
        // the next story.
        EnergyModel.instance.AddEnergy(StageTypeInfo.instnace.GetEnergyNeed(0));
        Say("seconds 0.5");
        Say("click NextDayButton");
        Say("click ResultNextDay");
        Say("click ResultAccept");
        Say("seconds 3");
        Assert.Equal("StoryV2", ActiveScene);
        Assert.False(GlobalGameManager.instance.loadingScreen.gameObject.activeSelf);
        var story = Object.FindObjectOfType<StoryUI>();
        Assert.Equal("Welcome back, manager. A new day's work is waiting.", Line(story));
        Say("click dialogueUI");
        Say("seconds 2");
        // Option1 is answered before the closing line.
        Say("click Option1");
        Say("seconds 3");
        Assert.Equal("The rooms are ready for you.", Line(story));
        Say("click dialogueUI");
        Say("seconds 1");
        // The expansion is passed through Malkut's tile and confirm; the day number then reads 1,
        // the second day counted from zero.
        Say("click ExpandPanel_MALKUT");
        Say("seconds 1");
        Say("click ConfirmButton");
        Say("seconds 8");
        Assert.Equal("Main", ActiveScene);
        Assert.Equal(1, PlayerModel.instance.GetDay());
    }

    // Story archive
    [Fact]
    public void TheArchiveOffersTheUnlockedDaysAndAChosenDaysStoryPlaysUntilEscapeBringsTheMenuBack()
    {
        Boot();
        GlobalEtcDataModel.instance.unlockedMaxDay = 2;
        Runtime.DoLoadScene("StoryViewer");
        Runtime.Frame();
        var viewer = Object.FindObjectOfType<StoryViewer>();
        var days = viewer.DayLayout.GetComponentsInChildren<DayUnitButton>(true);
        // Fifty day buttons are built, inactive ones included, but only the unlocked days 1 and 2
        // take clicks.
        Assert.Equal(50, days.Length);
        Assert.Equal(new[] { "1", "2" }, days.Where(d => d._interactable).Select(d => d.textId));

        // Invoking the first button plays day 1's story, hiding the archive's controls.
        days[0].onClick.Invoke();
        Runtime.RunSeconds(3f);
        Assert.Equal("Day 1", viewer.DayCountText.text);
        Assert.False(viewer.ActiveControl.activeSelf);
        Assert.Equal("Good morning, manager. Today's work is about to begin.", Line(viewer.storyUI));

        // Escape stops the story and brings back the controls and the background music object.
        Input.TapKey(KeyCode.Escape);
        Runtime.RunSeconds(1f);
        Assert.True(viewer.ActiveControl.activeSelf);
        Assert.True(viewer.bgm.activeSelf);
    }
}
