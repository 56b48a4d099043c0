using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts from an empty engine, with the player's scene table installed and its own run
/// folder for written files.
/// </summary>
public abstract class GameTest : IDisposable
{
    protected readonly string RunDir = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));

    protected GameTest()
    {
        Environment.SetEnvironmentVariable("GAME_RUN_DIR", RunDir);
        Runtime.Reset();
        UnityEngine.Random.InitState(Seed);   // the same draws on every run, as the player's `seed N`
        Player.Scenes.Install();
    }

    /// <summary>The engine's seed for each test (GAME_TEST_SEED tries the suite under other draws).</summary>
    static readonly int Seed = int.Parse(Environment.GetEnvironmentVariable("GAME_TEST_SEED") ?? "1");

    public void Dispose()
    {
        Runtime.Reset();
        if (Directory.Exists(RunDir)) Directory.Delete(RunDir, true);
    }

    /// <summary>Makes a root object with one component, wired as a scene holds it.</summary>
    protected static T Root<T>() where T : Component => (T)Player.Scenes.CreateRoot(typeof(T));

    /// <summary>The scene's window of type T, else one made as the scene holds a window.</summary>
    protected static T SceneWindow<T>() where T : Component => UnityEngine.Object.FindObjectOfType<T>() ?? (T)Player.Scenes.CreateRoot(typeof(RectTransform), typeof(T));

    /// <summary>
    /// The preparation phase from the player's input, for the tests of the day's other jobs: each
    /// spare agent is dragged onto the open departments in turn (a full one refuses), then the
    /// start button begins the day.
    /// </summary>
    public static void BeginDay()
    {
        Player.Program.Command("frames 1");
        var open = DeployUI.instance.sefiraList.sefiraPanels.Select(p => p.script.Sefira).Where(s => s != null && s.openLevel > 0).ToArray();
        for (int i = DeployUI.instance.agentList.agentList.Count - 1, next = 0; i >= 0; i--)
            Player.Program.Command("drag DeployAgentSlot(Clone)#" + (i + 1) + " -> SefiraPanel_" + open[next++ % open.Length].sefiraEnum);
        Player.Program.Command("click StartButton");
    }

    /// <summary>
    /// The story between days from the player's input (its sample: lines, a choice, its answer), then the
    /// expansion, where Malkut is raised a level, and the day loads.
    /// </summary>
    public static void PlayStoryToTheDay()
    {
        foreach (var line in new[] { "seconds 3", "click dialogueUI", "seconds 3", "click dialogueUI", "seconds 2", "click Option1", "seconds 4", "click dialogueUI", "seconds 1", "click ExpandPanel_MALKUT", "seconds 1", "click ConfirmButton", "seconds 8" })
            Player.Program.Command(line);
    }

    /// <summary>
    /// A new story game from the boot scene, the engine's draws seeded, with the day's creatures
    /// placed as a saved game holds them; its day's scene not yet loaded.
    /// </summary>
    protected static void NewGame(int seed, params long[] creatures)
    {
        UnityEngine.Random.InitState(seed);
        Runtime.DoLoadScene(Player.Scenes.Boot);
        Runtime.Frame();
        GlobalGameManager.instance.ReleaseGame();   // the game's models outlive a test
        GlobalGameManager.instance.InitStoryMode();
        PlaceCreatures(creatures);
    }

    /// <summary>
    /// The day's creatures as a saved game holds them: the types given, one a room in order, and
    /// the day's draw already made (set after InitStoryMode, before the day's scene loads).
    /// </summary>
    protected static void PlaceCreatures(params long[] ids)
    {
        var creatures = new System.Collections.Generic.List<System.Collections.Generic.Dictionary<string, object>>();
        foreach (var id in ids)
            creatures.Add(new System.Collections.Generic.Dictionary<string, object> { ["metadataId"] = id, ["room"] = "Malkut-isolate-" + (creatures.Count + 1) + "-0" });
        CreatureManager.instance.LoadData(new System.Collections.Generic.Dictionary<string, object> { ["lastGeneratedDay"] = 0, ["creatures"] = creatures });
    }

    /// <summary>The event creatures the scene shows (their views).</summary>
    protected static System.Collections.Generic.List<EventCreatureModel> EventCreatures() => UnityEngine.Object.FindObjectsOfType<CreatureUnit>().Select(u => u.model).OfType<EventCreatureModel>().ToList();

    protected static string ActiveScene => UnityEngine.SceneManagement.SceneManager.GetActiveScene().name;
}

/// <summary>Tests of a day given by its number, started from a new game through the player's scene.</summary>
public abstract class DayNumberTest : GameTest, IDisposable
{
    /// <summary>The day number outlives the engine's reset: the next test starts from the first day again.</summary>
    void IDisposable.Dispose()
    {
        PlayerModel.instance.SetDay(0);
        RandomEventManager.instance.UpdateDay();
        Dispose();
    }

    protected static void StartDay(int day)
    {
        Runtime.DoLoadScene(Player.Scenes.Boot);
        GlobalGameManager.instance.ReleaseGame();   // a new game: no creature or agent left from another
        PlayerModel.instance.SetDay(day);
        Player.Program.Command("scene Main");
        Player.Program.Command("seconds 0.5");
        BeginDay();
    }
}
