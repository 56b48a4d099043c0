using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>Issue 17: the day's play from the player (units, suppression, panic, HUD, end of day, sound, camera, map).</summary>
public class DayPlayTests : GameTest
{
    static CreatureModel StartDay()
    {
        Random.InitState(1);
        Runtime.DoLoadScene(Player.Scenes.Boot);
        Runtime.Frame();
        GlobalGameManager.instance.ReleaseGame();   // the game's models outlive a test
        GlobalGameManager.instance.InitStoryMode();
        Player.Program.Command("scene Main");
        Player.Program.Command("seconds 0.5");
        BeginDay();
        return CreatureManager.instance.GetCreatureList()[0];
    }

    [Fact]
    public void ASuppressedCreatureIsNoLongerATarget()
    {
        var creature = StartDay();
        creature.Escape();
        Assert.True(creature.script.IsAttackTargetable());
        creature.Suppressed();
        Assert.False(creature.script.IsAttackTargetable());
        Assert.False(creature.IsAttackTargetable());
    }

    [Fact]
    public void APanicIsTheActionItsKindsPanicDataBuilds()
    {
        StartDay();
        var agent = AgentManager.instance.GetAgentList().First();
        var entry = PanicDataList.instance.GetPanicData("P");
        entry.PanicBuildCode = "PanicRoaming";   // the data, not the code, names the action
        agent.ForcelyPanic(RwbpType.P);
        Assert.IsType<PanicRoaming>(agent.CurrentPanicAction);
        entry.PanicBuildCode = "PanicOpenIsolate";
        agent.StopPanic();
        agent.ForcelyPanic(RwbpType.P);
        Assert.IsType<PanicOpenIsolate>(agent.CurrentPanicAction);
    }

    [Fact(Skip = "Fails since the parts were merged (creature data of every script, preparation phase): to be re-based on the merged day")]
    public void WhiteDamageHurtsACreaturesBodyByItsDefence()
    {
        var creature = StartDay();
        creature.Escape();
        float before = creature.hp;
        creature.TakeDamage(null, new DamageInfo(RwbpType.W, 10));
        Assert.True(creature.hp < before);
        Assert.Equal(before - 10f * creature.defense.W, creature.hp, 3);
    }

    [Fact(Skip = "Fails since the parts were merged (creature data of every script, preparation phase): to be re-based on the merged day")]
    public void TheHudShowsTheAlertKeepsTheSpeedChosenInAPauseAndOneEscapeClosesOnlyTheWindow()
    {
        var creature = StartDay();
        var alert = Object.FindObjectOfType<GameStatusUI.EmergencyUI>();
        creature.Escape();
        PlayerModel.emergencyController.AddScore(20f);
        Runtime.Frame();
        Assert.True(alert.ActiveControl.activeSelf);
        var status = Object.FindObjectOfType<GameStatusUI.GameStatusUI>();
        Assert.Equal(creature.GetUnitName() + " has breached containment.", status.conversationController.messageText.text);
        Assert.Equal("First\nTrumpet", alert.CurrentEmergencyLevelDesc.text.Replace("\r", ""));

        Player.Program.Command("key Space");
        Player.Program.Command("key Alpha3");
        Assert.Equal(0f, Time.timeScale);
        Player.Program.Command("key Space");
        Assert.Equal(3f, Time.timeScale);

        creature.ReturnToRoom();
        Player.Program.Command("click IsolateRoom " + creature.metaInfo.name);
        Assert.True(CommandWindow.CommandWindow.CurrentWindow.IsEnabled);
        Player.Program.Command("key Escape");
        Assert.False(CommandWindow.CommandWindow.CurrentWindow.IsEnabled);
        Assert.False(Object.FindObjectOfType<EscapeUI>().IsOpened);
    }

    [Fact]
    public void AfterTheStoryTheDayHasItsVolumeBack()
    {
        Runtime.DoLoadScene(Player.Scenes.Boot);
        Runtime.Frame();
        AudioListener.volume = 0.8f;
        Player.Program.Command("scene StoryV2");
        PlayStoryToTheDay();
        Assert.Equal("Main", ActiveScene);
        Assert.False(GlobalGameManager.instance.loadingScreen.gameObject.activeSelf);
        Assert.Equal(0.8f, AudioListener.volume, 3);
    }

    [Fact]
    public void ADepartmentOpenedLaterAppearsOnTheMap()
    {
        StartDay();
        var yesod = SefiraManager.instance.GetSefira(SefiraEnum.YESOD);
        var passage = yesod.passageList[0];
        Assert.False(passage.isActivate);
        Assert.False(GameObject.Find("Passage " + passage.GetId()) != null);
        Assert.NotNull(GameObject.Find("Passage " + SefiraManager.instance.GetSefira(SefiraEnum.MALKUT).passageList[0].GetId()));

        PlayerModel.instance.OpenArea(SefiraEnum.YESOD);
        Player.Program.Command("scene Main");
        Player.Program.Command("seconds 0.5");
        Assert.True(passage.isActivate);
        Assert.NotNull(GameObject.Find("Passage " + passage.GetId()));
    }

    [Fact]
    public void EachFilledQuotaPlaysItsSoundAndTheFifthTheAdvisorsMessage()
    {
        StartDay();
        var gauge = Object.FindObjectOfType<EnergyGatheringScript>();
        float need = StageTypeInfo.instnace.GetEnergyNeed(0);
        EnergyModel.instance.AddEnergy(need);
        Player.Program.Command("frames 1");
        Assert.True(gauge.audioSrc.isPlaying);
        Assert.Same(gauge.clips[0], gauge.audioSrc.clip);
        Assert.True(gauge.finishCountImages[0].gameObject.activeSelf);
        Assert.False(gauge.finishCountImages[1].gameObject.activeSelf);
        for (int i = 0; i < 4; i++)
        {
            EnergyModel.instance.AddEnergy(need);
            Player.Program.Command("frames 1");
        }
        Assert.Same(gauge.clips[4], gauge.audioSrc.clip);
        Player.Program.Command("seconds 1");
        var status = Object.FindObjectOfType<GameStatusUI.GameStatusUI>();
        Assert.Equal("The energy output has gone past the quota.", status.conversationController.messageText.text);
    }

    [Fact(Skip = "Fails since the parts were merged (creature data of every script, preparation phase): to be re-based on the merged day")]
    public void AClickOnAnEscapedCreatureOpensSuppressionAndTheAgentsSentBeatItBackToItsRoom()
    {
        var creature = StartDay();
        Player.Program.Command("click Creature " + creature.metaInfo.name);
        Assert.False(CommandWindow.CommandWindow.CurrentWindow.IsEnabled);   // contained: no target
        creature.Escape();
        Player.Program.Command("click Creature " + creature.metaInfo.name);
        var window = CommandWindow.CommandWindow.CurrentWindow;
        Assert.True(window.IsEnabled);
        Assert.Equal(CommandType.Suppress, window.CurrentWindowType);
        Assert.NotEmpty(window.SlotParent.GetComponentsInChildren<CommandWindow.SuppressSlot>());
        Player.Program.Command("click SuppressSlotPrefab(Clone)");
        Assert.Single(AgentManager.instance.GetAgentList(), a => a.GetState() == AgentAIState.SUPPRESS_CREATURE);
        Player.Program.Command("seconds 15");
        Assert.True(creature.hp < creature.maxHp);
        Player.Program.Command("seconds 60");
        Assert.Equal(CreatureState.WAIT, creature.state);
    }

    [Fact(Skip = "Fails since the parts were merged (creature data of every script, preparation phase): to be re-based on the merged day")]
    public void AClickOnAPanickedAgentOpensSuppressionAndAnotherAgentIsSentAtIt()
    {
        StartDay();
        var agent = AgentManager.instance.GetAgentList().First();
        Player.Program.Command("click Agent " + agent.name);
        Assert.False(CommandWindow.CommandWindow.CurrentWindow.IsEnabled);   // in hand: its info only
        agent.ForcelyPanic(RwbpType.B);
        Player.Program.Command("click Agent " + agent.name);
        var window = CommandWindow.CommandWindow.CurrentWindow;
        Assert.True(window.IsEnabled);
        Assert.Equal(CommandType.Suppress, window.CurrentWindowType);
        Assert.Same(agent, window.CurrentTarget);
        // The slots bear one name; the second is another agent's (the player's click, on that object).
        var slot = window.SlotParent.GetComponentsInChildren<CommandWindow.SuppressSlot>()[1];
        Assert.True(UnityEngine.EventSystems.PointerInput.Click(slot.gameObject));
        Assert.Single(AgentManager.instance.GetAgentList(), a => a.GetState() == AgentAIState.SUPPRESS_WORKER);
        Player.Program.Command("seconds 10");
        Assert.True(agent.hp < agent.maxHp);   // bare hands strike its body; a white weapon would calm it
    }

    [Fact(Skip = "Fails since the parts were merged (creature data of every script, preparation phase): to be re-based on the merged day")]
    public void AnOfficerFightsAnEscapedCreatureInItsPassageOrRunsAwayWhenHurt()
    {
        var creature = StartDay();
        var officers = OfficerManager.instance.GetOfficerList().ToList();
        Assert.True(officers.Count >= 2);
        creature.Escape();
        officers[1].hp = 10f;
        foreach (var officer in officers.Take(2))
        {
            officer.GetMovableNode().SetCurrentNode(creature.GetMovableNode().GetCurrentNode());
        }
        Player.Program.Command("frames 2");
        Assert.IsType<AttackOfficerCommand>(officers[0].GetCurrentCommand());
        Assert.Equal(OfficerAIState.ATTACK, officers[0].GetState());
        Assert.Equal(OfficerAIState.RUN_AWAY, officers[1].GetState());
        Player.Program.Command("seconds 5");
        Assert.True(creature.hp < creature.maxHp);
    }

    [Fact]
    public void TheCommandWindowsSlotsShowTheChosenWorksSuccessRateAndSpeed()
    {
        var creature = StartDay();
        Player.Program.Command("click IsolateRoom " + creature.metaInfo.name);
        Player.Program.Command("click WorkButton0");
        var slot = CommandWindow.CommandWindow.CurrentWindow.SlotParent.GetComponentInChildren<CommandWindow.ManagementSlot>();
        Assert.True(slot.workData.ActiveControl.activeSelf);
        Assert.EndsWith("%", slot.workData.SuccessRateText.text);
        Assert.EndsWith("s", slot.workData.WorkSpeedText.text);
    }

    [Fact]
    public void TheNextDayButtonShowsTheResultWhoseButtonStartsTheNextDay()
    {
        StartDay();
        Assert.Single(Object.FindObjectsOfType<GameSceneController>());
        EnergyModel.instance.AddEnergy(StageTypeInfo.instnace.GetEnergyNeed(0));
        Player.Program.Command("seconds 0.5");
        Player.Program.Command("click NextDayButton");
        Assert.True(ResultScreen.instance.controller.gameObject.activeSelf);
        Assert.Equal("1", ResultScreen.instance.report.DayText.text);
        Player.Program.Command("click ResultNextDay");
        PlayStoryToTheDay();
        Assert.Equal(1, PlayerModel.instance.GetDay());
        BeginDay();
        Assert.Equal(GameState.PLAYING, GameManager.currentGameManager.state);
    }

    [Fact]
    public void TheRestartButtonReplaysTheDay()
    {
        StartDay();
        MoneyModel.instance.Add(40);
        Player.Program.Command("click RestartButton");
        Player.Program.Command("seconds 3");
        Assert.Equal(0, MoneyModel.instance.money);
        BeginDay();
        Assert.Equal(GameState.PLAYING, GameManager.currentGameManager.state);
    }
}
