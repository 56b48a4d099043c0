/*
 * Starts Main-scene days with chosen creatures loaded the way a saved game holds them, then drives
 * each day through the test runtime to check that creature scripts, their children, tool kits and
 * special works run. StartDayWith is the shared path: it boots when needed, resets the game, feeds
 * CreatureManager.LoadData a creature list and begins the day. Faults picks exception lines from
 * Debug.History after a count taken before the step, and Short condenses each one for assertion
 * messages and test output.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;
using Xunit.Abstractions;

/// <summary>The creature scripts of the data, each in a day of the player's Main scene.</summary>
public class CreatureScriptTests : GameTest
{
    /// <summary>
    /// Receives one line per failing creature in the survey test, so every failure is shown and not
    /// only the assertion message.
    /// </summary>
    readonly ITestOutputHelper output;
    public CreatureScriptTests(ITestOutputHelper output) { this.output = output; }

    /// <summary>The first day with the creature of the data id placed before the scene loads.</summary>
    static CreatureModel StartDayWith(long id, int seed = 3)
    {
        // A fixed seed per call, 3 unless one is given, so each day's random draws repeat.
        UnityEngine.Random.InitState(seed);
        // Boots only when no creature types are loaded or no GlobalGameManager exists, so a run of
        // many days reuses one boot.
        if (CreatureTypeList.instance.GetList().Count == 0 || GlobalGameManager.instance == null) { Runtime.DoLoadScene(Player.Scenes.Boot); Runtime.Frame(); }
        GlobalGameManager.instance.ReleaseGame();   // the game's models outlive a test
        GlobalGameManager.instance.InitStoryMode();
        // As a saved game holds it: the creature in the first room, the day's draw already made.
        CreatureManager.instance.LoadData(new Dictionary<string, object>
        {
            ["lastGeneratedDay"] = 0,
            ["creatures"] = new List<Dictionary<string, object>> { new Dictionary<string, object> { ["metadataId"] = id, ["room"] = CreatureManager.instance.GetFreeRoom(null).GetId() } },
        });
        // Main is loaded after LoadData so the scene is built with the creature already in its
        // room; half a second of play comes before BeginDay.
        Runtime.DoLoadScene("Main");
        Runtime.RunSeconds(0.5f);
        BeginDay();
        return CreatureManager.instance.FindCreature(id);
    }

    /// <summary>
    /// Boots afresh, then takes the first type whose script name ends with the given text; First
    /// throws if no type matches.
    /// </summary>
    static CreatureModel StartDayWith(string script)
    {
        Runtime.DoLoadScene(Player.Scenes.Boot);
        Runtime.Frame();
        return StartDayWith(CreatureTypeList.instance.GetList().First(i => i.script.EndsWith(script)).id);
    }

    /// <summary>
    /// &amp;&amp; binds tighter than ||: a line counts when it starts with Exception:, or when it
    /// starts with Error: and contains Exception anywhere.
    /// </summary>
    static List<string> Faults(int from) =>
        Debug.History.Skip(from).Where(l => l.StartsWith("Exception: ") || l.StartsWith("Error: ") && l.Contains("Exception")).ToList();

    static string Short(string fault)
    {
        var lines = fault.Split('\n');
        // Keeps the first line without its Exception: System. prefix, then the second word of each
        // of the next two trimmed lines, joined by <; for next lines reading at A.B () and at C.D
        // () the tail is A.B < C.D. A line of one word gives null, which Join writes as empty.
        return lines[0].Replace("Exception: System.", "") + " " + string.Join(" < ", lines.Skip(1).Take(2).Select(l => l.Trim().Split(' ').Skip(1).FirstOrDefault()));
    }

    [Fact]
    public void EveryCreatureScriptOfTheDataIsSetUpInADay()
    {
        Runtime.DoLoadScene(Player.Scenes.Boot);
        Runtime.Frame();
        // A comma-separated list of script names in CREATURE_ONLY narrows the survey to those
        // scripts; when it is unset, every type with an id under 1000000 is run.
        var only = Environment.GetEnvironmentVariable("CREATURE_ONLY");
        var failed = new List<string>();
        foreach (var info in CreatureTypeList.instance.GetList().Where(i => i.id < 1000000 && (only == null || only.Split(',').Contains(i.script))).ToList())
        {
            int from = Debug.History.Count;
            var creature = StartDayWith(info.id);
            Runtime.RunFrames(30);
            // deployed needs at least one agent and every agent assigned to a department; viewed
            // needs the creature's Unit to exist.
            bool deployed = AgentManager.instance.GetAgentList().Any() && AgentManager.instance.GetAgentList().All(a => a.GetCurrentSefira() != null);
            bool viewed = creature.Unit != null;
            UnityEngine.Object.DestroyImmediate(GameManager.currentGameManager.gameObject);   // the day is released
            // Loading Empty between creatures clears the Main scene before the next StartDayWith.
            Runtime.DoLoadScene("Empty");
            var faults = Faults(from);
            // The failure line names the script, adds (no agents) when deployment failed and keeps
            // up to two condensed faults; a missing Unit on its own gives a line with no fault
            // text.
            if (faults.Count > 0 || !deployed || !viewed)
                failed.Add(info.script + (deployed ? "" : " (no agents)") + ": " + string.Join(" | ", faults.Take(2).Select(Short)));
        }
        // All failures are written to the test output, then one assertion reports their count and
        // list.
        foreach (var f in failed) output.WriteLine(f);
        Assert.True(failed.Count == 0, failed.Count + " failed:\n" + string.Join("\n", failed));
    }

    [Fact]
    public void CounterDroppedToZeroLetsTheCreatureOut()
    {
        var creature = StartDayWith("Porccu");
        Runtime.RunSeconds(0.5f);
        Assert.IsType<Porccu>(creature.script);
        while (creature.qliphothCounter > 0) creature.SubQliphothCounter();
        Runtime.RunSeconds(1f);
        Assert.True(creature.IsEscaped() || creature.state == CreatureState.ESCAPE);
    }

    [Fact]
    public void MakerPutsItsChildOfTheChildDataOnTheMap()
    {
        var creature = StartDayWith("QueenBee");
        Runtime.RunSeconds(0.5f);
        var agent = AgentManager.instance.GetAgentList()[0];
        // The child is made with the first agent; after five frames its script, metadata script,
        // animation and escape are checked.
        var child = creature.script.MakeChildCreature(agent);
        Runtime.RunFrames(5);
        Assert.IsType<QueenBeeWorker>(child.script);
        Assert.Equal("QueenBeeWorker", child.metaInfo.script);
        Assert.IsType<QueenBeeWorkerAnim>(child.Unit.animTarget);
        Assert.True(child.IsEscaped());
    }

    [Fact]
    public void ThreeBirdsLooseOpenTheGateOfTheBirdEvent()
    {
        Runtime.DoLoadScene(Player.Scenes.Boot);
        Runtime.Frame();
        GlobalGameManager.instance.ReleaseGame();
        GlobalGameManager.instance.InitStoryMode();
        PlayerModel.instance.SetDay(20);                    // the bird event's first day
        // Ids are found by exact script name and matched to rooms by position: LongBird to the
        // first room, SmallBird to the second and BigBird to the third.
        var birds = new[] { "LongBird", "SmallBird", "BigBird" }.Select(s => CreatureTypeList.instance.GetList().First(i => i.script == s).id).ToArray();
        var rooms = new[] { "Malkut-isolate-1-0", "Malkut-isolate-2-0", "Yesod-isolate-1-0" };
        CreatureManager.instance.LoadData(new Dictionary<string, object>
        {
            ["lastGeneratedDay"] = 0,
            ["creatures"] = birds.Select((id, i) => new Dictionary<string, object> { ["metadataId"] = id, ["room"] = rooms[i] }).ToList(),
        });
        Runtime.DoLoadScene("Main");
        Runtime.RunSeconds(0.5f);
        BeginDay();
        int from = Debug.History.Count;
        // All three counters drop to zero together; within a second exactly one event creature
        // must exist, and its faults window must be empty.
        foreach (var id in birds) CreatureManager.instance.FindCreature(id).SetQliphothCounter(0);
        Runtime.RunSeconds(1f);
        var gate = EventCreatures().Single();
        Assert.Equal(1000350, gate.metadataId);
        Assert.IsType<BossGateWay>(gate.script);
        Assert.IsType<BossGateWayAnim>(gate.Unit.animTarget);
        Assert.Empty(Faults(from));
    }

    /// <summary>Makers and the children they make: by their child data, or by a script and prefab of their own.</summary>
    [Theory]
    [InlineData("Censored", "", ""), InlineData("QueenBee", "", ""), InlineData("LittleWitch", "", ""), InlineData("YoungPrince", "", "")]
    [InlineData("Piano", "", ""), InlineData("PinkCorps", "", ""), InlineData("BlackSwan", "", "")]
    [InlineData("SlimeGirl", SlimeGirl.ChildInfo.LOVER_SCRIPT, SlimeGirl.ChildInfo.LOVER_PREFAB), InlineData("SlimeGirl", SlimeGirl.ChildInfo.PAWN_SCRIPT, SlimeGirl.ChildInfo.PAWN_PREFAB)]
    [InlineData("Yggdrasil", "Yggdrasil_Sapling", "")]
    public void EveryChildCreatureIsSetUpBesideItsMaker(string maker, string script, string prefab)
    {
        var creature = StartDayWith(maker);
        Runtime.RunFrames(30);
        int from = Debug.History.Count;
        // An empty script uses the maker's parameterless AddChildCreatureModel, so the expected
        // type is the maker's childTypeInfo.script; otherwise the given script and prefab are
        // passed and that script is expected. The child is then put on the first agent's node so
        // it appears beside the agents.
        var child = creature.GetChildCreatureModel(script == "" ? creature.AddChildCreatureModel() : creature.AddChildCreatureModel(script, prefab));
        child.GetMovableNode().Assign(AgentManager.instance.GetAgentList()[0].GetMovableNode());
        Runtime.RunFrames(30);
        Assert.Empty(Faults(from).Select(Short));
        Assert.Equal(script == "" ? creature.metaInfo.childTypeInfo.script : script, child.script.GetType().FullName);
        Assert.NotNull(child.Unit.animTarget);
    }

    [Fact]
    public void AgentTakesUpAToolFromItsRoomAndWearsIt()
    {
        var tool = StartDayWith("DesireHeart");
        Runtime.RunSeconds(0.5f);
        // The tool must be an EQUIP kit, and clicking its room must open the KitCreature command
        // window before a slot click sends an agent.
        Assert.Equal(CreatureKitType.EQUIP, tool.metaInfo.creatureKitType);
        Player.Program.Command("click IsolateRoom Desire Heart");
        Assert.Equal(CommandType.KitCreature, CommandWindow.CommandWindow.CurrentWindow.CurrentWindowType);
        int from = Debug.History.Count;
        Player.Program.Command("click ManagementSlotPrefab(Clone)");
        Runtime.RunSeconds(20f);
        Assert.Empty(Faults(from).Select(Short));
        Assert.NotNull(tool.kitEquipOwner);
        Assert.Same(tool, tool.kitEquipOwner.Equipment.kitCreature);
        Assert.True(tool.kitEquipOwner.HasUnitBuf(UnitBufType.DESIRE_HEART));   // its kit's buf, while worn
        Player.Program.Command("click IsolateRoom Desire Heart");                // the time it is worn, in its window
        Assert.NotEqual("0:00", CommandWindow.CommandWindow.CurrentWindow.KitRegion.UseCountText.text);
    }

    [Fact]
    public void TheWearersSlotGivesAWornToolBackToItsRoom()
    {
        var tool = StartDayWith("Yang");
        Runtime.RunSeconds(0.5f);
        Player.Program.Command("click IsolateRoom Yang");
        Player.Program.Command("click ManagementSlotPrefab(Clone)");
        Runtime.RunSeconds(15f);
        var wearer = tool.kitEquipOwner;
        Assert.NotNull(wearer);
        Player.Program.Command("click IsolateRoom Yang");
        // The slot suffix is one-based among the active ManagementSlotPrefab clones in AllObjects
        // order: a wearer's slot found at index 2 is clicked as #3.
        Player.Program.Command("click ManagementSlotPrefab(Clone)#" + (Runtime.AllObjects().Where(o => o.name == "ManagementSlotPrefab(Clone)" && o.activeInHierarchy)
            .ToList().FindIndex(o => o.GetComponent<CommandWindow.AgentSlot>().CurrentAgent == wearer) + 1));
        Runtime.RunSeconds(15f);

        // Fifteen seconds after that click, the tool must be off the wearer, its buf gone and the
        // wearer idle.
        Assert.Null(wearer.Equipment.kitCreature);
        Assert.Null(tool.kitEquipOwner);                        // free to be taken up again
        Assert.False(wearer.HasUnitBuf(UnitBufType.YANG));
        Assert.Equal(AgentAIState.IDLE, wearer.GetState());
    }

    [Fact]
    public void SpecialWorkOfferedInPlaceOfAWorkPlaysForEveryAgent()
    {
        var piano = StartDayWith("Piano");
        Runtime.RunSeconds(0.5f);
        Player.Program.Command("click IsolateRoom " + piano.metaInfo.name);
        // The second work button's label must read Improvisation, the special work offered in that
        // place.
        Assert.Equal("Improvisation", CommandWindow.CommandWindow.CurrentWindow.WorkButton[1].transform.Find("WorkName").GetComponent<UnityEngine.UI.Text>().text);
        Player.Program.Command("click WorkButton1");
        Player.Program.Command("click ManagementSlotPrefab(Clone)");
        // Waits up to 60 × 20 = 1200 frames for the piano's work to begin, then every agent must
        // carry its buf.
        for (int i = 0; i < 60 * 20 && piano.currentSkill == null; i++) Runtime.Frame();
        Assert.All(AgentManager.instance.GetAgentList(), a => Assert.True(a.HasUnitBuf(UnitBufType.PIANO_BUF)));   // its buf, while it plays
    }

    [Fact]
    public void EscapedCreatureAttacksTheAgentsItMeets()
    {
        var creature = StartDayWith("Cosmos");
        Runtime.RunSeconds(0.5f);
        var agents = AgentManager.instance.GetAgentList().ToList();
        // Every agent is sent to the creature's entry node so the escape meets them; after 20
        // seconds at least one agent must have lost hp.
        foreach (var a in agents) a.MoveToNode(creature.GetEntryNode());
        int from = Debug.History.Count;
        creature.SetQliphothCounter(0);
        Runtime.RunSeconds(20f);
        Assert.True(creature.IsEscaped());
        Assert.Contains(agents, a => a.hp < a.maxHp);
        Assert.Empty(Faults(from).Select(Short));
    }

    [Fact]
    public void TimedLampsLightOneByOneUntilTheTrainLeaves()
    {
        StartDayWith("HellTrain");
        int from = Debug.History.Count;
        Runtime.RunSeconds(152f);   // a lamp each 30 s; the train when all four are lit
        Assert.Contains(Debug.History.Skip(from), l => l.Contains("Train_Start"));
        Assert.Empty(Faults(from).Select(Short));
    }

    [Fact]
    public void LightsHammersRoomRefusesItsWorksWhileLockedAndOpensOnceTheAlertRises()
    {
        StartDayWith(100036);
        Player.Program.Command("click IsolateRoom Lights Hammer");
        // While the room is locked its first work button is hidden; after the score and half a
        // second, clicking it must open a window with management slots.
        Assert.False(CommandWindow.CommandWindow.CurrentWindow.WorkButton[0].gameObject.activeInHierarchy);
        PlayerModel.emergencyController.AddScore(60f);   // the second alert level (50) unlocks it
        Player.Program.Command("seconds 0.5");
        Player.Program.Command("click IsolateRoom Lights Hammer");
        Player.Program.Command("click WorkButton0");
        Assert.NotEmpty(CommandWindow.CommandWindow.CurrentWindow.SlotParent.GetComponentsInChildren<CommandWindow.ManagementSlot>());
    }
}
