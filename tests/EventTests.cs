using System.Linq;
using UnityEngine;
using Xunit;
using static Player.Program;

/// <summary>Random events, the boss-bird event.</summary>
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

    static void Play(params string[] lines)
    {
        foreach (var line in lines) Command(line);
    }

    /// <summary>
    /// The README's new game (--seed 1), its save moved as tests/SaveAt.csx moves it (the day, the departments opened at
    /// level 1, the LOB and the day's creatures, id and room), the boot scene loaded again.
    /// </summary>
    static void SavedGame(int day, int money, string[] open, params (long id, string room)[] creatures)
    {
        Random.InitState(1);
        Runtime.DoLoadScene(Player.Scenes.Boot);
        Play("seconds 40", "click NewGameButton", "seconds 3", "click dialogueUI", "seconds 3", "click dialogueUI", "seconds 2", "click Option1", "seconds 4",
            "click dialogueUI", "seconds 2", "click ExpandPanel_MALKUT", "seconds 1", "click ConfirmButton", "seconds 8");
        var file = Application.persistentDataPath + "/saveData.dat";
        var save = SaveUtil.ReadSerializableFile(file);
        var player = (System.Collections.Generic.Dictionary<string, object>)save["player"];
        player["day"] = day;
        foreach (var sefira in open) ((System.Collections.Generic.Dictionary<string, int>)player["openedAreas"])[sefira] = 1;
        ((System.Collections.Generic.Dictionary<string, object>)save["money"])["money"] = money;
        ((System.Collections.Generic.Dictionary<string, object>)save["creatures"])["creatures"] =
            creatures.Select(c => new System.Collections.Generic.Dictionary<string, object> { ["metadataId"] = c.id, ["room"] = c.room }).ToList();
        SaveUtil.WriteSerializableFile(file, save);
        GlobalGameManager.instance.ReleaseGame();
        Runtime.DoLoadScene(Player.Scenes.Boot);
    }

    /// <summary>
    /// The README's bird recipe from the player's lines: a save of day 20 (Malkut and Yesod opened, the three birds in
    /// their rooms, 200 LOB) continued from the title, seed 1; ten agents hired with fortitude and prudence 5 and
    /// deployed; four rounds of the works each bird likes least bring the three out, the gate and the great bird;
    /// the agents sent at the eggs break them and the great bird falls.
    /// </summary>
    [Fact]
    public void BirdsLetOutByTheirWorksBringTheGreatBirdWhichFallsWhenItsEggsAreBroken()
    {
        SavedGame(20, 200, new[] { "MALKUT", "YESOD" }, (100038, "Malkut-isolate-1-0"), (100072, "Malkut-isolate-2-0"), (100012, "Yesod-isolate-1-0"));
        int from = Debug.History.Count;
        Play("seed 1", "seconds 40", "click ContinueButton", "seconds 5");
        for (int i = 0; i < 10; i++)
            Play("click HireButton", "click RPlus", "click RPlus", "click RPlus", "click RPlus", "click WPlus", "click WPlus", "click WPlus", "click WPlus", "click HireConfirmButton");
        foreach (var sefira in new[] { "MALKUT", "MALKUT", "MALKUT", "MALKUT", "MALKUT", "YESOD", "YESOD", "YESOD", "YESOD", "YESOD" })
            Play("drag DeployAgentSlot(Clone)#6 -> SefiraPanel_" + sefira);
        Play("click StartButton", "seconds 1");
        var agents = new[] { (1, 2, 1), (3, 4, 2), (5, 1, 3), (2, 3, 4), (4, 5, 5), (1, 2, 1) };   // each round's agents for the long, small and big bird
        for (int i = 0; i < agents.Length && EventCreatures().Count < 4; i++)   // till the gate and the eggs; other draws may take more rounds than the README's four
            Play("click IsolateRoom Long Bird", "click WorkButton0", "click ManagementSlotPrefab(Clone)#" + agents[i].Item1, "click IsolateRoom Small Bird", "click WorkButton2",
                "click ManagementSlotPrefab(Clone)#" + agents[i].Item2, "click IsolateRoom Big Bird", "click WorkButton2", "click ManagementSlotPrefab(Clone)#" + agents[i].Item3, "seconds 45");
        Play("show Creature Boss Gate Way", "show Creature Boss Bird");
        Assert.Contains(Debug.History, l => l.StartsWith("[Player] Creature Boss Gate Way at "));
        Assert.Contains("[Player] narrationText: The great bird comes out of the gate.", Debug.History);
        Assert.Equal(new long[] { 1000350, 1000351, 1000352, 1000353 }, EventCreatures().Select(c => c.metadataId).OrderBy(x => x));
        var lines = Debug.History.Skip(from).ToList();   // a work ordered on the bird that is out finds no work to give
        Assert.Contains(lines.Zip(lines.Skip(1), (a, b) => a + " / " + b), p => p == "[Player] click IsolateRoom Long Bird / Warning: [Player] no active object named WorkButton0");
        for (int i = 0; i < 8 && EventCreatures().Count > 0; i++)      // each ten seconds the agents of both departments are sent at the eggs
        {
            Play("click Creature Boss Egg Base Big", "click Sefira0", "click SuppressSlotPrefab(Clone)#1", "click SuppressSlotPrefab(Clone)#2", "click Sefira1", "click SuppressSlotPrefab(Clone)#1", "click SuppressSlotPrefab(Clone)#2",
                "click Creature Boss Egg Base Small", "click Sefira0", "click SuppressSlotPrefab(Clone)#3", "click SuppressSlotPrefab(Clone)#4", "click Sefira1", "click SuppressSlotPrefab(Clone)#3",
                "click Creature Boss Egg Base Long", "click Sefira0", "click SuppressSlotPrefab(Clone)#5", "click Sefira1", "click SuppressSlotPrefab(Clone)#4", "click SuppressSlotPrefab(Clone)#5",
                "seconds 5", "show Creature Boss Bird", "seconds 5", "show Creature Boss Bird");
        }
        Assert.Contains("[Player] narrationText: The great bird falls.", Debug.History);
        Assert.Empty(EventCreatures());                     // the eggs and the gate are gone
        Assert.Null(SpecialEventManager.instance.GetStartedEvent(EventBase.EventType.BOSS_BIRD));
        Assert.DoesNotContain(Debug.History.Skip(from), l => l.StartsWith("Exception") || l.StartsWith("Error"));
    }

    /// <summary>
    /// The big bird let out by bad works (B) on the first day bites the workers it catches, and each bite's end lets it
    /// walk on (to the gate of the birds' event too).
    /// </summary>
    [Fact]
    public void TheBigBirdOutBitesWorkersAndWalksOnAfterEachBite()
    {
        SavedGame(0, 0, new string[0], (100012, "Malkut-isolate-1-0"));
        Play("seed 1", "seconds 40", "click ContinueButton", "seconds 5");
        for (int i = 0; i < 5; i++) Play("drag DeployAgentSlot(Clone) -> SefiraPanel_MALKUT");
        Play("click StartButton", "seconds 1");
        var bird = CreatureManager.instance.GetCreatureList().Single();
        for (int i = 1; i <= 5 && !bird.IsEscaped(); i++) Play("click IsolateRoom Big Bird", "click WorkButton2", "click ManagementSlotPrefab(Clone)#" + i, "seconds 45");
        var anim = (BigBirdAnim)bird.Unit.animTarget;
        int bites = 0;
        for (int i = 0; i < 120 && bites < 2; i++)
        {
            bool biting = anim.IsInDeadScene();
            Play("seconds 0.5");
            if (biting && !anim.IsInDeadScene()) bites++;
        }
        Assert.Equal(2, bites);
    }
}
