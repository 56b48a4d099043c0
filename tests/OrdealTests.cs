using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>J23 ordeals, J24 random events, J25 boss-bird event, J28 rabbit team.</summary>
public class OrdealTests : GameTest, System.IDisposable
{
    /// <summary>The day number outlives the engine's reset: the next test starts from the first day again.</summary>
    void System.IDisposable.Dispose()
    {
        PlayerModel.instance.SetDay(0);
        RandomEventManager.instance.UpdateDay();
        Dispose();
    }

    static void StartDay(int day)
    {
        Runtime.DoLoadScene(Player.Scenes.Boot);
        GlobalGameManager.instance.ReleaseGame();   // a new game: no creature or agent left from another
        PlayerModel.instance.SetDay(day);
        Runtime.DoLoadScene("Main");
        Runtime.RunSeconds(0.5f);
    }

    [Fact]
    public void OrdealComesAtItsTimeAndEndsWhenItsCreaturesAreSuppressed()
    {
        Random.InitState(3);
        StartDay(1);
        var ordeals = OrdealManager.instance;
        var dawn = Assert.Single(ordeals.GetOrdealList());
        Assert.Equal(OrdealLevel.DAWN, dawn.level);
        ordeals.timer.dawnTime = 1;
        Runtime.RunSeconds(0.3f);
        Assert.False(dawn.IsStarted);
        Runtime.RunSeconds(0.5f);
        Assert.True(dawn.IsStarted);
        var creatures = ordeals.GetOrdealCreatureList();
        Assert.NotEmpty(creatures);

        foreach (var creature in creatures) creature.Suppressed();
        Runtime.Frame();
        Assert.True(dawn.IsEnded);
        Assert.Empty(ordeals.GetActivatedOrdeals());
        Assert.Empty(ordeals.GetOrdealCreatureList());
    }

    [Fact]
    public void EachLevelOfOrdealComesFromItsFirstDay()
    {
        foreach (var (day, levels) in new[] { (0, 0), (4, 1), (5, 2), (19, 3), (20, 4) })
        {
            PlayerModel.instance.SetDay(day);
            OrdealManager.instance.OnStageStart();
            Assert.Equal(Enumerable.Range(0, levels).Select(i => (OrdealLevel)i), OrdealManager.instance.GetOrdealList().Select(o => o.level));
        }
        OrdealManager.instance.OnStageEnd();
    }

    [Fact]
    public void RandomEventOfTheDayFiresWhenItsSlotOpensAndItsChanceComes()
    {
        Random.InitState(5);
        StartDay(20);
        var events = RandomEventManager.instance;
        Assert.True(events.IsLoadedInfo);
        var dawn = events.randomEventTime[(int)RandomEventRank.DAWN];
        Assert.NotNull(dawn.script);
        events.randomEventTime[(int)RandomEventRank.DAWN].condition = new RandomEventManager.RandomEventTime.CommonCondition { ProbCheckFreq = 1f, Prob = 1f };
        Runtime.RunSeconds(1.5f);
        Assert.False(dawn.script.IsEnabled);   // the energy has not opened the dawn slot yet
        EnergyModel.instance.AddEnergy(1000f);
        Runtime.RunSeconds(1.5f);
        Assert.True(dawn.script.IsEnabled);
    }

    [Fact]
    public void RandomEventSlotsOpenByDay()
    {
        var events = RandomEventManager.instance;
        bool[] Open() => events.randomEventTime.Select(t => t.enabled).ToArray();
        PlayerModel.instance.SetDay(19);
        events.UpdateDay();
        Assert.Equal(new[] { false, false, false }, Open());
        PlayerModel.instance.SetDay(21);
        events.UpdateDay();
        Assert.Equal(new[] { true, true, false }, Open());
        Assert.Equal(RandomEventRank.NOON, events.TodayMax);
        PlayerModel.instance.SetDay(24);
        events.UpdateDay();
        Assert.Equal(new[] { true, true, true }, Open());
        Assert.Equal(RandomEventRank.MIDNIGHT, events.TodayMax);
        PlayerModel.instance.SetDay(29);
        Assert.Equal(840f, events.GetMidnightTime());
    }

    [Fact]
    public void BossBirdEventStartsFromDayTwenty()
    {
        Assert.Empty(EventGenInfo.GenerateEvents(19));
        StartDay(20);
        var e = Assert.Single(SpecialEventManager.instance.GetEventList());
        Assert.IsType<BossBirdEvent>(e);
        Assert.True(e.isStarted);
        Assert.False(SpecialEventManager.instance.StartEvent(e));   // a started event does not start again
    }

    [Fact]
    public void RabbitSquadIsSentToAPickedDepartmentOnly()
    {
        Random.InitState(9);
        StartDay(0);
        SefiraManager.instance.GetSefira(SefiraEnum.MALKUT).openLevel = Rabbit.RabbitProtocolWindow.squadOpenLevel;
        var window = Rabbit.RabbitProtocolWindow.Window;
        window.OpenWindow();
        Assert.False(window.OnTrySelectArea(SefiraEnum.YESOD, false));  // below the squad's level
        Assert.True(window.OnTrySelectArea(SefiraEnum.MALKUT, false));
        window.OnClickConfirm();
        Assert.True(RabbitManager.instance.ExistsSquad(SefiraEnum.MALKUT));
        Assert.False(RabbitManager.instance.ExistsSquad(SefiraEnum.YESOD));
        Assert.True(RabbitManager.instance.IsAnyRabbitEnabled());
        Assert.NotEmpty(Object.FindObjectOfType<RabbitLayer>().GetComponentsInChildren<RabbitUnit>());
        Assert.False(window.OnTrySelectArea(SefiraEnum.MALKUT, false)); // one squad a department
        RabbitManager.instance.ClearSquad(SefiraEnum.MALKUT);
        Assert.False(RabbitManager.instance.ExistsSquad(SefiraEnum.MALKUT));
    }
}
