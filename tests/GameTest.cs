using System;
using System.IO;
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
        Player.Scenes.Install();
    }

    public void Dispose()
    {
        Runtime.Reset();
        if (Directory.Exists(RunDir)) Directory.Delete(RunDir, true);
    }

    /// <summary>Makes a root object with one component, wired as a scene holds it.</summary>
    protected static T Root<T>() where T : Component => (T)Player.Scenes.CreateRoot(typeof(T));

    /// <summary>The scene's window of type T, else one made as the scene holds a window.</summary>
    protected static T SceneWindow<T>() where T : Component => UnityEngine.Object.FindObjectOfType<T>() ?? (T)Player.Scenes.CreateRoot(typeof(RectTransform), typeof(T));

    protected static string ActiveScene => UnityEngine.SceneManagement.SceneManager.GetActiveScene().name;
}
