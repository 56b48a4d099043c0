using System.IO;
using System.Linq;
using CreatureGenerate;
using UnityEngine;
using Xunit;

/// <summary>J8 daily creature, J10 deployment, J31 end of day, J38 save and load: a day run from the boot scene.</summary>
public class DayTests : GameTest
{
    static GameSceneController StartFirstDay()
    {
        Random.InitState(1);
        Runtime.DoLoadScene(Player.Scenes.Boot);
        Runtime.Frame();
        GlobalGameManager.instance.ReleaseGame();   // the game's models outlive a test
        GlobalGameManager.instance.InitStoryMode();
        Runtime.DoLoadScene("Main");
        Runtime.RunSeconds(1f);
        return Object.FindObjectOfType<GameSceneController>();
    }

    [Fact]
    public void DayRunFromBootIsClearedSavedAndLoadedAsTheNextDay()
    {
        var scene = StartFirstDay();
        Assert.Equal(GameState.PLAYING, GameManager.currentGameManager.state);
        var agents = AgentManager.instance.GetAgentList().ToList();
        Assert.Equal(5, agents.Count);
        Assert.All(agents, a => Assert.Equal("1", a.GetCurrentSefira().indexString));
        Assert.Equal(5, SefiraManager.instance.GetSefira("1").agentList.Count);
        var creature = CreatureManager.instance.GetCreatureList().Single();
        Assert.Equal("Malkut-isolate-1-0", creature.roomNode.GetId());
        Assert.NotNull(creature.Unit.room);

        var start = agents[0].GetMovableNode().GetCurrentViewPosition();
        agents[0].MoveToNode(creature.roomNode);
        Runtime.RunSeconds(2f);
        Assert.NotEqual(start, agents[0].GetMovableNode().GetCurrentViewPosition());

        Assert.False(scene.IsGameCleared);
        EnergyModel.instance.AddEnergy(StageTypeInfo.instnace.GetEnergyNeed(0));
        Runtime.RunSeconds(0.1f);
        Assert.True(scene.IsGameCleared);
        int clears = GlobalEtcDataModel.instance.day1clearCount;
        scene.OnClickNextDay();
        Assert.Equal(1, GlobalGameManager.instance.PreLoadData());
        Runtime.RunSeconds(2f);

        Assert.Equal("Main", ActiveScene);
        Assert.Equal(1, PlayerModel.instance.GetDay());
        Assert.Equal(GameState.PLAYING, GameManager.currentGameManager.state);
        Assert.Equal(6, AgentManager.instance.GetAgentList().Count());
        Assert.Equal(2, CreatureManager.instance.GetCreatureList().Count());
        Assert.Equal(5, MoneyModel.instance.money);   // the first day's reward
        Assert.Equal(clears + 1, GlobalEtcDataModel.instance.day1clearCount);

        // The saved day is read back into a released game.
        GlobalGameManager.instance.ReleaseGame();
        Assert.Equal(0, PlayerModel.instance.GetDay());
        Assert.True(GlobalGameManager.instance.LoadData());
        Assert.Equal(1, PlayerModel.instance.GetDay());
        Assert.Equal(6, AgentManager.instance.GetAgentList().Count());
        Assert.Equal(2, CreatureManager.instance.GetCreatureList().Count());
    }

    [Fact]
    public void RestartLoadsTheDaysSavedStartAgain()
    {
        var scene = StartFirstDay();
        MoneyModel.instance.Add(40);
        PlayerModel.instance.SetDay(3);
        scene.OnClickRestart();
        Runtime.RunSeconds(2f);
        Assert.Equal(0, MoneyModel.instance.money);
        Assert.Equal(0, PlayerModel.instance.GetDay());
        Assert.Single(CreatureManager.instance.GetCreatureList());
        Assert.Equal(GameState.PLAYING, GameManager.currentGameManager.state);
    }

    [Fact]
    public void OffersSkipPlacedAndSpecialCreaturesAndFollowTheDaysRiskWeights()
    {
        Runtime.DoLoadScene(Player.Scenes.Boot);
        Runtime.Frame();
        GlobalGameManager.instance.ReleaseGame();
        Random.InitState(5);
        var manager = CreatureGenerateInfoManager.Instance;
        CreatureManager.instance.AddCreature(100001, CreatureManager.instance.GetFreeRoom(null));
        manager.Init();
        Assert.Empty(manager.CreatureList[RiskLevel.ZAYIN]);
        // Day 1 weighs only ZAYIN and TETH: the HE creature is never offered.
        Assert.Equal(new long[] { 100002 }, manager.GetCreature(0));
        Assert.Empty(manager.GetCreature(0));
        manager.Init();
        Assert.Equal(new long[] { 100002, 100003 }, manager.GetCreature(10).OrderBy(i => i));
        GlobalGameManager.instance.ReleaseGame();
    }

    [Fact]
    public void ReadFallsBackToTheBackupWhenTheSaveIsCorruptAndFailsWithoutOne()
    {
        Directory.CreateDirectory(RunDir);
        string file = Path.Combine(RunDir, "save.dat");
        SaveUtil.WriteSerializableFile(file, new System.Collections.Generic.Dictionary<string, object> { ["day"] = 7 });
        File.WriteAllText(file, "broken");
        Assert.Equal(7, SaveUtil.ReadSerializableFile(file)["day"]);
        Assert.Equal(7, SaveUtil.ReadSerializableFile(file)["day"]);   // the backup was copied back

        File.WriteAllText(file, "broken");
        File.Delete(file + ".backup");
        var e = Assert.Throws<FileReadException>(() => SaveUtil.ReadSerializableFile(file));
        Assert.Equal(file, e.fileName);
    }

    [Fact]
    public void CheckpointDayShowsItsBannerAndTheHistoryClosesAnEscapeOnSuppression()
    {
        Runtime.DoLoadScene(Player.Scenes.Boot);
        Runtime.Frame();
        GlobalGameManager.instance.ReleaseGame();
        GlobalGameManager.instance.InitStoryMode();
        PlayerModel.instance.SetDay(5);
        Runtime.DoLoadScene("Main");
        var banner = Object.FindObjectOfType<CheckPointUI>();   // the scene's banner
        var label = banner.upperMover.GetComponentInChildren<UnityEngine.UI.Text>();
        Runtime.RunSeconds(1f);
        Assert.Equal("DAY6", label.text);
        Assert.True(banner.gameObject.activeSelf);

        var creature = CreatureManager.instance.GetCreatureList().First();
        creature.Escape();
        Runtime.RunSeconds(0.5f);
        creature.Suppressed();
        var escape = GlobalHistory.instance.GetHistory().Single(h => h.GetCreature() == creature);
        Assert.True(escape.isSuppressed);
    }

    // J10 deployment: the deployment window, with Malkut's and Yesod's panels placed as the scene holds them.
    static DeployUI DeployWindow()
    {
        Random.InitState(1);
        Runtime.DoLoadScene(Player.Scenes.Boot);
        Runtime.Frame();
        GlobalGameManager.instance.ReleaseGame();
        GlobalGameManager.instance.InitStoryMode();
        Runtime.DoLoadScene("Main");
        var deploy = WindowBuilder.FindOrCreate<DeployUI>();
        deploy.gameObject.AddComponent<Canvas>();
        foreach (var sefira in new[] { SefiraEnum.MALKUT, SefiraEnum.YESOD })
        {
            var panel = WindowBuilder.Part<SefiraPanel>(deploy.sefiraList.transform, sefira.ToString());
            panel.slots.AddRange(WindowBuilder.Parts<DeploySefiraAgentSlot>(panel.transform, "Slot", SefiraPanel.maxAgentCount));
            foreach (var slot in panel.slots) slot.dragScript.eventTarget = slot.gameObject;
            deploy.sefiraList.sefiraPanels.Add(new DeploySefiraList.SefiraPanelData { script = panel, targetSefira = sefira });
        }
        Runtime.RunSeconds(0.5f);
        return deploy;
    }

    /// <summary>The player drags the agent's card out of the spare list and drops it on the panel.</summary>
    static void DragOnto(DeployUI deploy, AgentModel agent, SefiraPanel panel)
    {
        var slot = deploy.agentList.slotList.Single(s => s.Model == agent);
        slot.drag.eventTarget = slot.gameObject;
        Drag(slot.drag, panel.dropScript);
    }

    static void Drag(Drag drag, Drop onto)
    {
        var data = new UnityEngine.EventSystems.PointerEventData(UnityEngine.EventSystems.EventSystem.current) { pointerDrag = drag.gameObject, position = new Vector2(100f, 100f) };
        UnityEngine.EventSystems.ExecuteEvents.Execute(drag.gameObject, data, UnityEngine.EventSystems.ExecuteEvents.beginDragHandler);
        if (onto != null) UnityEngine.EventSystems.ExecuteEvents.Execute(onto.gameObject, data, UnityEngine.EventSystems.ExecuteEvents.dropHandler);
        UnityEngine.EventSystems.ExecuteEvents.Execute(drag.gameObject, data, UnityEngine.EventSystems.ExecuteEvents.endDragHandler);
    }

    [Fact]
    public void AgentDroppedOnADepartmentPanelIsDeployedThereAndLeavesTheSpareList()
    {
        var deploy = DeployWindow();
        Assert.Equal(GameState.STOP, GameManager.currentGameManager.state);   // the window holds the day
        var spare = deploy.agentList.agentList;
        Assert.Equal(5, spare.Count);
        var agent = spare[0];
        Assert.Null(agent.GetCurrentSefira());

        DragOnto(deploy, agent, deploy.sefiraList.GetSefiraPanel("1"));
        Assert.Equal("1", agent.GetCurrentSefira().indexString);
        Assert.Equal(new[] { agent }, SefiraManager.instance.GetSefira("1").agentList);
        Assert.DoesNotContain(agent, deploy.agentList.agentList);
        Assert.Equal(4, deploy.agentList.slotList.Count);
        Assert.Same(agent, deploy.sefiraList.GetSefiraPanel("1").slots[0].Model);
    }

    [Fact]
    public void AnAgentDraggedOutOfItsDepartmentReturnsToTheSpareListOnItsOwnCard()
    {
        var deploy = DeployWindow();
        var agent = deploy.agentList.agentList[0];
        var card = deploy.agentList.slotList.Single(s => s.Model == agent);
        var malkut = deploy.sefiraList.GetSefiraPanel("1");
        DragOnto(deploy, agent, malkut);
        Assert.False(card.gameObject.activeSelf);

        Drag(malkut.slots[0].dragScript, null);
        Assert.Null(agent.GetCurrentSefira());
        Assert.Empty(SefiraManager.instance.GetSefira("1").agentList);
        Assert.Contains(agent, deploy.agentList.agentList);
        Assert.Same(card, deploy.agentList.slotList.Single(s => s.Model == agent));
        Assert.True(card.gameObject.activeSelf);
        Assert.Equal(DeploySefiraAgentSlot.PanelState.EMPTY, malkut.slots[0].GetPanelState());
    }

    [Fact]
    public void AFullOrClosedDepartmentRefusesTheDroppedAgent()
    {
        var deploy = DeployWindow();
        var malkut = deploy.sefiraList.GetSefiraPanel("1");
        foreach (var agent in deploy.agentList.agentList.ToList()) DragOnto(deploy, agent, malkut);
        Assert.Equal(5, SefiraManager.instance.GetSefira("1").agentList.Count);
        var hired = AgentManager.instance.AddSpareAgentModel();
        deploy.agentList.AddAgent(hired);

        DragOnto(deploy, hired, malkut);
        DragOnto(deploy, hired, deploy.sefiraList.sefiraPanels[1].script);
        Assert.Null(hired.GetCurrentSefira());
        Assert.Equal(5, SefiraManager.instance.GetSefira("1").agentList.Count);
        Assert.Empty(SefiraManager.instance.GetSefira("2").agentList);
        Assert.Equal(new[] { hired }, deploy.agentList.agentList);
    }
}
