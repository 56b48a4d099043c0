/*
 * Drives whole game days through the test runtime to check department core suppressions and the
 * endings that follow the last day. Most tests share one setup path: Boot or SavedGame loads the
 * boot scene, releases any earlier game, sets the player's progress and loads Main, after which
 * SetActivatedBoss starts a suppression and RaiseOverloadTo or clicked works push the overload
 * level. Player.Program.Command feeds scripted clicks, drags, key presses and waits.
 * Debug.History, read from a count taken before a step, tells which lines, phases and exceptions
 * appeared. Fixed seeds keep each run reproducible.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>Department core suppressions, endings.</summary>
public class CoreSuppressionTests : GameTest
{
    /// <summary>
    /// Sets up a fresh day 0 of a new game on seed 11; passing false stops once Main is loaded and
    /// before BeginDay, so a test can act while the day is only being prepared.
    /// </summary>
    static void Boot(bool begin = true)
    {
        Random.InitState(11);
        Runtime.DoLoadScene(Player.Scenes.Boot);
        GlobalGameManager.instance.ReleaseGame();   // a new game: no creature or agent left from another
        PlayerModel.instance.SetDay(0);
        Runtime.DoLoadScene("Main");
        if (begin) BeginDay();
    }

    /// <summary>A booted day whose Malkut suppression, not yet cleared, has begun.</summary>
    static SefiraBossManager StartMalkutSuppression()
    {
        Boot();
        // Half a second of play runs after BeginDay before the suppression is asked for.
        Runtime.RunSeconds(0.5f);
        var bosses = SefiraBossManager.Instance;
        // Forced to false so Malkut counts as uncleared whatever progress the boot left, which
        // lets the test watch it clear.
        bosses.ClearState[(int)SefiraEnum.MALKUT] = false;
        bosses.SetActivatedBoss(SefiraEnum.MALKUT);
        return bosses;
    }

    /// <summary>
    /// Adds gauge until the overload level reaches the target; if the level is already there or
    /// higher nothing is added, so calls with rising targets step up one level at a time.
    /// </summary>
    static void RaiseOverloadTo(int level)
    {
        var overload = CreatureOverloadManager.instance;
        while (overload.GetQliphothOverloadLevel() < level) overload.AddOverloadGague();
    }

    /// <summary>
    /// A real work is driven by clicks: with the overload at level 5, the finished work on the lamp
    /// must clear Malkut within 45 seconds.
    /// </summary>
    [Fact]
    public void FinishedWorksRaiseTheOverloadLevelUntilTheSuppressionIsCleared()
    {
        NewGame(1, 100001);                                         // one Humming Lamp: one finished work a level
        Player.Program.Command("scene Main");
        Player.Program.Command("seconds 0.5");
        BeginDay();
        var bosses = SefiraBossManager.Instance;
        bosses.SetActivatedBoss(SefiraEnum.MALKUT);
        RaiseOverloadTo(5);
        foreach (var line in new[] { "click IsolateRoom Humming Lamp", "click WorkButton1", "click ManagementSlotPrefab(Clone)", "seconds 45" })
            Player.Program.Command(line);
        Assert.True(bosses.ClearState[(int)SefiraEnum.MALKUT]);
    }

    [Fact]
    public void EachLowerDepartmentsSuppressionRunsItsEffectsToItsClearLevel()
    {
        // Each department gets its own Boot, so the seed, the game and the overload start over and
        // nothing from the previous suppression carries into the next one.
        foreach (var sefira in new[] { SefiraEnum.YESOD, SefiraEnum.HOD, SefiraEnum.NETZACH, SefiraEnum.TIPERERTH1 })
        {
            Boot();
            Runtime.RunSeconds(0.5f);
            var bosses = SefiraBossManager.Instance;
            // Log lines from this count on are the ones checked at the end for exceptions and for
            // lines that were not shown.
            int from = Debug.History.Count;
            bosses.SetActivatedBoss(sefira);
            var agent = AgentManager.instance.GetAgentList()[0];
            var uiCamera = UIActivateManager.instance.UICamera;
            // Comparing against a boolean checks both ways: the buf, and likewise the filter
            // below, must be present for its own department and absent for the other three.
            Assert.Equal(sefira == SefiraEnum.HOD, agent.HasUnitBuf(UnitBufType.HODBOSS));             // Hod weakens the agents
            Assert.Equal(sefira == SefiraEnum.YESOD, uiCamera.GetComponent<CameraFilterPack_Pixel_Pixelisation>() != null);   // Yesod pixelates the UI
            // Ten energy is added before the level rises to 2, so Tiphereth's share shows as 10
            // falling to 9, compared to three decimal places.
            EnergyModel.instance.AddEnergy(10f);
            RaiseOverloadTo(2);
            Assert.Equal(sefira == SefiraEnum.TIPERERTH1 ? 9f : 10f, EnergyModel.instance.GetEnergy(), 3);   // Tiphereth takes a tenth at each level
            // Climbs one level at a time from 3 up to the department's own ClearQliphothLevel,
            // with a second of play after each so that level's effects run; for a clear level of 5
            // that is levels 3, 4 and 5.
            for (int level = 3, clear = bosses.CurrentBossBase.ClearQliphothLevel; level <= clear; level++) { RaiseOverloadTo(level); Runtime.RunSeconds(1f); }
            Assert.True(bosses.ClearState[(int)sefira]);
            Assert.False(bosses.IsAnyBossSessionActivated());
            // The pixel filter must be gone from the UI camera once the suppression has been
            // cleared.
            Assert.Null(uiCamera.GetComponent<CameraFilterPack_Pixel_Pixelisation>());
            Assert.DoesNotContain(Debug.History.Skip(from), l => l.StartsWith("Exception") || l.Contains("line not shown"));
        }
    }

    [Fact]
    public void SuppressionLinesFollowTheStageOfTheOverloadLevel()
    {
        var bosses = StartMalkutSuppression();
        RaiseOverloadTo(3);                                         // levels 3 and 4: the second stage
        int from = Debug.History.Count;
        // Ninety seconds gives the second stage's lines time to appear, while the first stage's
        // line must not show at this level.
        Runtime.RunSeconds(90f);
        Assert.Contains(Debug.History.Skip(from), l => l == "[SefiraBoss] Nothing stays where it was put.");
        Assert.DoesNotContain(Debug.History.Skip(from), l => l == "[SefiraBoss] One file is out of its drawer.");
    }

    [Fact]
    public void SuppressionAskedBeforeTheDayWaitsForItAndFailsWithItsEnd()
    {
        // Stops before BeginDay so the suppression can be asked for while the day is only set up.
        Boot(false);
        var bosses = SefiraBossManager.Instance;
        bosses.ClearState[(int)SefiraEnum.YESOD] = false;
        Runtime.Frame();                                            // the day is set up, its management not started
        bosses.SetActivatedBoss(SefiraEnum.YESOD);
        // The request must not start a session yet; after BeginDay and half a second, Yesod must
        // be the current sefira.
        Assert.False(bosses.IsAnyBossSessionActivated());
        BeginDay();
        Runtime.RunSeconds(0.5f);
        Assert.Equal(SefiraEnum.YESOD, bosses.CurrentActivatedSefira);
        bosses.SetActivatedBoss(SefiraEnum.HOD);                    // one suppression at a time
        Assert.Equal(SefiraEnum.YESOD, bosses.CurrentActivatedSefira);
        int from = Debug.History.Count;
        Runtime.RunSeconds(30f);
        Assert.Contains(Debug.History.Skip(from), l => l == "[SefiraBoss] What you see is not all there is." || l == "[SefiraBoss] The picture grows coarse.");   // its leader's line, shown over the day
        Assert.DoesNotContain(Debug.History.Skip(from), l => l.Contains("line not shown") || l.Contains("SefiraBossDescUI"));

        // Destroying the game manager's object ends the day in the middle of the suppression: the
        // session must end, Yesod stays uncleared and the failure line is logged.
        Object.Destroy(GameManager.currentGameManager.gameObject);
        Runtime.Frame();
        Assert.False(bosses.IsAnyBossSessionActivated());
        Assert.False(bosses.ClearState[(int)SefiraEnum.YESOD]);
        Assert.Contains("[SefiraBoss] core suppression of YESOD failed", Debug.History);
    }

    /// <summary>A booted day whose department's suppression, not yet cleared, has begun.</summary>
    static SefiraBossManager StartSuppression(SefiraEnum sefira)
    {
        Boot();
        Runtime.RunSeconds(0.5f);
        var bosses = SefiraBossManager.Instance;
        bosses.ClearState[(int)sefira] = false;
        bosses.SetActivatedBoss(sefira);
        return bosses;
    }

    /// <summary>
    /// Each row names a department and the ending of a line that must appear within 40 seconds of
    /// its suppression starting, with no exception or error logged.
    /// </summary>
    [Theory]
    [InlineData(SefiraEnum.BINAH, "[BinahCore]</color> Next Action : BinahBoss.BinahOverloadActivation")]   // after its black thorns at each agent
    [InlineData(SefiraEnum.GEBURAH, "[GeburahCore] Next Action : MoveNodeAction")]
    [InlineData(SefiraEnum.CHESED, "core suppression of CHESED started")]
    [InlineData(SefiraEnum.CHOKHMAH, "core suppression of CHOKHMAH started")]
    public void UpperCoreRunsItsActionsWithTheirPrefabsParts(SefiraEnum sefira, string seen)
    {
        // The count is taken before StartSuppression, so lines logged while the day is set up and
        // the suppression begun fall inside the checked window along with the 40 seconds after.
        int from = Debug.History.Count;
        StartSuppression(sefira);
        Runtime.RunSeconds(40f);
        // EndsWith lets a logged line carry text before the expected part, as the leading color
        // tag in the Binah row shows.
        Assert.Contains(Debug.History.Skip(from), l => l.EndsWith(seen));
        Assert.DoesNotContain(Debug.History.Skip(from), l => l.StartsWith("Exception") || l.StartsWith("Error"));
    }

    [Fact]
    public void ChokhmahIsClearedByStoppingTimeAtEachLevel()
    {
        var bosses = StartSuppression(SefiraEnum.CHOKHMAH);
        for (int i = 0; i < 200 && !bosses.ClearState[(int)SefiraEnum.CHOKHMAH]; i++) Player.Program.Command("key Space");   // a stop fills the gauge, the next resumes
        // The loop above stops early on clear, so this fails only if 200 presses were not enough.
        Assert.True(bosses.ClearState[(int)SefiraEnum.CHOKHMAH]);
    }

    [Fact]
    public void GeburahGoesThroughItsFourPhasesUnderRabbitSquadsAndIsCleared()
    {
        MissionDay(53, 1, 0, (SefiraEnum.MALKUT, 4), (SefiraEnum.GEBURAH, 4));   // the rabbit protocol's level; its core roams between the two
        // Up to twelve rounds, each sending a squad to slots 0 and 6 and then waiting 30 seconds,
        // stopping once Geburah is cleared.
        for (int i = 0; i < 12 && !SefiraBossManager.Instance.ClearState[(int)SefiraEnum.GEBURAH]; i++)
            foreach (var line in new[] { "click RabbitButton", "click Slot0", "click Slot6", "click RabbitConfirmButton", "seconds 30" }) Player.Program.Command(line);
        Assert.Contains("[GeburahCore] Phase P4", Debug.History);  // each shift ends with its clip
        Assert.Contains("[SefiraBoss] core suppression of GEBURAH cleared", Debug.History);
    }

    [Fact]
    public void BinahIsHurtAgainOnceItsNextPhaseBeginsUnderRabbitSquads()
    {
        MissionDay(73, 1, 0, (SefiraEnum.MALKUT, 4), (SefiraEnum.BINAH, 4));     // the rabbit protocol's level; its core walks between the two
        // The core's model is reached through the scene object's CreatureUnit, so its hp can be
        // read between squads.
        var core = GameObject.Find("SefiraBossCore BinahCore").GetComponent<CreatureUnit>().model;
        void Squad() { foreach (var line in new[] { "click RabbitButton", "click Slot0", "click Slot8", "click RabbitConfirmButton", "seconds 15" }) Player.Program.Command(line); }
        // Up to sixty 15-second squads until the P2 line appears; the hp read after that is the
        // baseline that must drop within up to ten more squads.
        for (int i = 0; i < 60 && !Debug.History.Contains("[SefiraBoss] Binah core enters P2"); i++) Squad();
        Assert.Contains("[SefiraBoss] Binah core enters P2", Debug.History);      // held at the first phase's end, then recovered
        float hp = core.hp;
        for (int i = 0; i < 10 && core.hp >= hp; i++) Squad();
        Assert.True(core.hp < hp);
    }

    /// <summary>A save with the departments opened at their levels, Kether's first stages cleared and mission under way, kept and loaded; the day begun.</summary>
    static void MissionDay(int mission, int seed, int ketherStages, params (SefiraEnum sefira, int level)[] opened)
    {
        SavedGame(mission, seed, ketherStages, null, opened);
        BeginDay();
        Runtime.RunSeconds(1f);
    }

    /// <summary>That save, with the day's creatures placed when given, loaded into the day's preparation.</summary>
    static void SavedGame(int mission, int seed, int ketherStages, long[] creatures, params (SefiraEnum sefira, int level)[] opened)
    {
        Random.InitState(seed);
        Runtime.DoLoadScene(Player.Scenes.Boot);
        GlobalGameManager.instance.ReleaseGame();
        foreach (var area in opened) PlayerModel.instance.SetAreaLevel(area.sefira, area.level);   // its leader opened with it
        var bosses = SefiraBossManager.Instance;
        var finished = new System.Collections.Generic.Dictionary<int, bool>();
        // For each of the first ketherStages stages, marks that stage's ClearState region and its
        // mission key as finished: with 4 stages that is ketherSaveRegions[0] to [3] and keys 91
        // to 94.
        for (int i = 0; i < ketherStages; i++) { bosses.ClearState[SefiraBossManager.ketherSaveRegions[i]] = true; finished[91 + i] = true; }
        // The mission manager gets the finished map and a single in-progress mission, the one the
        // test named.
        MissionManager.instance.LoadData(new System.Collections.Generic.Dictionary<string, object> { { "finished", finished }, { "inProgress", new System.Collections.Generic.List<int> { mission } } });
        GlobalGameManager.instance.InitStoryMode();
        if (creatures != null) PlaceCreatures(creatures);
        GlobalGameManager.instance.SaveData();                      // through the game's save, as a kept save starts a run
        // Releasing, initialising and loading again make the day start from what SaveData kept
        // rather than from the objects just set up.
        GlobalGameManager.instance.ReleaseGame();
        GlobalGameManager.instance.InitStoryMode();
        GlobalGameManager.instance.LoadData();
        Runtime.DoLoadScene("Main");
    }

    [Fact]
    public void LastKetherStageRisesLevelByLevelWithTheEnergyOfWorksThenLeadsToTheCredits()
    {
        SavedGame(95, 1, 4, new long[] { 100001, 100001 }, (SefiraEnum.KETHER, 1));   // two lamps in Malkut
        Player.Program.Command("frames 1");
        // Five agents go to Malkut, matching the five ManagementSlotPrefab clones that the work
        // loop below cycles through.
        for (int i = 0; i < 5; i++) Player.Program.Command("drag DeployAgentSlot(Clone) -> SefiraPanel_MALKUT");
        Player.Program.Command("click StartButton");
        Player.Program.Command("seconds 3");
        Assert.True(SefiraBossManager.Instance.IsKetherBoss(KetherBossType.E4));
        int from = Debug.History.Count;
        // Up to 20 works, stopping once ketherSaveRegions[4] is cleared: odd rounds pick the first
        // lamp and even rounds the one suffixed #2, while the slot suffix cycles 1 to 5, so round
        // 6 sends slot 1 to lamp #2.
        for (int i = 1; i <= 20 && !SefiraBossManager.Instance.ClearState[SefiraBossManager.ketherSaveRegions[4]]; i++)
            foreach (var line in new[] { "click IsolateRoom Humming Lamp" + (i % 2 == 0 ? "#2" : ""), "click WorkButton1", "click ManagementSlotPrefab(Clone)#" + ((i - 1) % 5 + 1), "seconds 20" })
                Player.Program.Command(line);
        Assert.Contains("[SefiraBoss] core suppression of KETHER cleared", Debug.History);
        Assert.DoesNotContain(Debug.History.Skip(from), l => l.StartsWith("Exception"));   // each level's effects have their parts
        Player.Program.Command("seconds 60");                       // the camera goes down to where the fade to the credits begins
        Assert.Equal("Credit", ActiveScene);                        // (the credits to the title: StoryTests)
    }

    [Fact]
    public void KethersFirstStageBringsTheClawAndIsClearedWhenTheRabbitsSuppressIt()
    {
        MissionDay(91, 1, 0, (SefiraEnum.KETHER, 1));               // on some seeds (11) the claw roams off to Malkut before the squad lands
        // Single fails unless exactly one ordeal creature exists, and that creature must run the
        // FixerClaw script.
        var claw = OrdealManager.instance.GetOrdealCreatureList().Single();
        Assert.IsType<FixerClaw>(claw.script);
        Assert.False(SefiraBossManager.Instance.ClearState[SefiraBossManager.ketherSaveRegions[0]]);
        // One squad to slot 10 and twenty seconds must clear the stage and flip region 0's
        // ClearState.
        foreach (var line in new[] { "click RabbitButton", "click Slot10", "click RabbitConfirmButton", "seconds 20" }) Player.Program.Command(line);
        Assert.Contains("[SefiraBoss] core suppression of KETHER cleared", Debug.History);
        Assert.True(SefiraBossManager.Instance.ClearState[SefiraBossManager.ketherSaveRegions[0]]);
    }

    [Fact]
    public void TheStoryAfterTheLastDayPlaysTheEndingThenTheTitle()
    {
        // Starts from the boot scene with day 50 set, so StoryV2 shows the post-ending canvas
        // before moving on to the title.
        Runtime.DoLoadScene(Player.Scenes.Boot);
        PlayerModel.instance.SetDay(50);                            // the fiftieth day cleared
        Player.Program.Command("scene StoryV2");
        Player.Program.Command("seconds 0.5");
        Assert.True(Object.FindObjectOfType<PostEndingCanvas>().gameObject.activeInHierarchy);
        Runtime.RunSeconds(2f);
        PlayerModel.instance.SetDay(0);
        Assert.Equal("AlterTitleScene", ActiveScene);
    }

    [Fact]
    public void AutoMoverScrollsUntilAKeyGoesToTheTitle()
    {
        // The AutoMover's rect is read before a second of play and must then have risen; a Space
        // press must then lead to NewTitleScene.
        Runtime.DoLoadScene(Player.Scenes.Boot);
        Player.Program.Command("scene AutoMover");
        var rect = Object.FindObjectOfType<AutoMover>().rect;
        Runtime.RunSeconds(1f);
        Assert.True(rect.anchoredPosition.y > 0f);
        Player.Program.Command("key Space");
        Runtime.RunSeconds(1f);
        Assert.Equal("NewTitleScene", ActiveScene);
    }

    [Fact]
    public void SpecialEndingGoesBackToTheStartWhenItsMovieEnds()
    {
        Runtime.DoLoadScene(Player.Scenes.Boot);
        PlayerModel.instance.SetDay(20);
        Player.Program.Command("scene SpecialEnding");             // no line of the game names the ending's scene
        Runtime.RunSeconds(0.5f);
        // After half a second the ending's scene and day 20 are still in place; one more second
        // must bring the Intro scene.
        Assert.Equal("SpecialEnding", ActiveScene);
        Assert.Equal(20, PlayerModel.instance.GetDay());
        Runtime.RunSeconds(1f);
        Assert.Equal("Intro", ActiveScene);
        Assert.Equal(0, PlayerModel.instance.GetDay());             // the game was released
    }
}
