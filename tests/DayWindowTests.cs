/*
 * Drives the game through the player's text commands (mouse moves, key presses, clicks on named
 * objects, timed waits) and checks the windows a day opens: agent and creature info, the creature
 * codex, the global bullet window, the options menu and the manual, plus equipment made from a
 * creature's record. Most tests begin with StartDay, which reloads the boot scene, resets story
 * mode with one placed creature and starts the day in Main, so each test works on fresh models.
 * Assertions find objects by scene name or path and read manager singletons, so renaming an object
 * in the scene breaks them.
 */
using System;
using System.Linq;
using GlobalBullet;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>Info windows, bullets, options, manual: the day's windows from the player's input.</summary>
public class DayWindowTests : GameTest
{
    /// <summary>
    /// Passes each line to the player's command interpreter, one call at a time in the order given,
    /// so a wait such as "seconds 1" separates the steps that need time.
    /// </summary>
    static void Play(params string[] lines)
    {
        foreach (var line in lines) Player.Program.Command(line);
    }

    /// <summary>The first day from the boot scene, with the creature that has a special attack (Paper Crane).</summary>
    static void StartDay()
    {
        Runtime.DoLoadScene(Player.Scenes.Boot);
        // The boot scene gets five frames to start up before the game manager is released and
        // reset.
        Play("frames 5");
        GlobalGameManager.instance.ReleaseGame();   // the game's models outlive a test, not a run
        GlobalGameManager.instance.InitStoryMode();
        PlaceCreatures(100002);
        // The second of play lets Main finish loading before BeginDay runs.
        Play("scene Main", "seconds 1");
        BeginDay();
    }

    /// <summary>
    /// GameObject.Find sees only active objects, so a hidden or misnamed target gives null and
    /// GetComponent throws instead of returning empty text.
    /// </summary>
    static string TextOf(string name) => GameObject.Find(name).GetComponent<Text>().text;

    /// <summary>
    /// GetComponentsInChildren skips inactive children by default, so only the texts currently
    /// shown are listed; the manual test relies on this to tell one page from the next.
    /// </summary>
    static string[] Shown(Component window) => Array.ConvertAll(window.GetComponentsInChildren<Text>(), t => t.text);

    /// <summary>Points at an agent's view, as the mouse does, and presses the left button.</summary>
    static void ClickUnit(AgentModel agent)
    {
        // Array.Find returns null when no view belongs to the agent, and the next line then
        // throws.
        var view = Array.Find(UnityEngine.Object.FindObjectsOfType<AgentUnit>(), u => u.model == agent);
        // The click position comes from the main camera's current view, so it lands where the
        // agent is drawn at that moment.
        Vector3 screen = Camera.main.WorldToScreenPoint(view.transform.position);
        // Invariant formatting keeps a dot as the decimal mark (512.5, not 512,5) whatever the
        // machine's culture, so the command parses the same everywhere.
        Play(FormattableString.Invariant($"mouse {screen.x} {screen.y}"), "key Mouse0");
    }

    [Fact]
    public void AnAgentsWindowAndACreaturesRecordOpenAndASectionIsBoughtOnce()
    {
        StartDay();
        var agent = AgentManager.instance.GetAgentList()[0];
        ClickUnit(agent);
        // Clicking the unit pins that agent in the agent window.
        Assert.Same(agent, AgentInfoWindow.currentWindow.PinnedAgent);
        Assert.Equal(agent.GetUnitName(), TextOf("AgentInfoWindow/normalRoot/AgentName"));

        // The room's name area opens the record; the creature's special attack has its row.
        var creature = CreatureManager.instance.GetCreatureList()[0];
        Play("click CreatureLayer/IsolateRoom Paper Crane/ClickNameArea");
        var record = CreatureInfoWindow.CurrentWindow;
        Assert.True(record.IsEnabled);
        Assert.Same(creature, record.CurrentModel);
        Assert.Equal("R", record.escapeRoot.GetComponentInChildren<CreatureInfo.CreatureInfoEscapePatternSlot>().Label.text);

        // With no LOB the stat section is refused; with its cost it is bought, once.
        Play("click CreatureInfoWindow/normalRoot/statRoot/Open");
        // The first click comes with the day's starting money, and the section stays closed.
        Assert.False(creature.observeInfo.GetObserveState("stat"));
        MoneyModel.instance.money = 7;
        Play("click CreatureInfoWindow/normalRoot/statRoot/Open");
        Assert.True(creature.observeInfo.GetObserveState("stat"));
        // Buying the section takes 5 of the 7 LOB: 7 - 5 = 2.
        Assert.Equal(2, MoneyModel.instance.money);
        // A second click on a section already bought charges nothing, so the money stays at 2.
        Play("click CreatureInfoWindow/normalRoot/statRoot/Open");
        Assert.Equal(2, MoneyModel.instance.money);

        // A click on the background closes both windows.
        Play("click Background");
        Assert.False(record.IsEnabled);
        Assert.False(AgentInfoWindow.currentWindow.IsEnabled);
    }

    [Fact]
    public void TheRecordsCodexListsTheFacilitysTypesAndASlotOpensItsTypesRecord()
    {
        NewGame(1, 100002, 100001);
        Play("scene Main", "seconds 1");
        BeginDay();
        Play("click CreatureLayer/IsolateRoom Paper Crane/ClickNameArea");
        var slots = CreatureInfo.CreatureInfoCodex.Codex.GetComponentsInChildren<CreatureInfo.CreatureInfoCodexSlot>();
        // Assert.Equal on arrays compares element by element, so the codex must list the two types
        // in exactly this order.
        Assert.Equal(new[] { "F-02-102", "T-01-101" }, Array.ConvertAll(slots, s => s.Text.text));
        // The "#2" suffix picks the second object of that name, here the second slot.
        Play("click CodexSlot(Clone)#2");
        Assert.Equal("T-01-101", TextOf("OverlayName"));
        // Another type's record is shown with no creature instance behind it, so the window has no
        // current model.
        Assert.True(CreatureInfoWindow.IsCurrentModelNull());
        Assert.Equal("Humming Lamp", TextOf("CreatureInfoWindow/normalRoot/statRoot/Name"));
    }

    [Fact]
    public void ABulletIsFiredAtAClickedAgentUntilNoneAreLeft()
    {
        StartDay();
        var agent = AgentManager.instance.GetAgentList()[0];
        // With hp at 1 the heal cannot be capped by maxHp, so its full size shows.
        agent.hp = 1f;
        Play("click BulletRECOVER_HP");
        ClickUnit(agent);
        // The bullet heals a quarter of maxHp, checked to three decimals: with maxHp 20, hp goes
        // from 1 to 6.
        Assert.Equal(1f + agent.maxHp * 0.25f, agent.hp, 3);
        Assert.Equal("9/10", TextOf("GlobalBulletWindow/remainText"));
        Assert.NotEmpty(EffectLayer.currentLayer.GetComponentsInChildren<GlobalBulletEffect>());

        // Nine more shots use up the remaining nine of ten bullets.
        for (int i = 0; i < 9; i++) ClickUnit(agent);
        Assert.Equal("0/10", TextOf("GlobalBulletWindow/remainText"));
        agent.hp = 1f;
        // With no bullets left the click heals nothing and the count stays at zero.
        ClickUnit(agent);
        Assert.Equal(1f, agent.hp);
        Assert.Equal(0, GlobalBulletWindow.CurrentWindow.remainBullet);
    }

    [Fact]
    public void TheEscapeMenusOptionsChangeTheLanguageOfTheTextsShown()
    {
        StartDay();
        // Escape pauses the game and opens the menu holding the option and manual buttons.
        Play("key Escape");
        Assert.Equal(GameState.PAUSE, GameManager.currentGameManager.state);
        Play("click OptionButton");
        Assert.True(OptionUI.Instance.ActiveControl.activeSelf);
        Assert.Equal("English", TextOf("OptionUI/ActiveControl/LanguageDropdown/Label"));
        // The volume sliders stand where the music is.
        Assert.Equal(BgmManager.instance.currentBgmVolume, GameObject.Find("BGMSlider").GetComponent<Slider>().value);
        Assert.Equal(BgmManager.instance.currentMasterVolume, GameObject.Find("MASTERSlider").GetComponent<Slider>().value);
        // A click on a slider sets the volume at the point clicked, its middle.
        Play("click BGMSlider");
        // The new volume reaches both the playing audio source and the saved scene data.
        Assert.Equal(0.5f, BgmManager.instance.source.volume, 3);
        Assert.Equal(0.5f, GlobalGameManager.instance.sceneDataSaver.currentBgmVolume, 3);
        Play("click MASTERSlider");
        Assert.Equal(0.5f, AudioListener.volume, 3);
        // AudioListener.volume is global and outlives the test, so it is put back to full.
        AudioListener.volume = 1f;

        // The item's label is built from the localized text, so the click matches whatever the
        // current language calls the low setting.
        Play("click TextureDropdown", "click Item 2: " + LocalizeTextDataModel.instance.GetText("Option_Texture_Low"));
        Assert.Equal(2, GameSettingModel.instance.GetCurrentTextureQuality());
        // The list starts at the screen's own size, so the first size can be chosen.
        Play("click ResolutionDropdown", "click Item 0: 1280x720");
        Assert.Equal(1280, Screen.width);
        Play("click ResolutionDropdown", "click Item 2: 1920x1080");

        Play("click LanguageDropdown", "click Item 1: 한국어");
        Assert.Equal("kr", GlobalGameManager.instance.language);
        Assert.Equal("한국어", TextOf("OptionUI/ActiveControl/LanguageDropdown/Label"));
        Assert.Equal("Arial", GameObject.Find("OptionUI/ActiveControl/LanguageDropdown/Label").GetComponent<Text>().font.name);   // in its language's title font (the font data's)
        // Escape closes the options so the room can be clicked, and the record then shows its
        // labels in the chosen language.
        Play("key Escape", "click CreatureLayer/IsolateRoom Paper Crane/ClickNameArea");
        Assert.Equal("보통", TextOf("CreatureInfoWindow/normalRoot/escapeRoot/DefenseType0"));
        // English is restored because the other tests compare English texts.
        Play("key Escape", "click OptionButton", "click LanguageDropdown", "click Item 0: English");
        Assert.Equal("en", GlobalGameManager.instance.language);
    }

    [Fact]
    public void TheManualOpensFromTheEscapeMenuTurnsAPageAndClosesOnEscape()
    {
        StartDay();
        Play("key Escape", "click ManualButton");
        var manual = ManualUI.Instance;
        Assert.True(manual.IsActivated);
        // DoesNotContain compares whole strings, so this checks that no single text on the first
        // page is exactly that heading.
        Assert.DoesNotContain("Starting a work", Shown(manual));
        Play("key RightArrow");
        Assert.Contains("Starting a work", Shown(manual));
        // One Escape both closes the manual and ends the pause that the first Escape began.
        Play("key Escape");
        Assert.False(manual.IsActivated);
        Assert.Equal(GameState.PLAYING, GameManager.currentGameManager.state);
    }

    [Fact]
    public void TheStoryScreensOptionButtonOpensTheManualAndTheDayHasItsOwn()
    {
        Runtime.DoLoadScene(Player.Scenes.Boot);
        // On the story screen the option button opens the manual directly, with no escape menu in
        // between.
        Play("frames 5", "scene StoryV2", "seconds 1", "click OptionButton");
        Assert.True(ManualUI.Instance.IsActivated);
        Play("scene Main", "seconds 1");
        BeginDay();
        Play("key Escape", "click ManualButton");
        Assert.True(ManualUI.Instance.IsActivated);
        // After Main loads, ManualUI.Instance refers to the manual in Main, not the one left from
        // the story screen.
        Assert.Equal("Main", ManualUI.Instance.gameObject.scene.name);
    }

    /// <summary>The weapon and armour the preparation's inventory gives are made from the record, for their cost.</summary>
    [Fact]
    public void TheWeaponAndArmourAreMadeFromTheRecordInThePreparationForTheirCost()
    {
        // The inventory singleton is swapped out through reflection on its private static field.
        var stock = typeof(InventoryModel).GetField("_instance", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static);
        object others = stock.GetValue(null);
        stock.SetValue(null, null);   // other tests' gear stays theirs
        // The finally block puts the saved inventory back even when an assertion fails.
        try
        {
            Runtime.DoLoadScene(Player.Scenes.Boot);
            Play("frames 5");
            GlobalGameManager.instance.ReleaseGame();
            GlobalGameManager.instance.InitStoryMode();
            PlaceCreatures(100018);
            // Dragging the slot onto Malkut's panel deploys an agent before the record is opened.
            Play("scene Main", "seconds 1", "drag DeployAgentSlot(Clone) -> SefiraPanel_MALKUT");
            MoneyModel.instance.money = 2;   // Butterfly's weapon and armour cost 1 each, less than the first day's reward
            Play("click CreatureLayer/IsolateRoom Butterfly/ClickNameArea", "click WeaponMake", "click ArmorMake", "click Background");
            // Each item costs 1, so the 2 LOB fall to 0 once both are made.
            Assert.Equal(0, MoneyModel.instance.money);
            // The ids are sorted, so the check does not depend on the order in which the two items
            // were made.
            Assert.Equal(new[] { 200017, 300017 }, InventoryModel.Instance.GetAllEquipmentList().Select(e => e.metaInfo.id).OrderBy(id => id));
        }
        finally
        {
            stock.SetValue(null, others);
        }
    }
}
