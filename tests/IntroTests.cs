/*
 * Checks the boot scene's intro timing by playing timed player input lines and reading which scene
 * is active afterward.
 */
using UnityEngine;
using Xunit;

/// <summary>The intro of the boot scene plays, then the title scene comes.</summary>
public class IntroTests : GameTest
{
    static void Play(params string[] lines)
    {
        foreach (var line in lines) Player.Program.Command(line);
    }

    [Fact]
    public void IntroIgnoresClicksInItsLockedTimesAndLoadsTitleAfterTwelveSeconds()
    {
        Runtime.DoLoadScene(Player.Scenes.Boot);
        // Clicks at 1 and 6 seconds leave the boot scene showing at 11.5 seconds; one more second
        // passes twelve.
        Play("seconds 1", "key Mouse0", "seconds 5", "key Mouse0", "seconds 5.5");
        Assert.Equal(Player.Scenes.Boot, ActiveScene);
        Play("seconds 1");
        Assert.Equal("NewTitleScene", ActiveScene);
    }

    [Fact]
    public void ClicksSkipBothScreens()
    {
        Runtime.DoLoadScene(Player.Scenes.Boot);
        // Clicks at 2.5 and 5.1 seconds reach the title by 6.3 seconds, long before twelve.
        Play("seconds 2.5", "key Mouse0", "seconds 2.6", "key Mouse0", "seconds 1.2");
        Assert.Equal("NewTitleScene", ActiveScene);
    }
}
