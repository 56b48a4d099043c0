/*
 * Seeds Unity's Random, starts a day by its zero-based number through DayNumberTest's StartDay,
 * shortens OrdealManager's timers, and then reads either the manager's ordeal creature list or the
 * "[Ordeal] ... started" lines in Debug.History. The random event test opens its dawn slot with
 * energy, and the rabbit test sends a squad from the HUD against an escaped creature.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>Ordeals, random events, rabbit team.</summary>
public class OrdealTests : DayNumberTest
{
    /// <summary>The levels (the ends of their names) of the ordeals that start on that day, every ordeal's time set to one second.</summary>
    static string[] LevelsThatCome(int day)
    {
        // Seed 3 makes each level draw the same ordeal on every run.
        Random.InitState(3);
        StartDay(day);
        var ordeals = OrdealManager.instance;
        // Dawn, noon, dusk and midnight are all set to one second, so every level due that day
        // starts within the one-second run.
        ordeals.timer.dawnTime = ordeals.timer.noonTime = ordeals.timer.duskTime = 1;
        ordeals.midnightTime = 1f;
        // Only lines logged after this count are read.
        int from = Debug.History.Count;
        Runtime.RunSeconds(1f);
        // A line such as "[Ordeal] ordeal_noon started" yields the text after its last underscore,
        // "noon started", and then "noon" once " started" is removed.
        return Debug.History.Skip(from).Where(l => l.StartsWith("[Ordeal] ") && l.EndsWith(" started"))
            .Select(l => l.Substring(l.LastIndexOf('_') + 1).Replace(" started", "")).ToArray();
    }

    [Fact]
    public void OrdealComesAtItsTimeAndEndsWhenItsCreaturesAreSuppressed()
    {
        Random.InitState(3);
        StartDay(1);
        var ordeals = OrdealManager.instance;
        ordeals.timer.dawnTime = 1;                                 // a second from the day's start
        // 0.8 seconds is short of the one-second dawn; 0.3 more passes it at 1.1.
        Runtime.RunSeconds(0.8f);
        Assert.Empty(ordeals.GetOrdealCreatureList());
        Runtime.RunSeconds(0.3f);
        var creatures = ordeals.GetOrdealCreatureList();
        Assert.NotEmpty(creatures);
        var dawn = creatures[0].OrdealBase;
        Assert.Equal(OrdealLevel.DAWN, dawn.level);
        Assert.True(dawn.IsStarted);
        Assert.All(creatures, c => Assert.Same(dawn, c.OrdealBase));

        foreach (var creature in creatures) creature.Suppressed();
        // One frame after the suppressions lets the ordeal see its creatures gone and end.
        Runtime.Frame();
        Assert.True(dawn.IsEnded);
        Assert.Empty(ordeals.GetOrdealCreatureList());
    }

    [Fact]
    public void TheDawnMachineAndTheAgentsThatTheSuppressionWindowSendsHurtEachOther()
    {
        Random.InitState(3);                                        // the second day's dawn: the machines
        StartDay(1);
        OrdealManager.instance.timer.dawnTime = 1;
        Player.Program.Command("seconds 1.5");
        var machine = OrdealManager.instance.GetOrdealCreatureList()[0];
        Assert.IsType<MachineDawnOrdeal>(machine.OrdealBase);
        var agents = AgentManager.instance.GetAgentList();
        Player.Program.Command("click Creature Ordeal_MachineDawn_name");
        // Suppress slots are numbered from 1, one per agent, so every agent is sent.
        for (int i = 1; i <= agents.Count; i++) Player.Program.Command("click SuppressSlotPrefab(Clone)#" + i);
        Player.Program.Command("seconds 20");
        // An upper bound of maxHp minus one means at least one point of damage.
        Assert.InRange(machine.hp, 0f, machine.maxHp - 1f);                   // the agents' strikes
        Assert.Contains(agents, a => a.IsDead() || a.hp < a.maxHp);          // and its own
    }

    [Fact]
    public void TheOuterGodsMidnightShowsItsNameInTheSuppressionWindow()
    {
        Random.InitState(3);                                        // the twenty-first day's midnight: the outer god
        // Day number 20 is the twenty-first day, as days count from zero.
        StartDay(20);
        OrdealManager.instance.midnightTime = 1f;
        Player.Program.Command("seconds 1.5");
        Player.Program.Command("click Creature Ordeal_OutterGodMidnight_name");
        Assert.Equal("Outer God of Midnight", Object.FindObjectOfType<CommandWindow.CommandWindow>().SuppressRegion.CodeNo.text);
    }

    [Fact]
    public void EachLevelOfOrdealComesFromItsFirstDay()
    {
        // Each pair is a day number and how many levels start on it: (5, 2) expects dawn and noon,
        // (0, 0) none.
        foreach (var (day, levels) in new[] { (0, 0), (4, 1), (5, 2), (19, 3), (20, 4) })
            Assert.Equal(new[] { "dawn", "noon", "dusk", "midnight" }.Take(levels), LevelsThatCome(day));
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
        // Checked every second with certain success, the event waits only on its slot opening.
        events.randomEventTime[(int)RandomEventRank.DAWN].condition = new RandomEventManager.RandomEventTime.CommonCondition { ProbCheckFreq = 1f, Prob = 1f };
        Runtime.RunSeconds(1.5f);
        Assert.False(dawn.script.IsEnabled);   // the energy has not opened the dawn slot yet
        EnergyModel.instance.AddEnergy(1000f);
        Runtime.RunSeconds(1.5f);
        Assert.True(dawn.script.IsEnabled);
    }

    [Fact]
    public void RabbitSquadSentFromTheHudFightsTheEscapedCreatureAndLeaves()
    {
        NewGame(3, 100018);   // Butterfly, in Malkut
        Player.Program.Command("scene Main");
        Player.Program.Command("seconds 0.5");
        BeginDay();
        var window = Rabbit.RabbitProtocolWindow.Window;
        RabbitUnit[] Views() => Object.FindObjectOfType<RabbitLayer>().GetComponentsInChildren<RabbitUnit>(true);
        Player.Program.Command("click RabbitButton");
        Player.Program.Command("click Slot0");
        // Malkut's open level is below the squad's, so the slot click selects nothing.
        Assert.False(window.slots[0].selectedObject.activeSelf);   // below the squad's level
        SefiraManager.instance.GetSefira(SefiraEnum.MALKUT).openLevel = Rabbit.RabbitProtocolWindow.squadOpenLevel;
        var creature = CreatureManager.instance.GetCreatureList()[0];
        creature.Escape();
        // Open, choose and confirm send the squad; the window is then opened and the slot clicked
        // again to see it refuse a second squad.
        foreach (var line in new[] { "click RabbitButton", "click Slot0", "click RabbitConfirmButton", "click RabbitButton", "click Slot0" })
            Player.Program.Command(line);
        Assert.True(RabbitManager.instance.ExistsSquad(SefiraEnum.MALKUT));
        Assert.False(window.slots[0].selectedObject.activeSelf);   // one squad a department
        // Views are counted with inactive ones included.
        Assert.Equal(8, Views().Length);
        Player.Program.Command("seconds 40");
        Assert.False(creature.IsEscaped());   // the squad brought it down
        Player.Program.Command("seconds 10");
        Assert.False(RabbitManager.instance.ExistsSquad(SefiraEnum.MALKUT));
        Assert.Empty(Views());   // and left
    }
}
