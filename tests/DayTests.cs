/*
 * Runs whole days from the boot scene through the game's own calls, not through player input, and
 * checks the models afterwards. The tests cover the first day's setup, clearing it, and moving to
 * the next day, which is then saved and read back into a released game. They also cover restarting
 * from the day's saved start, the creature offers drawn per day, the save file's backup, and a
 * checkpoint day's banner and history. Each day-running test first releases the game, because the
 * models outlive a test.
 */
using System.IO;
using System.Linq;
using CreatureGenerate;
using UnityEngine;
using Xunit;

/// <summary>Daily creature, deployment, end of day, save and load: a day run from the boot scene.</summary>
public class DayTests : GameTest
{
    static GameSceneController StartFirstDay()
    {
        // Seeding Random with 1 before boot makes the day draw the same numbers on every run.
        Random.InitState(1);
        Runtime.DoLoadScene(Player.Scenes.Boot);
        Runtime.Frame();
        GlobalGameManager.instance.ReleaseGame();   // the game's models outlive a test
        GlobalGameManager.instance.InitStoryMode();
        Runtime.DoLoadScene("Main");
        Runtime.RunSeconds(1f);
        BeginDay();
        return Object.FindObjectOfType<GameSceneController>();
    }

    [Fact]
    public void DayRunFromBootIsClearedSavedAndLoadedAsTheNextDay()
    {
        var scene = StartFirstDay();
        Assert.Equal(GameState.PLAYING, GameManager.currentGameManager.state);
        var agents = AgentManager.instance.GetAgentList().ToList();
        // Day 0 starts with five agents, all in department "1", and that department's own list
        // holds the same five.
        Assert.Equal(5, agents.Count);
        Assert.All(agents, a => Assert.Equal("1", a.GetCurrentSefira().indexString));
        Assert.Equal(5, SefiraManager.instance.GetSefira("1").agentList.Count);
        var creature = CreatureManager.instance.GetCreatureList().Single();
        Assert.Equal("Malkut-isolate-1-0", creature.roomNode.GetId());
        Assert.NotNull(creature.Unit.room);

        var start = agents[0].GetMovableNode().GetCurrentViewPosition();
        // MoveToNode only starts a walk. Two seconds of frames show that the view position has
        // moved.
        agents[0].MoveToNode(creature.roomNode);
        Runtime.RunSeconds(2f);
        Assert.NotEqual(start, agents[0].GetMovableNode().GetCurrentViewPosition());

        Assert.False(scene.IsGameCleared);
        // Adding the day's need clears the day once a tenth of a second has run.
        EnergyModel.instance.AddEnergy(StageTypeInfo.instnace.GetEnergyNeed(0));
        Runtime.RunSeconds(0.1f);
        Assert.True(scene.IsGameCleared);
        // The clear count is read before Next Day, so the +1 afterwards proves exactly one clear
        // was counted.
        int clears = GlobalEtcDataModel.instance.day1clearCount;
        scene.OnClickNextDay();
        Assert.Equal(1, GlobalGameManager.instance.PreLoadData());
        PlayStoryToTheDay();
        BeginDay();

        Assert.Equal("Main", ActiveScene);
        Assert.Equal(1, PlayerModel.instance.GetDay());
        Assert.Equal(GameState.PLAYING, GameManager.currentGameManager.state);
        // Day 1 brings a sixth agent and a second creature.
        Assert.Equal(6, AgentManager.instance.GetAgentList().Count());
        Assert.Equal(2, CreatureManager.instance.GetCreatureList().Count());
        Assert.Equal(5, MoneyModel.instance.money);   // the first day's reward
        Assert.Equal(clears + 1, GlobalEtcDataModel.instance.day1clearCount);

        // The saved day is read back into a released game.
        GlobalGameManager.instance.ReleaseGame();
        // ReleaseGame resets the day to 0, so the 1 read after LoadData can only come from the
        // save.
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
        // The money and the day are both changed after the day began. Restart must drop both
        // changes and go back to day 0 with its one creature.
        PlayerModel.instance.SetDay(3);
        scene.OnClickRestart();
        Runtime.RunSeconds(2f);
        BeginDay();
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
        // The seed is set after the release, so the draws repeat from run to run.
        Random.InitState(5);
        var manager = CreatureGenerateInfoManager.Instance;
        // A creature already placed must be left out of the pools that Init builds.
        CreatureManager.instance.AddCreature(100001, CreatureManager.instance.GetFreeRoom(null));
        manager.Init();
        Assert.DoesNotContain(100001L, manager.CreatureList[RiskLevel.ZAYIN]);
        Assert.All(manager.CreatureList.Values.SelectMany(l => l), id => Assert.True(id < CreatureGenerateInfoManager.specialCreatureIdStart));
        // Day 1 weighs only ZAYIN and TETH; a drawn creature leaves its pool.
        var first = manager.GetCreature(0);
        Assert.NotEmpty(first);
        Assert.All(first, id => Assert.Contains(CreatureTypeList.instance.GetData(id).GetRiskLevel(), new[] { RiskLevel.ZAYIN, RiskLevel.TETH }));
        Assert.All(first, id => Assert.DoesNotContain(id, manager.CreatureList[CreatureTypeList.instance.GetData(id).GetRiskLevel()]));
        Assert.DoesNotContain(CreatureGenerateInfoManager.tutorialCreatureId, manager.CreatureList[RiskLevel.ZAYIN]);   // the tutorial's, never drawn
        // Init is called again to refill the pools that the first draw emptied.
        manager.Init();
        // Day 11 weighs no ALEPH.
        Assert.All(manager.GetCreature(10), id => Assert.NotEqual(RiskLevel.ALEPH, CreatureTypeList.instance.GetData(id).GetRiskLevel()));
        // The game is released at the end, so the added creature does not carry into later tests.
        GlobalGameManager.instance.ReleaseGame();
    }

    [Fact]
    public void ReadFallsBackToTheBackupWhenTheSaveIsCorruptAndFailsWithoutOne()
    {
        Directory.CreateDirectory(RunDir);
        string file = Path.Combine(RunDir, "save.dat");
        // Writing creates the save and, as the later reads show, a ".backup" file beside it.
        SaveUtil.WriteSerializableFile(file, new System.Collections.Generic.Dictionary<string, object> { ["day"] = 7 });
        File.WriteAllText(file, "broken");
        // The broken save is read from its backup instead, which gives day 7.
        Assert.Equal(7, SaveUtil.ReadSerializableFile(file)["day"]);
        Assert.Equal(7, SaveUtil.ReadSerializableFile(file)["day"]);   // the backup was copied back

        File.WriteAllText(file, "broken");
        File.Delete(file + ".backup");
        // With the backup deleted, the broken save throws FileReadException naming the file.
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
        // Day index 5 is set before Main loads, and the banner shows "DAY6", counting days from
        // one.
        PlayerModel.instance.SetDay(5);
        Runtime.DoLoadScene("Main");
        var banner = Object.FindObjectOfType<CheckPointUI>();   // the scene's banner
        var label = banner.upperMover.GetComponentInChildren<UnityEngine.UI.Text>();
        BeginDay();
        Runtime.RunSeconds(1f);
        Assert.Equal("DAY6", label.text);
        Assert.True(banner.gameObject.activeSelf);

        var creature = CreatureManager.instance.GetCreatureList().First();
        creature.Escape();
        Runtime.RunSeconds(0.5f);
        creature.Suppressed();
        // The escape leaves exactly one history entry for this creature, marked as suppressed once
        // Suppressed has run.
        var escape = GlobalHistory.instance.GetHistory().Single(h => h.GetCreature() == creature);
        Assert.True(escape.isSuppressed);
    }
}
