/*
 * Starts a day with a chosen creature script and runs frames or seconds to check behaviour driven
 * by animations and effects: an escape's transform, lured and possessed workers, a work with no
 * sound, the witch's heart, ordeal creatures' views and attacks, and death effects. StartDayWith
 * seeds Random both before setup and before Main loads, so the creatures' random choices repeat
 * from run to run. Waits are bounded frame loops that stop once the awaited state appears, so a
 * test that fails ends at its cap instead of hanging. Several tests note Debug.History.Count first
 * and then search only the lines logged after it for exceptions or errors.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>Animation events, controlled states (Sakura, ViscusSnake), ordeal creatures' views, bullet effects, death and effect prefabs.</summary>
public class EffectTests : GameTest
{
    /// <summary>The first day from the player's Main scene, its escapable creature run by the script named.</summary>
    static CreatureModel StartDayWith(string script, long id = 100002)
    {
        // A fixed seed makes the setup's random draws the same every run.
        Random.InitState(3);
        Runtime.DoLoadScene(Player.Scenes.Boot);
        // One frame lets the boot scene start up before the game manager is reset.
        Runtime.Frame();
        GlobalGameManager.instance.ReleaseGame();
        GlobalGameManager.instance.InitStoryMode();
        // The type's script name is overwritten before the creature is placed, so the creature
        // built for that id runs the named script.
        CreatureTypeList.instance.GetData(id).script = script;
        PlaceCreatures(100001, id);
        // Setup uses up random draws, so the seed is set again so that Main starts from the same
        // random state every time.
        Random.InitState(3);
        Runtime.DoLoadScene("Main");
        Runtime.RunSeconds(0.5f);
        BeginDay();
        // The returned model is the placed creature of the requested id, not the other creature,
        // 100001.
        return CreatureManager.instance.FindCreature(id);
    }

    [Fact]
    public void TheJacketsTransformClipEndsItsStandStillAndItRoams()
    {
        var creature = StartDayWith("StraitJacket");
        Assert.IsType<StraitJacket>(creature.script);
        // Triggering the counter makes the jacket escape.
        creature.script.ActivateQliphothCounter();
        var start = creature.GetMovableNode().GetCurrentViewPosition();
        Runtime.RunSeconds(1.5f);
        Assert.True(creature.IsEscaped());
        Assert.Equal(start, creature.GetMovableNode().GetCurrentViewPosition());   // still transforming
        // Three more seconds give the transform clip time to end, and the creature starts to move.
        Runtime.RunSeconds(3f);
        Assert.NotEqual(start, creature.GetMovableNode().GetCurrentViewPosition());
    }

    [Fact]
    public void TheLuredWorkersArriveOneIsEatenAndTheOthersComeBackHurt()
    {
        var creature = StartDayWith("Sakura");
        // A counter of zero sets off the lure, which takes control of several workers.
        creature.SetQliphothCounter(0);
        var lured = WorkerManager.instance.GetWorkerList().Where(w => w.unconAction is Uncontrollable_Sakura).ToList();
        // More than one worker must be lured, so that one can be eaten and at least one let go.
        Assert.True(lured.Count > 1);
        Assert.All(lured, w => Assert.True(w.CannotControll()));
        // The loop runs at most 3600 frames and stops only when no lured worker is still under the
        // lure and at least one has died; stopping at the first death would check the others
        // before they return.
        for (int i = 0; i < 60 * 60 && (lured.Any(w => w.unconAction != null) || !lured.Any(w => w.IsDead())); i++) Runtime.Frame();

        // The first to arrive is eaten as its animation kills it; the others are let go, their minds hurt.
        var eaten = Assert.Single(lured, w => w.GetWorkerUnit().animChanger.animator.runtimeAnimatorController.name == "SakuraAgentDead");
        Assert.True(eaten.IsDead());
        Assert.All(lured.Where(w => w != eaten), w => { Assert.Null(w.unconAction); Assert.True(w.mental < w.maxMental); });
        // At least one survivor must be back under the player's control.
        Assert.Contains(lured, w => w != eaten && !w.CannotControll());
        Runtime.RunSeconds(4f);
        Assert.Equal(creature.metaInfo.qliphothMax, creature.qliphothCounter);   // the sacrifice's end resets the tree
    }

    [Fact]
    public void FiveClicksOnALuredAgentWakeItAndItComesBackUnderControl()
    {
        var creature = StartDayWith("Sakura");
        creature.SetQliphothCounter(0);
        var lured = WorkerManager.instance.GetWorkerList().Where(w => w.unconAction is Uncontrollable_Sakura).ToList();
        // OfType keeps only agents, so the clicks go to an agent and not to another kind of
        // worker.
        var woken = lured.OfType<AgentModel>().First();
        // Each click goes to the agent by its unit name; five clicks wake it.
        for (int i = 0; i < 5; i++) Player.Program.Command("click Agent " + woken.GetUnitName());
        Assert.Equal(0f, woken.movementMul);   // awake, it stands still
        // The wait lets the wake-up finish before control is checked.
        Runtime.RunSeconds(2.5f);

        Assert.Null(woken.unconAction);
        Assert.False(woken.CannotControll());
        Assert.False(woken.IsDead());
    }

    [Fact]
    public void TheMachinesPossessedWorkerStrikesTheOthersByItsSwingsClip()
    {
        var creature = StartDayWith("SingingMachine");
        var agents = AgentManager.instance.GetAgentList();
        ((SingingMachine)creature.script).AttractWorker(agents[0]);
        Assert.IsType<Uncontrollable_SingingMachine_attacker>(agents[0].unconAction);
        // Runs up to 1800 frames and stops as soon as any other agent has lost hp.
        for (int i = 0; i < 60 * 30 && agents.Skip(1).All(a => a.hp == a.maxHp); i++) Runtime.Frame();
        Assert.Contains(agents.Skip(1), a => a.hp < a.maxHp);
    }

    [Fact]
    public void AWorkBeginsWithoutAWorkSoundWhereTheCreaturesOwnSoundsHaveNone()
    {
        var creature = StartDayWith("LittleWitch");
        // Only lines logged from here on are searched for exceptions.
        int logged = Debug.History.Count;
        Player.Program.Command("click IsolateRoom " + creature.metaInfo.name);
        // The fourth work button is used, and the first agent slot is assigned to it.
        Player.Program.Command("click WorkButton3");
        Player.Program.Command("click ManagementSlotPrefab(Clone)");
        Runtime.RunSeconds(8f);
        // An agent with a current skill shows that the work started.
        Assert.NotNull(AgentManager.instance.GetAgentList().FirstOrDefault(a => a.currentSkill != null));
        Assert.DoesNotContain(Debug.History.Skip(logged), l => l.StartsWith("Exception"));
    }

    [Fact]
    public void TheWitchsHeartTurnsItsWorkerAtAnotherWorkIntoHerMonster()
    {
        // The witch's script runs on the creature of id 100037, placed alongside 100001, which
        // gives the second room for the other work.
        var witch = StartDayWith("LittleWitch", 100037);
        var other = CreatureManager.instance.FindCreature(100001);
        AgentModel hearted = null;
        // Her spell's clip sends the heart after a work that leaves her calm.
        for (int work = 1; work <= 3 && hearted == null; work++)
        {
            Player.Program.Command("click IsolateRoom " + witch.metaInfo.name);
            Player.Program.Command("click WorkButton3");
            Player.Program.Command("click ManagementSlotPrefab(Clone)#" + work);
            // Each work gets at most 2400 frames for the heart to appear.
            for (int i = 0; i < 60 * 40 && hearted == null; i++)
            {
                Runtime.Frame();
                hearted = AgentManager.instance.GetAgentList().FirstOrDefault(a => a.HasUnitBuf(UnitBufType.LITTLEWITCH_HEART));
            }
        }
        Assert.NotNull(hearted);
        Runtime.RunSeconds(3f);
        Player.Program.Command("click IsolateRoom " + other.metaInfo.name);
        Player.Program.Command("click WorkButton0");
        var slots = Runtime.AllObjects().Where(o => o.name == "ManagementSlotPrefab(Clone)" && o.activeInHierarchy).ToList();
        // FindIndex is zero-based and slot names count from one, hence the added one.
        Player.Program.Command("click ManagementSlotPrefab(Clone)#" + (slots.FindIndex(o => o.GetComponent<CommandWindow.AgentSlot>().CurrentAgent == hearted) + 1));
        Runtime.RunSeconds(20f);
        // The witch must have exactly one living child, and it must be her monster.
        var monster = Assert.Single(witch.GetAliveChilds());
        Assert.IsType<LittleWitchMonster>(monster.script);
        Assert.True(hearted.IsDead());
    }

    [Fact]
    public void TheOrdealsOfDawnAndNoonBringTheirCreaturesWithTheirViews()
    {
        StartDayWith("CreatureBase");
        var ordeals = OrdealManager.instance;
        var bugs = new BugDawnOrdeal();
        var machines = new MachineNoonOrdeal();
        ordeals.AddOrdeal(bugs);
        ordeals.AddOrdeal(machines);
        // Low thresholds bring dawn and noon within the four seconds that follow.
        ordeals.timer.dawnTime = 1;
        ordeals.timer.noonTime = 2;
        int logged = Debug.History.Count;
        Runtime.RunSeconds(4f);

        Assert.True(bugs.IsStarted && machines.IsStarted);
        // Contains needs only one creature of each ordeal to carry the expected view.
        Assert.Contains(bugs.GetOrdealCreatureList(), c => c.Unit.animTarget is BugDawnAnim);
        Assert.Contains(machines.GetOrdealCreatureList(), c => c.Unit.animTarget is MachineNoonAnim);
        Assert.DoesNotContain(Debug.History.Skip(logged), l => l.StartsWith("Exception") || l.StartsWith("Error"));
    }

    [Fact]
    public void TheCircusOfNoonAndDuskComesToALongHall()
    {
        StartDayWith("CreatureBase");
        var noon = new CircusNoonOrdeal();
        var dusk = new CircusDuskOrdeal();
        int logged = Debug.History.Count;
        // Each ordeal is added and then activated at once, without waiting on the timer.
        foreach (var ordeal in new OrdealBase[] { noon, dusk }) { OrdealManager.instance.AddOrdeal(ordeal); OrdealManager.instance.ActivateOrdeal(ordeal); }
        Runtime.RunSeconds(2f);
        // The noon circus creature must stand in a horizontal passage.
        Assert.Contains(noon.GetOrdealCreatureList(), c => c.Unit.animTarget is CircusNoonAnim && c.GetMovableNode().GetPassage().GetPassageType() == PassageType.HORIZONTAL);
        Assert.Contains(dusk.GetOrdealCreatureList(), c => c.Unit.animTarget is CircusDuskAnim);
        Assert.DoesNotContain(Debug.History.Skip(logged), l => l.StartsWith("Exception") || l.StartsWith("Error"));
    }

    [Fact]
    public void ABugOfTheDawnClickedOpensItsSuppression()
    {
        StartDayWith("CreatureBase");
        var bugs = new BugDawnOrdeal();
        OrdealManager.instance.AddOrdeal(bugs);
        OrdealManager.instance.ActivateOrdeal(bugs);
        Runtime.RunSeconds(3f);
        // Clicking a bug by name opens the command window in suppression mode.
        Player.Program.Command("click Creature " + bugs.GetOrdealCreatureList()[0].metaInfo.name);
        Assert.Equal(CommandType.Suppress, CommandWindow.CommandWindow.CurrentWindow.CurrentWindowType);
        // The first suppress slot sends its agent, whose state becomes suppression.
        Player.Program.Command("click SuppressSlotPrefab(Clone)");
        Assert.Contains(AgentManager.instance.GetAgentList(), a => a.GetState() == AgentAIState.SUPPRESS_CREATURE);
    }

    [Fact]
    public void TheMidnightGodShowsItsViewAndOpensItsPortals()
    {
        StartDayWith("CreatureBase");
        var midnight = new OutterGodMidnightOrdeal();
        OrdealManager.instance.AddOrdeal(midnight);
        int logged = Debug.History.Count;
        OrdealManager.instance.ActivateOrdeal(midnight);
        Runtime.RunSeconds(16f);   // its first attack comes within 15 seconds
        // All, unlike Contains, requires every creature of the ordeal to carry the midnight view.
        Assert.All(midnight.GetOrdealCreatureList(), c => Assert.IsType<OutterGodMidnightAnim>(c.Unit.animTarget));
        Assert.Contains(Runtime.AllObjects(), o => o.GetComponent<OutterGodMidnightAttack>() != null && o.activeInHierarchy);
        Assert.DoesNotContain(Debug.History.Skip(logged), l => l.StartsWith("Exception") || l.StartsWith("Error"));

        // A portal opened on the agents strikes them by its beam's trigger.
        var agents = AgentManager.instance.GetAgentList();
        // Full hp and mental, a shared node and stopped actions keep every agent in the portal's
        // spot, so any loss afterwards comes from the strike.
        foreach (var agent in agents) { agent.hp = agent.maxHp; agent.mental = agent.maxMental; agent.GetMovableNode().SetCurrentNode(agents[0].GetMovableNode().GetCurrentNode()); agent.StopAction(); }
        // Exact type comparison takes only the R or W variant of the god as the attacker.
        var god = (OutterGodMidnight)midnight.GetOrdealCreatureList().First(c => c.script.GetType() == typeof(OutterGodMidnight_R) || c.script.GetType() == typeof(OutterGodMidnight_W)).script;
        god.Attack(agents[0].GetCurrentViewPosition(), Vector3.zero, Vector3.one);
        Runtime.RunSeconds(15f);
        // Either hp or mental loss counts as a hit.
        Assert.Contains(agents, a => a.hp < a.maxHp || a.mental < a.maxMental);
    }

    [Fact]
    public void AStrikeOnAllOfADepartmentKillsEachInReach()
    {
        StartDayWith("CreatureBase");
        var noon = new OutterGodNoonOrdeal();
        OrdealManager.instance.AddOrdeal(noon);
        OrdealManager.instance.ActivateOrdeal(noon);
        var god = (OutterGodNoon)noon.GetOrdealCreatureList()[0].script;
        var agents = AgentManager.instance.GetAgentList();
        // Each agent has 1 hp and stands on the god's own node, within reach of the strike.
        foreach (var agent in agents) { agent.hp = 1; agent.GetMovableNode().SetCurrentNode(god.model.GetMovableNode().GetCurrentNode()); }
        // A strike of 100 B damage is far more than 1 hp, so every agent in reach dies.
        god.GiveAttackDmg(RwbpType.B, 100f, 10, true);
        Assert.All(agents, a => Assert.True(a.IsDead()));
    }

    [Fact]
    public void AnAgentTheDawnMachineKillsBurstsAndIsGone()
    {
        StartDayWith("CreatureBase");
        var machines = new MachineDawnOrdeal();
        OrdealManager.instance.AddOrdeal(machines);
        OrdealManager.instance.ActivateOrdeal(machines);
        // At 1 hp the machine's first hit kills, so a victim comes quickly.
        foreach (var agent in AgentManager.instance.GetAgentList()) agent.hp = 1;
        AgentModel victim = null;
        // The wait is capped at 3600 frames and stops at the first death.
        for (int i = 0; i < 60 * 60 && victim == null; i++)
        {
            Runtime.Frame();
            victim = AgentManager.instance.GetAgentList().FirstOrDefault(a => a.IsDead());
        }
        Assert.NotNull(victim);
        Runtime.RunSeconds(5f);   // the kill's blood bursts the body, the pieces come to rest and the kill ends
        // The burst body's unit object ends up inactive, though the agent stays in the list.
        Assert.Contains(AgentManager.instance.GetAgentList(), a => a.IsDead() && !a.GetWorkerUnit().gameObject.activeSelf);
        // The scattered pieces stay in the scene as objects named GutObject.
        Assert.Contains(Runtime.AllObjects(), o => o.name.StartsWith("GutObject"));
    }

    [Fact]
    public void AnAgentOutOfItsMindKilledByAnotherShrinksAway()
    {
        StartDayWith("CreatureBase");
        var agents = AgentManager.instance.GetAgentList();
        // Heavy mental damage first drives the agent out of its mind.
        agents[0].TakeMentalDamage(9999f);
        // Killed by another agent while out of its mind, its death type is EXECUTION.
        agents[0].TakeDamage(agents[1], new DamageInfo(RwbpType.R, 9999f));
        Assert.Equal(DeadType.EXECUTION, agents[0].DeadType);
        var body = agents[0].GetWorkerUnit().animRoot;
        // The absolute value ignores the sign, which flips with the direction the body faces.
        float start = Mathf.Abs(body.localScale.x);
        Runtime.RunSeconds(0.4f);
        // After 0.4 seconds the scale must lie between 0.01 and 90% of where it started: from 1,
        // between 0.01 and 0.9.
        Assert.InRange(Mathf.Abs(body.localScale.x), 0.01f, start * 0.9f);
        Runtime.RunSeconds(0.5f);
        // By about 0.9 seconds after death the unit object has been switched off.
        Assert.False(agents[0].GetWorkerUnit().gameObject.activeSelf);
    }
}
