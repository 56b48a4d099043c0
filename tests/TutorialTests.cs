using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>Tutorials: the scenes Tutorial_1..3 from the title's button, their steps from the user's input.</summary>
public class TutorialTests : GameTest, System.IDisposable
{
    // The tutorial's gear is made in a stock of its own, out of the one the other tests see.
    static readonly System.Reflection.FieldInfo Stock = typeof(InventoryModel).GetField("_instance", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static);
    readonly object otherStock = Stock.GetValue(null);

    public TutorialTests() => Stock.SetValue(null, null);

    void System.IDisposable.Dispose()
    {
        Stock.SetValue(null, otherStock);
        Dispose();
    }

    static void Run(params string[] lines)
    {
        foreach (var line in lines) Player.Program.Command(line);
    }

    static TutorialManager FromTheTitle()
    {
        Runtime.DoLoadScene(Player.Scenes.Boot);
        Runtime.Frame();
        GlobalGameManager.instance.ReleaseGame();
        Run("scene NewTitleScene", "click TutorialButton", "seconds 10");
        return TutorialManager.instance;
    }

    static string Narration => AngelaConversationUI.instance.messageText.text;

    [Fact]
    public void TheTutorialFromTheTitleRunsItsFirstStepsFromTheUsersInput()
    {
        var manager = FromTheTitle();
        Assert.Equal("Tutorial_1", ActiveScene);
        Assert.Equal(1, GlobalGameManager.instance.tutorialStep);
        Assert.True(manager.tutorialObjs[0].activeSelf);
        Assert.False(manager.tutorialObjs[1].activeSelf);
        // The scene's one agent and the tutorial's creature; the day has begun (the step holds it paused).
        Assert.Single(AgentManager.instance.GetAgentList());
        Assert.Equal(CreatureGenerate.CreatureGenerateInfoManager.tutorialCreatureId, CreatureManager.instance.GetCreatureList().Single().metaInfo.id);
        Assert.Equal(GameState.PAUSE, GameManager.currentGameManager.state);
        Assert.Equal(0, manager.CurrentOrder);
        Assert.Equal("Welcome, manager. Let us look at the facility.", Narration);

        // A click ends the narration; one too soon after the next step began is not taken.
        Run("key Mouse0", "key Mouse0");
        Assert.Equal(1, manager.CurrentOrder);
        Run("seconds 1", "key Mouse0", "seconds 0.5");
        Assert.IsType<CameraMoveTutorial>(manager.CurrentTutorial);
        for (int i = 0; i < 9; i++) Run("key D");
        // The camera comes to rest and the next narration's click block runs out before the click.
        Run("seconds 3", "key Mouse0", "seconds 1");
        Assert.IsType<SelectAgentTutorial>(manager.CurrentTutorial);

        // The agent's record, the room's work window, a work and the agent for it.
        var agent = AgentManager.instance.GetAgentList().Single();
        var screen = Camera.main.WorldToScreenPoint(agent.GetMovableNode().GetCurrentViewPosition());
        Run("mouse " + screen.x + " " + screen.y, "key Mouse0", "seconds 1", "key Mouse0", "seconds 1");
        Assert.IsType<IsolateTutorial>(manager.CurrentTutorial);
        Run("click IsolateRoom Dummy Creature", "seconds 1");
        Assert.IsType<WorkTutorial>(manager.CurrentTutorial);
        Run("click WorkButton0", "seconds 1", "click ManagementSlotPrefab(Clone)", "seconds 30");
        Assert.IsType<ClickTutorial>(manager.CurrentTutorial);
        Assert.Equal(11, manager.CurrentOrder);
        Assert.Equal("Each success gives energy.", Narration);

        // Once the step has let the room go, its name area still opens the record.
        Run("key Mouse0", "seconds 30", "key Mouse0", "seconds 1.5", "key Mouse0", "seconds 1.5", "key Mouse0", "seconds 30");
        Assert.IsType<EncyclopediaTutorial>(manager.CurrentTutorial);
        Run("click CreatureLayer/IsolateRoom Dummy Creature/ClickNameArea", "seconds 1");
        Assert.True(CreatureInfoWindow.CurrentWindow.IsEnabled);
        Assert.Equal(19, manager.CurrentOrder);
    }

    [Fact]
    public void TheLastStepOffersTheNextSceneWhichHoldsItsAgentsAndGear()
    {
        var manager = FromTheTitle();
        // The scene's last step: its click ends the scene's tutorial.
        manager.SetNextTutorial(41);
        Run("seconds 1.5", "key Mouse0", "seconds 0.5");
        Assert.Null(manager.CurrentTutorial);
        Assert.True(manager.popUp.activeSelf);

        Run("click PopUpYes", "seconds 8");
        Assert.Equal("Tutorial_2", ActiveScene);
        manager = TutorialManager.instance;
        Assert.True(manager.tutorialObjs[1].activeSelf);
        Assert.Equal("Before the day begins, you prepare the department.", Narration);
        Assert.Equal(2, AgentManager.instance.GetAgentList().Count);
        Assert.Equal(3, InventoryModel.Instance.GetAllEquipmentList().Count(e => e.metaInfo.id == 200000));
        Assert.Equal(3, InventoryModel.Instance.GetAllEquipmentList().Count(e => e.metaInfo.id == 300000));
        // The second scene begins in the preparation phase; its first step waits for a click.
        Assert.Equal(GameState.STOP, GameManager.currentGameManager.state);
        Run("seconds 1", "key Mouse0", "seconds 0.5");
        Assert.IsType<HireButtonTutorial>(manager.CurrentTutorial);
    }

    [Fact]
    public void AfterTheThirdSceneAndFromTheQuitPromptTheTutorialReturnsToTheTitle()
    {
        var manager = FromTheTitle();
        // Escape shows the quit prompt; its "no" goes back to the step.
        Run("key Escape");
        Assert.True(manager.escape.activeSelf);
        Run("click EscapeNo");
        Assert.False(manager.escape.activeSelf);
        Assert.Equal("Tutorial_1", ActiveScene);

        // Each scene's tutorial over (no step after the last order), its pop-up's "yes" loads the next.
        Run("seconds 3");
        manager.SetNextTutorial(42);
        Run("click PopUpYes", "seconds 8");
        Assert.Equal("Tutorial_2", ActiveScene);
        TutorialManager.instance.SetNextTutorial(21);
        Run("click PopUpYes", "seconds 8");
        Assert.Equal("Tutorial_3", ActiveScene);
        manager = TutorialManager.instance;
        Assert.True(manager.tutorialObjs[2].activeSelf);
        Assert.Equal("Today an abnormality will escape.", Narration);
        Assert.Equal(3, AgentManager.instance.GetAgentList().Count(a => a.Equipment.weapon?.metaInfo.id == 200000 && a.Equipment.armor?.metaInfo.id == 300000));

        // No scene after the third: the last step's click goes back to the title.
        manager.SetNextTutorial(23);
        Run("seconds 1.5", "key Mouse0", "seconds 8");
        Assert.Contains(ActiveScene, new[] { "NewTitleScene", "AlterTitleScene" });
        Assert.Equal(GameMode.NONE, GlobalGameManager.instance.gameMode);
    }

    [Fact]
    public void TheSecondScenesDayEndsByTheResultsNextDayAndItsAcceptWhichOfferTheThirdScene()
    {
        var manager = FromTheTitle();
        Run("seconds 3");
        manager.SetNextTutorial(42);
        Run("click PopUpYes", "seconds 8");
        manager = TutorialManager.instance;
        manager.SetNextTutorial(15);
        Run("drag DeployAgentSlot(Clone) -> SefiraPanel_MALKUT", "drag DeployAgentSlot(Clone) -> SefiraPanel_MALKUT", "click StartButton", "seconds 1");
        Assert.Equal(16, manager.CurrentOrder);
        manager.SetNextTutorial(18);
        EnergyModel.instance.AddEnergy(StageTypeInfo.instnace.GetEnergyNeed(0));
        Run("seconds 0.5", "click NextDayButton");
        Assert.IsType<NextDayTutorial>(manager.CurrentTutorial);
        Run("click ResultNextDay");
        Assert.IsType<NextDayAcceptTutorial>(manager.CurrentTutorial);
        // The accept ends the scene's tutorial: its pop-up offers the next scene, and no day is cleared under it.
        Run("click ResultAccept", "seconds 1");
        Assert.Null(manager.CurrentTutorial);
        Assert.True(manager.popUp.activeSelf);
        Assert.Equal("Tutorial_2", ActiveScene);
        Assert.Equal(0, PlayerModel.instance.GetDay());
    }

    /// <summary>From the title through the first two scenes' last steps into the third scene; its manager.</summary>
    static TutorialManager ToTheThirdScene()
    {
        var manager = FromTheTitle();
        Run("seconds 3");
        manager.SetNextTutorial(42);
        Run("click PopUpYes", "seconds 8");
        TutorialManager.instance.SetNextTutorial(21);
        Run("click PopUpYes", "seconds 8");
        manager = TutorialManager.instance;
        return manager;
    }

    [Fact]
    public void InTheThirdSceneTheWheelZoomsAndTheRecallButtonsMovesAreTheMoveCommand()
    {
        var manager = ToTheThirdScene();
        manager.SetNextTutorial(2);
        Run("seconds 1", "scroll -1");
        Assert.IsType<ZoomTutorial>(manager.CurrentTutorial);
        Run("scroll 1");
        Assert.IsType<EncyclopediaOpenTutorial>(manager.CurrentTutorial);

        manager.SetNextTutorial(20);
        Run("seconds 1.5", "click RecallButton_MALKUT");
        Assert.IsType<AgentMoveEndTutorial>(manager.CurrentTutorial);
        manager.SetNextTutorial(22);
        // A department with no free agent sends none on its way: no move command.
        Run("seconds 1.5", "click RecallButton_CHOKHMAH");
        Assert.Equal(22, manager.CurrentOrder);
        Run("click RecallButton_MALKUT");
        Assert.Equal(23, manager.CurrentOrder);
    }

    [Fact]
    public void InTheThirdSceneABoxSelectsTheAgentsAndTheHorrorIsHeardFromThoseSentAtTheEscapedCreature()
    {
        var manager = ToTheThirdScene();
        manager.SetNextTutorial(4);
        // The disliked work: the creature escapes at its cool-down's end and meets the worked agent at its door.
        Run("seconds 0.5", "click IsolateRoom Dummy Creature", "seconds 1", "click WorkButton3", "seconds 1", "click ManagementSlotPrefab(Clone)", "seconds 50");
        Assert.IsType<SelectAgentsTutorial>(manager.CurrentTutorial);

        // A box dragged over the department's main room selects the two agents standing there.
        Vector3 from = Camera.main.WorldToScreenPoint(new Vector3(-10f, -12f)), to = Camera.main.WorldToScreenPoint(new Vector3(10f, -8f));
        Run("drag " + from.x + " " + from.y + " -> " + to.x + " " + to.y, "seconds 0.5");
        Assert.Equal(2, UnitMouseEventManager.instance.GetSelectedAgents().Count);
        Assert.IsType<ClickEscapedCreatureTutorial>(manager.CurrentTutorial);
        Run("click Creature Dummy Creature", "click SuppressSlotPrefab(Clone)", "click SuppressSlotPrefab(Clone)#2", "seconds 0.5", "click SuppressSlotPrefab(Clone)#3");
        Assert.IsType<EncounterCreatureTutorial>(manager.CurrentTutorial);
        // Those sent see it as they come into its passage, out of their batons' reach.
        Run("seconds 10");
        Assert.True(manager.CurrentOrder > 13);
    }
}
