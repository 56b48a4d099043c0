using System.Linq;
using UnityEngine;
using Xunit;
using static Player.Program;

/// <summary>J24 random events, J25 the boss-bird event.</summary>
public class EventTests : DayNumberTest
{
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

    [Fact]
    public void BossBirdEventRunsFromTheBirdsEscapeToTheGreatBirdsFall()
    {
        Random.InitState(5);
        Runtime.DoLoadScene(Player.Scenes.Boot);
        GlobalGameManager.instance.ReleaseGame();
        PlayerModel.instance.SetDay(20);
        SefiraCharacterManager.instance.OnOpenSefira(SefiraEnum.YESOD);   // a save of day 20 with Yesod opened
        PlayerModel.instance.SetAreaLevel(SefiraEnum.YESOD, 1);
        var rooms = new[] { "Malkut-isolate-1-0", "Malkut-isolate-2-0", "Yesod-isolate-1-0" };
        var ids = new long[] { 100038, 100072, 100012 };
        CreatureManager.instance.LoadData(new System.Collections.Generic.Dictionary<string, object> { ["lastGeneratedDay"] = 20,
            ["creatures"] = Enumerable.Range(0, 3).Select(i => new System.Collections.Generic.Dictionary<string, object> { ["metadataId"] = ids[i], ["room"] = rooms[i] }).ToList() });
        Command("scene Main");
        Command("seconds 0.5");
        BeginDay();
        var birds = CreatureManager.instance.GetCreatureList().Where(c => c.script is LongBird || c.script is SmallBird || c.script is BigBird).ToList();
        Assert.Equal(3, birds.Count);
        foreach (var bird in birds) bird.script.Escape();
        Command("seconds 1");
        var gate = SpecialEventManager.instance.GetCreatureList().Single();
        Assert.Equal(1000350, gate.metadataId);
        var boss = ((LongBird)birds.Single(b => b.script is LongBird).script).Boss;
        foreach (var bird in birds) boss.OnBirdArrived(bird.script);     // the three enter the gate
        Command("seconds 1");
        var eggs = SpecialEventManager.instance.GetCreatureList().Where(c => c.script is BossEggBase).ToList();
        Assert.Equal(new long[] { 1000351, 1000352, 1000353 }, eggs.Select(c => c.metadataId).OrderBy(x => x));
        Assert.True(boss.model.IsEscapedOnlyEscape());
        foreach (var egg in eggs) egg.Suppressed();
        Command("seconds 1");
        Assert.Empty(SpecialEventManager.instance.GetCreatureList());
        Assert.Null(SpecialEventManager.instance.GetStartedEvent(EventBase.EventType.BOSS_BIRD));
    }
}
