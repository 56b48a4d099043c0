using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>Work and energy, a creature's own script (Porccu), escape and suppression (base script), panic, a controlled worker (RedShoes), officers.</summary>
public class CreatureTests : GameTest
{
    /// <summary>The first day, with the escapable TETH creature run by a real creature script.</summary>
    static CreatureModel StartDayWith(string script)
    {
        Random.InitState(3);
        Runtime.DoLoadScene(Player.Scenes.Boot);
        Runtime.Frame();
        GlobalGameManager.instance.ReleaseGame();   // the game's models outlive a test
        GlobalGameManager.instance.InitStoryMode();
        CreatureTypeList.instance.GetData(100002).script = script;
        PlaceCreatures(100001, 100002);
        Random.InitState(3);   // the day draws the same numbers whatever ran before
        Runtime.DoLoadScene("Main");
        Runtime.RunSeconds(0.5f);
        BeginDay();
        return CreatureManager.instance.FindCreature(100002);
    }

    [Fact]
    public void WorkFromTheCommandWindowGathersEnergyAndTheScriptMovesTheCounter()
    {
        var creature = StartDayWith("Porccu");
        Assert.IsType<Porccu>(creature.script);
        Assert.Equal(2, creature.qliphothCounter);
        foreach (var a in AgentManager.instance.GetAgentList()) a.SetInvincible(true);
        Player.Program.Command("click IsolateRoom Paper Crane");
        Player.Program.Command("click WorkButton0");
        Player.Program.Command("click ManagementSlotPrefab(Clone)");
        var agent = AgentManager.instance.GetAgentList().Single(a => a.currentSkill != null);
        Assert.IsType<ManageCreatureAgentCommand>(agent.GetCurrentCommand());
        var work = agent.currentSkill;
        Runtime.RunSeconds(30f);

        Assert.Null(agent.GetCurrentCommand());
        // One energy a filled box. The creature's bounds (6, 10, 14) make up to 6 boxes a bad
        // feeling, 7 to 10 a normal one, more a good one; Porccu's OnReleaseWork lowers the counter
        // after a bad one and raises it (here already at its most) after a good one.
        int boxes = work.GetSuccessCubeCount();
        Assert.Equal(14, work.workCount);
        Assert.Equal((float)boxes, EnergyModel.instance.GetEnergy());
        Assert.Equal(boxes <= 6 ? CreatureFeelingState.BAD : boxes <= 10 ? CreatureFeelingState.NORM : CreatureFeelingState.GOOD, creature.GetFeelingState());
        Assert.Equal(boxes <= 6 ? 1 : 2, creature.qliphothCounter);
    }

    [Fact]
    public void TheWhiteNightsApostlesRiseWearingTheHairOfTheAgentsTheyWere()
    {
        var creature = StartDayWith("WhiteNightSpace.PlagueDoctor");
        var doctor = Assert.IsType<WhiteNightSpace.PlagueDoctor>(creature.script);
        // The blessed, as the doctor's kisses leave them.
        var blessed = (System.Collections.Generic.List<WhiteNightSpace.ApostleData>)typeof(WhiteNightSpace.PlagueDoctor)
            .GetField("apostles", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(doctor);
        var agents = AgentManager.instance.GetAgentList();
        blessed.AddRange(agents.Select(a => new WhiteNightSpace.ApostleData(a)));
        var data = blessed.ToList();
        int from = Debug.History.Count;
        doctor.OnPlagueDoctorAdventEnd();
        Runtime.RunSeconds(1f);

        Assert.IsType<WhiteNightSpace.DeathAngel>(creature.script);
        Assert.DoesNotContain(Debug.History.Skip(from), l => l.StartsWith("Exception"));
        var apostles = creature.GetAliveChilds();
        Assert.Equal(agents.Count, apostles.Count);
        Assert.All(apostles, c => Assert.Same(((WhiteNightSpace.DeathAngelApostle)c.script).data.hairColor, data[((WhiteNightSpace.DeathAngelApostle)c.script).Index].hairColor));
        Assert.All(apostles, c => Assert.IsAssignableFrom<WhiteNightSpace.DeathAngelApostleAnim>(c.Unit.animTarget));
    }

    [Fact]
    public void EscapedCreatureIsSuppressedByAgentsAndReturnsToItsRoom()
    {
        // Porccu's own script takes the suppressed body over through its animation events, which
        // no animator plays here: the base script's return is tested.
        var creature = StartDayWith("CreatureBase");
        creature.Escape();
        Runtime.RunSeconds(0.5f);
        Assert.True(creature.IsEscaped());
        creature.hp = 15;
        var window = CommandWindow.CommandWindow.CreateWindow(CommandType.Suppress, creature);
        foreach (var agent in AgentManager.instance.GetAgentList()) { agent.SetInvincible(true); window.OnAgentSelected(agent); }
        Assert.IsType<SuppressWorkerCommand>(AgentManager.instance.GetAgentList()[0].GetCurrentCommand());
        Runtime.RunSeconds(20f);
        Assert.False(creature.IsEscaped());
        Assert.Equal("Malkut-isolate-2-0", creature.GetMovableNode().GetCurrentNode()?.GetId());
    }

    [Fact]
    public void AgentWhoseMindEmptiesPanics()
    {
        StartDayWith("Porccu");
        // An agent whose highest stat is justice: its panic opens a containment room.
        var agent = AgentManager.instance.GetAgentList().First(a => a.justiceStat > Mathf.Max(a.fortitudeStat, a.prudenceStat, a.temperanceStat));
        agent.TakeMentalDamage(agent.mental + 1);
        Assert.True(agent.IsPanic());
        Assert.IsType<PanicReady>(agent.CurrentPanicAction);   // PanicData 1, built by its build code
        Runtime.RunSeconds(3f);
        Assert.IsType<PanicOpenIsolate>(agent.CurrentPanicAction);
    }

    [Fact]
    public void CreatureTakesAWorkerOverUntilItDies()
    {
        var creature = StartDayWith("RedShoes");
        creature.SetQliphothCounter(0);
        var wearer = AgentManager.instance.GetAgentList().Single(a => a.unconAction != null);
        Assert.IsType<Uncontrollable_RedShoes>(wearer.unconAction);
        var window = CommandWindow.CommandWindow.CreateWindow(CommandType.Management, creature);
        Assert.False(window.CanOrder(wearer));
        float others = AgentManager.instance.GetAgentList().Where(a => a != wearer).Sum(a => a.hp);
        Runtime.RunSeconds(5f);
        Assert.True(AgentManager.instance.GetAgentList().Where(a => a != wearer).Sum(a => a.hp) < others);

        wearer.Die();
        Runtime.RunSeconds(0.5f);
        Assert.Equal(2, creature.qliphothCounter);   // the shoes are back in their room
    }

    [Fact]
    public void OfficersOfTheOpenedDepartmentWanderThroughTheDay()
    {
        StartDayWith("CreatureBase");
        var officers = OfficerManager.instance.GetOfficerList();
        Assert.Equal(2, officers.Count);
        Assert.All(officers, f => Assert.Equal("1", f.GetCurrentSefira().indexString));
        var start = officers.Select(f => f.GetMovableNode().GetCurrentViewPosition()).ToList();
        Runtime.RunSeconds(3f);
        Assert.Contains(officers, f => f.state == OfficerAIState.WANDER);
        Assert.NotEqual(start, officers.Select(f => f.GetMovableNode().GetCurrentViewPosition()).ToList());
    }

    [Fact]
    public void AnIdleOfficerGoesToDoItsDepartmentsGestureBesideItsNodeThenGivesTheGestureBack()
    {
        StartDayWith("CreatureBase");
        var gestures = SefiraManager.instance.GetSefira(SefiraEnum.MALKUT).specialActionList;
        var gesture = Assert.Single(gestures.list);
        OfficerModel officer = null;
        for (int i = 0; i < 3600 && officer == null; i++)
        {
            Runtime.Frame();
            officer = OfficerManager.instance.GetOfficerList().FirstOrDefault(f => f.state == OfficerAIState.SPECIALACTION);
        }
        Assert.NotNull(officer);
        Assert.Empty(gestures.currentAvaialbe);   // one officer at a time

        // It walks to the node, slides onto the spot beside it and holds the gesture there.
        bool onTheSpot = false;
        for (int i = 0; i < 3600 && officer.state == OfficerAIState.SPECIALACTION; i++)
        {
            Runtime.Frame();
            onTheSpot |= Mathf.Abs(officer.GetMovableNode().GetCurrentViewPosition().x - -5f) < 0.3f;
        }
        Assert.True(onTheSpot);
        Assert.Same(gesture, Assert.Single(gestures.currentAvaialbe));
    }
}
