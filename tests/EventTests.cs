using System.Linq;
using UnityEngine;
using Xunit;
using static Player.Program;

/// <summary>J24 random events, J25 the boss-bird event.</summary>
public class EventTests : GameTest, System.IDisposable
{
    void System.IDisposable.Dispose()
    {
        PlayerModel.instance.SetDay(0);
        RandomEventManager.instance.UpdateDay();
        Dispose();
    }

    static void StartDay(int day)
    {
        Runtime.DoLoadScene(Player.Scenes.Boot);
        GlobalGameManager.instance.ReleaseGame();
        PlayerModel.instance.SetDay(day);
        Command("scene Main");
        Command("seconds 0.5");
        BeginDay();
    }

    [Fact]
    public void EveryRandomEventOfTheListBuilds()
    {
        Random.InitState(5);
        StartDay(25);
        var events = RandomEventManager.instance;
        foreach (var info in events.GetAllEventInfo())
        {
            RandomEventBase e = events.randomEventTime.Select(t => t.script).FirstOrDefault(s => s != null && s.metaInfo == info);
            long inst = 0;
            Assert.True(e != null || events.GenerateRandomEvent(info.id, ref e, ref inst), info.script);
            Assert.Equal(info.script, e.GetType().Name);
        }
    }

    [Fact]
    public void FallingLegsStampForTheirTimeThenTheEventEnds()
    {
        Random.InitState(5);
        StartDay(25);
        var events = RandomEventManager.instance;
        RandomEventBase e = null; long inst = 0;
        Assert.True(events.GenerateRandomEvent(4, ref e, ref inst));
        Assert.True(events.EnableRandomEvent(e));
        Command("seconds 100");
        Assert.True(e.IsEnabled);
        Command("seconds 30");
        Assert.False(e.IsEnabled);
        Assert.Contains("Ready for disable", Debug.History);
    }
}
