/*
 * Drives a one-day game through player commands (scene loads, clicks, simulated seconds) and
 * checks how MissionManager counts, clears and hands out department missions, and how a boss
 * mission starts a core suppression. Each test begins with NewGame, plays a day in Main, then
 * turns to the StoryV2 leader list through Leaders. A cleared mission is closed and the next one
 * started only from that list, while a mission's counter moves during a day in Main, so the tests
 * keep that order.
 */
using System.Linq;
using UnityEngine;
using Xunit;
using static Player.Program;

/// <summary>Missions, core suppressions started by their boss mission.</summary>
public class MissionTests : GameTest
{
    /// <summary>
    /// The two-argument call resolves to the inherited overload, so this parameterless one does not
    /// call itself.
    /// </summary>
    static void NewGame()
    {
        NewGame(1, 100001);                                 // the Humming Lamp, in Malkut
    }

    /// <summary>
    /// Each pass opens the lamp's room, takes the first work button and the management slot, then
    /// waits 40 seconds for the work to finish; zero times does nothing.
    /// </summary>
    static void Work(int times)
    {
        for (int i = 0; i < times; i++)
        {
            Command("click IsolateRoom Humming Lamp");
            Command("click WorkButton0");
            Command("click ManagementSlotPrefab(Clone)");
            Command("seconds 40");
        }
    }

    /// <summary>
    /// After the leader button opens the list, each row name is clicked in the order given, so
    /// passing the same name twice clicks twice.
    /// </summary>
    static void Leaders(params string[] rows)
    {
        Command("seconds 3");
        Command("scene StoryV2");
        Command("seconds 1");
        Command("click SefiraButton");
        foreach (var row in rows) Command("click " + row);
    }

    [Fact]
    public void MissionStartsIsCountedClearedAndTheNextIsStartedFromTheLeaderList()
    {
        NewGame();
        Command("scene Main");
        Command("seconds 1");
        BeginDay();
        var missions = MissionManager.instance;
        var first = missions.GetCurrentSefiraMission(SefiraEnum.MALKUT);
        Assert.Equal(1, first.metaInfo.id);                 // clear a day
        Assert.False(first.isCleared);
        EnergyModel.instance.AddEnergy(StageTypeInfo.instnace.GetEnergyNeed(0));   // the day's quota
        Command("seconds 0.1");
        Object.FindObjectOfType<GameSceneController>().OnClickNextDay();   // its button is the day's part
        // Ending the day with the quota met counts the mission's first condition once and clears
        // it.
        Assert.Equal(1, first.conditions[0].current);
        Assert.True(first.isCleared);

        // The leader list: the first click closes the cleared mission, the second starts the next.
        Leaders("infoItemPrefab(Clone)");
        Assert.Null(missions.GetCurrentSefiraMission(SefiraEnum.MALKUT));
        Assert.Equal(1, missions.GetClearedOrClosedMissionNum(SefiraEnum.MALKUT));
        Assert.Equal(2, SefiraCharacterManager.instance.GetSefiraCharacter(SefiraEnum.MALKUT).level);
        Command("click infoItemPrefab(Clone)");
        Assert.Equal(2, missions.GetCurrentSefiraMission(SefiraEnum.MALKUT).metaInfo.id);
        Assert.Equal("Mission2: 'Hard Work' ", Object.FindObjectsOfType<StorySefiraInfoItemUI>().Single(r => r.name.Contains("Clone")).missionText.text);

        // The next day counts its works for it.
        Command("scene Main");
        Command("seconds 1");
        BeginDay();
        Work(1);
        // Mission 2 counts works, so one Malkut work moves its first condition to 1.
        Assert.Equal(1, missions.GetCurrentSefiraMission(SefiraEnum.MALKUT).conditions[0].current);
    }

    [Fact]
    public void BossMissionStartsItsSuppressionWithTheDayAndItsClearFinishesIt()
    {
        NewGame();
        var missions = MissionManager.instance;
        var finished = new System.Collections.Generic.Dictionary<int, bool> { { 1, true }, { 2, true } };
        // Saved data with missions 1 and 2 finished, plus area level 2, makes the leader list
        // offer Malkut's boss mission.
        missions.LoadData(new System.Collections.Generic.Dictionary<string, object> { { "finished", finished } });
        PlayerModel.instance.SetAreaLevel(SefiraEnum.MALKUT, 2);
        Leaders("infoItemPrefab(Clone)");
        Assert.True(missions.ExistsBossMission(SefiraEnum.MALKUT));
        Assert.False(SefiraBossManager.Instance.IsAnyBossSessionActivated());

        Command("scene Main");
        Command("seconds 1");
        BeginDay();
        Assert.True(SefiraBossManager.Instance.CheckBossActivation(SefiraEnum.MALKUT));
        var overload = CreatureOverloadManager.instance;
        // A frame after each gauge step lets the overload manager react; the loop stops once level
        // 6 is reached, by which point the mission is cleared.
        while (overload.GetQliphothOverloadLevel() < 6) { overload.AddOverloadGague(); Command("frames 1"); }
        Assert.True(missions.GetCurrentSefiraMission(SefiraEnum.MALKUT).isCleared);
        // Cleared in the day but not yet finished: only the leader list after the day marks the
        // boss mission finished.
        Assert.False(missions.ExistsFinishedBossMission(SefiraEnum.MALKUT));

        Object.FindObjectOfType<GameSceneController>().OnClickNextDay();
        Leaders("infoItemPrefab(Clone)");
        Assert.True(missions.ExistsFinishedBossMission(SefiraEnum.MALKUT));
        Assert.Equal(1, missions.GetClearedOrClosedBossMissionNum());
    }

    [Fact]
    public void SecondDepartmentsFirstMissionStartsWithTheDayAndCountsOnlyItsOwnWorks()
    {
        NewGame();
        PlayerModel.instance.SetAreaLevel(SefiraEnum.YESOD, 1);   // Yesod opened, its leader with it
        Command("scene Main");
        Command("seconds 1");
        BeginDay();
        var yesod = MissionManager.instance.GetCurrentSefiraMission(SefiraEnum.YESOD);
        // Yesod's first mission, id 11, starts with the day once the department is open.
        Assert.Equal(11, yesod.metaInfo.id);
        Work(1);                                            // a work in Malkut
        // The work was in Malkut, so Yesod's counter stays at 0 though energy was made.
        Assert.Equal(0, yesod.conditions[0].current);
        Assert.True(EnergyModel.instance.GetEnergy() > 0);
    }
}
