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
    public void TastyBugsShotByClicksEndTheirEvent()
    {
        Random.InitState(5);
        StartDay(25);
        var events = RandomEventManager.instance;
        var e = (BugsForFoodEvent)events.randomEventTime[(int)RandomEventRank.DAWN].script;   // the dawn's one event
        Assert.True(events.EnableRandomEvent(e));
        Command("seconds 4");
        Assert.True(e.IsEnabled);   // the bugs live until they are shot
        for (int i = 0; i < 300 && e.IsEnabled; i++) Command("click TastyBug");
        Assert.False(e.IsEnabled);
        Command("seconds 2");
        Assert.Contains(Debug.History, l => l.EndsWith("plays Bug_End"));   // its end banner shows
    }

    /// <summary>A save of day 20 with Yesod opened and the three birds in their rooms; the day begun.</summary>
    static System.Collections.Generic.List<CreatureModel> BirdsOfDayTwenty()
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
        return birds;
    }

    [Fact]
    public void BossBirdEventRunsFromTheBirdsEscapeToTheGreatBirdsFall()
    {
        var birds = BirdsOfDayTwenty();
        foreach (var bird in birds) bird.script.Escape();
        Command("seconds 1");
        var gate = EventCreatures().Single();
        Assert.Equal(1000350, gate.metadataId);
        var boss = ((LongBird)birds.Single(b => b.script is LongBird).script).Boss;
        for (int i = 0; i < 120 && !boss.model.IsEscapedOnlyEscape(); i++) Command("seconds 1");   // the gate calls the three in
        var eggs = EventCreatures().Where(c => c.script is BossEggBase).ToList();
        Assert.Equal(new long[] { 1000351, 1000352, 1000353 }, eggs.Select(c => c.metadataId).OrderBy(x => x));
        Assert.True(boss.model.IsEscapedOnlyEscape());
        var agent = AgentManager.instance.GetAgentList()[0];
        foreach (var egg in eggs) egg.TakeDamage(agent, new DamageInfo(RwbpType.R, egg.maxHp, egg.maxHp));   // broken by a worker's hits
        Command("seconds 1");
        Assert.Empty(EventCreatures());
        Assert.Null(SpecialEventManager.instance.GetStartedEvent(EventBase.EventType.BOSS_BIRD));
    }

    [Fact]
    public void EscapedBirdsViewsTurnMadWhenStruckAndCastOnANearWorker()
    {
        var birds = BirdsOfDayTwenty();
        foreach (var bird in birds.Where(b => !(b.script is BigBird))) bird.script.Escape();   // two birds out: no gate yet
        Command("seconds 1");
        var agent = AgentManager.instance.GetAgentList()[0];
        var small = birds.Single(b => b.script is SmallBird);
        small.TakeDamage(agent, new DamageInfo(RwbpType.R, 1, 1));     // struck by a worker, the small bird turns mad
        Assert.True(((SmallBirdAnim)small.Unit.animTarget).angryEffect1.activeSelf);
        var longBird = birds.Single(b => b.script is LongBird);
        agent.GetMovableNode().SetCurrentNode(longBird.GetCurrentNode());  // a worker comes by the long bird
        var phases = new System.Collections.Generic.List<LongBird.BirdPhase>();
        for (int i = 0; i < 16; i++) { Command("seconds 0.5"); phases.Add(((LongBird)longBird.script).phase); }
        Assert.Contains(LongBird.BirdPhase.CASTING, phases);                   // it casts at the worker by it,
        Assert.NotEqual(LongBird.BirdPhase.CASTING, phases.Last());           // and its clip's end ends the casting
        Assert.DoesNotContain(Debug.History, l => l.Contains("Exception") && l.Contains("Bird"));
    }
}
