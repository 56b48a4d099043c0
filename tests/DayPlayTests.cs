/*
 * Drives the day scene through player input and checks what the models and UI show afterwards.
 * Input is keys, clicks, scene loads and frame or second counts, all sent as text to
 * Player.Program.Command. Each test begins with StartDay, so it starts from a playing day built
 * around one creature. Where the player has no quick way to cause something, a test changes the
 * models directly: escape, panic, energy, hp or the qliphoth counter. Results are read from
 * managers, UI components, Time.timeScale, the main camera's transform and Debug.History. The log
 * is the only place sound and exceptions are checked, and it is read as lines of text.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The day's play from the player (units, suppression, panic, HUD, end of day, sound, camera, map).</summary>
public class DayPlayTests : GameTest
{
    /// <summary>
    /// The order matters: the game is built, Main is loaded, half a second runs, and only then does
    /// BeginDay start the day. Tests that pass an id treat the first entry of the creature list as
    /// that creature.
    /// </summary>
    static CreatureModel StartDay(long creature = 100002)
    {
        NewGame(1, creature);   // by default an escapable creature of the plain script
        Player.Program.Command("scene Main");
        Player.Program.Command("seconds 0.5");
        BeginDay();
        return CreatureManager.instance.GetCreatureList()[0];
    }

    [Fact]
    public void ASuppressedCreatureIsNoLongerATarget()
    {
        var creature = StartDay();
        creature.Escape();
        // Once escaped, the script reports that the creature can be attacked. This is the starting
        // point that suppression has to change.
        Assert.True(creature.script.IsAttackTargetable());
        creature.Suppressed();
        Assert.False(creature.script.IsAttackTargetable());
        // The model's own check is asserted as well as the script's, so both report the suppressed
        // creature as no target.
        Assert.False(creature.IsAttackTargetable());
    }

    [Fact]
    public void APanicIsTheActionItsKindsPanicDataBuilds()
    {
        StartDay();
        var agent = AgentManager.instance.GetAgentList().First();
        var entry = PanicDataList.instance.GetPanicData("P");
        entry.PanicBuildCode = "PanicRoaming";   // the data, not the code, names the action
        agent.ForcelyPanic(RwbpType.P);
        Assert.IsType<PanicRoaming>(agent.CurrentPanicAction);
        entry.PanicBuildCode = "PanicOpenIsolate";
        // The first panic is stopped before the second one is forced. The second assertion
        // therefore sees an action built after the build code was changed.
        agent.StopPanic();
        agent.ForcelyPanic(RwbpType.P);
        Assert.IsType<PanicOpenIsolate>(agent.CurrentPanicAction);
    }

    [Fact]
    public void WhiteDamageHurtsACreaturesBodyByItsDefence()
    {
        var creature = StartDay();
        creature.Escape();
        float before = creature.hp;
        creature.TakeDamage(null, new DamageInfo(RwbpType.W, 10));
        Assert.True(creature.hp < before);
        // The expected hp is the hp before minus 10 times the creature's W defence, compared to 3
        // decimals. For example, 100 hp and a defence of 1.5 give 100 - 15 = 85.
        Assert.Equal(before - 10f * creature.defense.W, creature.hp, 3);
    }

    [Fact]
    public void TheHudShowsTheAlertKeepsTheSpeedChosenInAPauseAndOneEscapeClosesOnlyTheWindow()
    {
        var creature = StartDay(100043);   // a WAW creature: its escape alone raises the first level
        var alert = Object.FindObjectOfType<GameStatusUI.EmergencyUI>();
        creature.SubQliphothCounter();   // its counter at zero lets it out by its own script
        Runtime.Frame();
        // One frame after the counter drops is enough for the alert to turn its control on.
        Assert.True(alert.ActiveControl.activeSelf);
        var status = Object.FindObjectOfType<GameStatusUI.GameStatusUI>();
        Assert.Equal(creature.GetUnitName() + " has breached containment.", status.conversationController.messageText.text);
        // Carriage returns are removed, so the check holds whatever line endings the text has.
        Assert.Equal("First\nTrumpet", alert.CurrentEmergencyLevelDesc.text.Replace("\r", ""));

        // Space pauses the game, and choosing speed 3 while paused keeps the time scale at 0. The
        // second Space resumes at the chosen 3, not at the speed the game had before.
        Player.Program.Command("key Space");
        Player.Program.Command("key Alpha3");
        Assert.Equal(0f, Time.timeScale);
        Player.Program.Command("key Space");
        Assert.Equal(3f, Time.timeScale);

        creature.ReturnToRoom();
        Player.Program.Command("click IsolateRoom " + creature.metaInfo.name);
        Assert.True(CommandWindow.CommandWindow.CurrentWindow.IsEnabled);
        // A single Escape press closes the command window, and the escape menu must stay closed.
        Player.Program.Command("key Escape");
        Assert.False(CommandWindow.CommandWindow.CurrentWindow.IsEnabled);
        Assert.False(Object.FindObjectOfType<EscapeUI>().IsOpened);
    }

    [Fact]
    public void AfterTheStoryTheDayHasItsVolumeBack()
    {
        Runtime.DoLoadScene(Player.Scenes.Boot);
        Runtime.Frame();
        // A volume is set before the story starts. The check to 3 decimals after the day loads
        // shows the story handed the volume back.
        AudioListener.volume = 0.8f;
        Player.Program.Command("scene StoryV2");
        PlayStoryToTheDay();
        Assert.Equal("Main", ActiveScene);
        Assert.False(GlobalGameManager.instance.loadingScreen.gameObject.activeSelf);
        Assert.Equal(0.8f, AudioListener.volume, 3);
    }

    [Fact]
    public void ADepartmentOpenedLaterAppearsOnTheMap()
    {
        StartDay();
        var yesod = SefiraManager.instance.GetSefira(SefiraEnum.YESOD);
        var passage = yesod.passageList[0];
        Assert.False(passage.isActivate);
        // An unopened department's passage has no scene object named "Passage " plus its id, while
        // Malkut's first passage does.
        Assert.False(GameObject.Find("Passage " + passage.GetId()) != null);
        Assert.NotNull(GameObject.Find("Passage " + SefiraManager.instance.GetSefira(SefiraEnum.MALKUT).passageList[0].GetId()));

        // Malkut full, as a save holds it: the story's expansion offers Yesod, whose confirm loads the day.
        PlayerModel.instance.SetAreaLevel(SefiraEnum.MALKUT, 5);
        Player.Program.Command("scene StoryV2");
        // The waits and clicks must run in this order. Each wait lets the next story panel appear
        // before it is clicked, and the final 8 seconds come before the Main scene is checked.
        foreach (var line in new[] { "seconds 3", "click dialogueUI", "seconds 3", "click dialogueUI", "seconds 2", "click Option1", "seconds 4", "click dialogueUI", "seconds 1", "click ExpandPanel_YESOD", "seconds 1", "click ConfirmButton", "seconds 8" })
            Player.Program.Command(line);
        Assert.Equal("Main", ActiveScene);
        // Yesod opens at level 1, and in the reloaded day its passage is both active and present
        // as a scene object.
        Assert.Equal(1, yesod.openLevel);
        Assert.True(passage.isActivate);
        Assert.NotNull(GameObject.Find("Passage " + passage.GetId()));
    }

    [Fact]
    public void EachFilledQuotaPlaysItsSoundAndTheFifthTheAdvisorsMessage()
    {
        StartDay();
        var gauge = Object.FindObjectOfType<EnergyGatheringScript>();
        // This is the first quota's need. Adding exactly this amount fills one quota per addition.
        float need = StageTypeInfo.instnace.GetEnergyNeed(0);
        EnergyModel.instance.AddEnergy(need);
        // One frame lets the gauge react to the added energy.
        Player.Program.Command("frames 1");
        Assert.True(gauge.audioSrc.isPlaying);
        // After the first quota, clips[0] is playing and only the first count image is shown.
        Assert.Same(gauge.clips[0], gauge.audioSrc.clip);
        Assert.True(gauge.finishCountImages[0].gameObject.activeSelf);
        Assert.False(gauge.finishCountImages[1].gameObject.activeSelf);
        // Four more additions fill quotas two to five, so the fifth plays clips[4].
        for (int i = 0; i < 4; i++)
        {
            EnergyModel.instance.AddEnergy(need);
            Player.Program.Command("frames 1");
        }
        Assert.Same(gauge.clips[4], gauge.audioSrc.clip);
        // One more second lets the advisor's message reach the status text.
        Player.Program.Command("seconds 1");
        var status = Object.FindObjectOfType<GameStatusUI.GameStatusUI>();
        Assert.Equal("The energy output has gone past the quota.", status.conversationController.messageText.text);
    }

    [Fact]
    public void AClickOnAnEscapedCreatureOpensSuppressionAndTheAgentsSentBeatItBackToItsRoom()
    {
        var creature = StartDay();
        Player.Program.Command("click Creature " + creature.metaInfo.name);
        Assert.False(CommandWindow.CommandWindow.CurrentWindow.IsEnabled);   // contained: no target
        creature.Escape();
        Player.Program.Command("click Creature " + creature.metaInfo.name);
        var window = CommandWindow.CommandWindow.CurrentWindow;
        Assert.True(window.IsEnabled);
        Assert.Equal(CommandType.Suppress, window.CurrentWindowType);
        Assert.NotEmpty(window.SlotParent.GetComponentsInChildren<CommandWindow.SuppressSlot>());
        // "#2" picks the second slot object with that name, so two agents are sent, as the count
        // below checks.
        Player.Program.Command("click SuppressSlotPrefab(Clone)");
        Player.Program.Command("click SuppressSlotPrefab(Clone)#2");
        Assert.Equal(2, AgentManager.instance.GetAgentList().Count(a => a.GetState() == AgentAIState.SUPPRESS_CREATURE));
        Player.Program.Command("seconds 15");
        var hpShown = creature.Unit.hpSlider;   // the escape UI over the creature
        Assert.True(hpShown.gameObject.activeInHierarchy);
        // After 15 seconds the bar is below the maximum and equal to hp, so the slider follows the
        // model.
        Assert.True(hpShown.value < creature.maxHp);
        Assert.Equal(creature.hp, hpShown.value);
        creature.hp = 5f;   // the rest of a long fight
        Player.Program.Command("seconds 60");
        // WAIT is the state the beaten creature returns to, and its escape UI is hidden again.
        Assert.Equal(CreatureState.WAIT, creature.state);
        Assert.False(creature.Unit.escapeUI.activeSelf);
    }

    [Fact]
    public void AClickOnAPanickedAgentOpensSuppressionAndAnotherAgentCalmsIt()
    {
        StartDay();
        var agent = AgentManager.instance.GetAgentList().First();
        Player.Program.Command("click Agent " + agent.name);
        Assert.False(CommandWindow.CommandWindow.CurrentWindow.IsEnabled);   // in hand: its info only
        agent.ForcelyPanic(RwbpType.B);
        Player.Program.Command("click Agent " + agent.name);
        var window = CommandWindow.CommandWindow.CurrentWindow;
        Assert.True(window.IsEnabled);
        Assert.Equal(CommandType.Suppress, window.CurrentWindowType);
        Assert.Same(agent, window.CurrentTarget);
        Assert.Equal(agent.name, window.ManagementRegion.TargetName.text);
        // The slots bear one name; the second is another agent's (the player's click, on that
        // object), one holding a white weapon, whose blows fill a panicked mind.
        var slot = window.SlotParent.GetComponentsInChildren<CommandWindow.SuppressSlot>()[1];
        slot.CurrentAgent.SetWeapon(InventoryModel.Instance.CreateEquipment(200001) as WeaponModel);
        // The click returns true only when the slot object received it.
        Assert.True(UnityEngine.EventSystems.PointerInput.Click(slot.gameObject));
        // Exactly one agent is sent, and it is the one in the clicked slot.
        Assert.Single(AgentManager.instance.GetAgentList(), a => a.GetState() == AgentAIState.SUPPRESS_WORKER);
        // The hp checks before and after the fight show the suppression left the panicked agent's
        // body untouched.
        Assert.Equal(agent.maxHp, agent.hp);
        Player.Program.Command("seconds 30");
        Assert.False(agent.IsPanic());
        Assert.Equal(agent.maxHp, agent.hp);
    }

    [Fact]
    public void AnAgentPanickedIntoViolenceStrikesTheAgentBesideIt()
    {
        StartDay();
        var agents = AgentManager.instance.GetAgentList();
        // The second agent is put on the first agent's node, so the violent panic finds it without
        // walking.
        agents[1].GetMovableNode().SetCurrentNode(agents[0].GetMovableNode().GetCurrentNode());
        agents[0].ForcelyPanic(RwbpType.R);   // the kind R: PanicData's violence
        Assert.IsType<PanicViolence>(agents[0].CurrentPanicAction);
        Player.Program.Command("seconds 10");
        // Ten seconds is enough time for at least one blow to land.
        Assert.True(agents[1].hp < agents[1].maxHp);
    }

    [Fact]
    public void AnOfficerFightsAnEscapedCreatureInItsPassageOrRunsAwayWhenHurt()
    {
        var creature = StartDay();
        var officers = OfficerManager.instance.GetOfficerList().ToList();
        // At least two officers are needed: one to fight and one to flee.
        Assert.True(officers.Count >= 2);
        creature.Escape();
        // Only the second officer is lowered to 10 hp, and that is what sends it running instead
        // of attacking.
        officers[1].hp = 10f;
        foreach (var officer in officers.Take(2))
        {
            // Both officers are set on the creature's own node, so the creature is in their
            // passage.
            officer.GetMovableNode().SetCurrentNode(creature.GetMovableNode().GetCurrentNode());
        }
        // Two frames let each officer choose its command and state.
        Player.Program.Command("frames 2");
        Assert.IsType<AttackOfficerCommand>(officers[0].GetCurrentCommand());
        Assert.Equal(OfficerAIState.ATTACK, officers[0].GetState());
        Assert.Equal(OfficerAIState.RUN_AWAY, officers[1].GetState());
        Player.Program.Command("seconds 5");
        Assert.True(creature.hp < creature.maxHp);   // the officers' gun (OfficerWeapon) is heard as it hits
        Assert.Contains("[Audio] SoundEffect Weapons/officerGun plays officerGun", Debug.History);
    }

    [Fact]
    public void TheCommandWindowsSlotsShowTheChosenWorksSuccessRateAndSpeed()
    {
        var creature = StartDay();
        Player.Program.Command("click IsolateRoom " + creature.metaInfo.name);
        Player.Program.Command("click WorkButton0");
        // WorkButton0 has already chosen a work, so the first management slot shows that work's
        // numbers.
        var slot = CommandWindow.CommandWindow.CurrentWindow.SlotParent.GetComponentInChildren<CommandWindow.ManagementSlot>();
        Assert.True(slot.workData.ActiveControl.activeSelf);
        // The success rate ends in "%" and the work speed ends in "s".
        Assert.EndsWith("%", slot.workData.SuccessRateText.text);
        Assert.EndsWith("s", slot.workData.WorkSpeedText.text);
    }

    [Fact]
    public void TheNextDayButtonShowsTheResultWhoseButtonStartsTheNextDay()
    {
        StartDay();
        // There is exactly one scene controller, so the NextDay click reaches a single one.
        Assert.Single(Object.FindObjectsOfType<GameSceneController>());
        EnergyModel.instance.AddEnergy(StageTypeInfo.instnace.GetEnergyNeed(0));
        var agent = AgentManager.instance.GetAgentList()[0];
        agent.primaryStatExp.mental += 2.5f;   // the day's experience, as its works give it
        // The mind is read after the experience is added. The card must show mind + 2, so 2.5
        // experience shows as a rise of 2, for example 40 becomes 42.
        int mind = agent.primaryStat.maxMental;
        Player.Program.Command("seconds 0.5");
        Player.Program.Command("click NextDayButton");
        Assert.True(ResultScreen.instance.controller.gameObject.activeSelf);
        Assert.Equal("1", ResultScreen.instance.report.DayText.text);
        var card = ResultScreen.instance.agentSlots[0];
        // The test reads the mind's new value from index 5 of the card's stat texts.
        Assert.Equal((mind + 2).ToString(), card.newStatTxt[5].text);
        Assert.True(card.newStatTxt[5].gameObject.activeSelf);
        // Next Day on the result screen, then Accept, leads through the story into day 1.
        Player.Program.Command("click ResultNextDay");
        Player.Program.Command("click ResultAccept");
        PlayStoryToTheDay();
        Assert.Equal(1, PlayerModel.instance.GetDay());
        BeginDay();
        Assert.Equal(GameState.PLAYING, GameManager.currentGameManager.state);
    }

    [Fact]
    public void TheRestartButtonReplaysTheDay()
    {
        StartDay();
        MoneyModel.instance.Add(40);
        Player.Program.Command("click NextDayButton");                  // no day's end yet: the panel is hidden
        Assert.False(ResultScreen.instance.controller.gameObject.activeSelf);
        // Escape opens the menu that holds the restart button.
        Player.Program.Command("key Escape");
        Player.Program.Command("click RestartButton");
        Player.Program.Command("seconds 3");
        // Money back at 0 shows the day's start was loaded again, dropping the 40 added.
        Assert.Equal(0, MoneyModel.instance.money);
        BeginDay();
        Assert.Equal(GameState.PLAYING, GameManager.currentGameManager.state);
    }

    [Fact]
    public void TheDaysMusicPlaysAndAWorkPlaysItsCreaturesWorkSound()
    {
        StartDay(100001);
        Assert.True(BgmManager.instance.source.isPlaying);
        Assert.Same(BgmManager.instance.normalBgm, BgmManager.instance.source.clip);
        // Log lines from before the work are skipped, so only sounds played by this work count.
        int heard = Debug.History.Count;
        Player.Program.Command("click IsolateRoom Humming Lamp");
        Player.Program.Command("click WorkButton0");
        Player.Program.Command("click ManagementSlotPrefab(Clone)");
        Player.Program.Command("seconds 10");
        Assert.Contains(Debug.History.Skip(heard), l => l == "[Audio] SoundEffect creature/HummingLamp/Hum plays Hum");
    }

    [Fact]
    public void TheSceneCameraMovesWithItsKeysAndACreaturesBlastShakesIt()
    {
        StartDay(100043);
        var camera = Camera.main;
        Assert.Same(camera, CameraMover.instance.targetCamera);
        float x = camera.transform.position.x, y = camera.transform.position.y;
        // Left lowers the camera's x and Up raises its y, each from a single key press.
        Player.Program.Command("key LeftArrow");
        Assert.True(camera.transform.position.x < x);
        Player.Program.Command("key UpArrow");
        Assert.True(camera.transform.position.y > y);

        // The escaped match girl's blast shakes the camera, which ends where it stood.
        var creature = CreatureManager.instance.GetCreatureList()[0];
        x = camera.transform.position.x;
        creature.SubQliphothCounter();
        float shake = 0f;
        // Frames run until the camera has moved half a unit, up to 3600 frames. If no blast comes,
        // the assertion fails instead of the loop running forever.
        for (int frame = 0; frame < 3600 && shake < 0.5f; frame++)
        {
            Player.Program.Command("frames 1");
            shake = Mathf.Max(shake, Mathf.Abs(camera.transform.position.x - x));
        }
        Assert.True(shake >= 0.5f);
        Player.Program.Command("seconds 1");
        // One second later the camera is back on the x it had before the blast, to 3 decimals.
        Assert.Equal(x, camera.transform.position.x, 3);

        // Its bound is the day's departments: Malkut's passages (x -32 to 32) and a margin of 10.
        Player.Program.Command("scroll -20");
        // After the scroll, a hundred Left presses push past any start position. The camera stops
        // at -32 - 10 = -42.
        for (int i = 0; i < 100; i++) Player.Program.Command("key LeftArrow");
        Assert.Equal(-42f, camera.transform.position.x, 3);
    }

    [Fact]
    public void ADepartmentLeftWithNoAgentForThirtySecondsSeesItsOfficersShootThemselves()
    {
        StartDay();
        var malkut = SefiraManager.instance.GetSefira(SefiraEnum.MALKUT);
        var officers = malkut.officerList.ToList();
        Assert.NotEmpty(officers);
        // The loop walks a copy of the list, not the live list, while each agent dies.
        foreach (var agent in AgentManager.instance.GetAgentList().ToList()) agent.Die();
        int heard = Debug.History.Count;
        // At 29 seconds the empty counter is running but no officer has acted yet. Another 1.5
        // seconds passes thirty, and each officer then holds the suicide action.
        Player.Program.Command("seconds 29");
        Assert.True(malkut.activatedEmptyCounter);
        Assert.All(officers, o => Assert.Null(o.unconAction));
        Player.Program.Command("seconds 1.5");
        Assert.All(officers, o => Assert.IsType<Uncontrollable_OfficerSuicide>(o.unconAction));
        Player.Program.Command("seconds 8");
        Assert.All(officers, o => Assert.True(o.IsDead()));
        // The log must show one gunshot per officer after the agents died.
        Assert.Equal(officers.Count, Debug.History.Skip(heard).Count(l => l == "[Audio] SoundEffect Weapons/officerGun plays officerGun"));
    }

    [Fact]
    public void ALooseButterflyStrikesTheAgentItMeetsAndItsStrikeEnds()
    {
        var creature = StartDay(100018);
        creature.SubQliphothCounter();   // out by its own script
        var agent = AgentManager.instance.GetAgentList().First();
        // The agent is placed on the loose creature's node, so they meet at once.
        agent.GetMovableNode().SetCurrentNode(creature.GetMovableNode().GetCurrentNode());
        Player.Program.Command("seconds 3");
        // Strike after strike: each clip lands its white damage (4 to 6) and ends, so more than one lands.
        Assert.True(agent.maxMental - agent.mental > 6f);
    }

    [Fact]
    public void AWraithLooseKillsTheAgentItMeetsWhoseBodyFallsApart()
    {
        var creature = StartDay(100080);
        creature.SubQliphothCounter();   // its counter of one runs out: it escapes by its own script
        Player.Program.Command("frames 2");
        Assert.True(creature.IsEscaped());
        Player.Program.Command("click Creature Wraith");
        Player.Program.Command("click SuppressSlotPrefab(Clone)");
        var agent = AgentManager.instance.GetAgentList().Single(a => a.GetState() == AgentAIState.SUPPRESS_CREATURE);
        Player.Program.Command("seconds 30");
        Assert.True(agent.IsDead());
        var remains = Object.FindObjectOfType<DeadEffect.BloodyTreeDeadScript>();
        Assert.NotNull(remains);
        // Four of the remains' pivots each hold exactly one child piece.
        Assert.Equal(4, remains.Pivots.Count(p => p.childCount == 1));
    }
}
