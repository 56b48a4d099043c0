using UnityEngine;
using Xunit;

/// <summary>J2: the intro plays, then the title scene comes.</summary>
public class IntroTests : GameTest
{
    static void ClickAfter(float seconds)
    {
        Runtime.RunSeconds(seconds);
        Input.TapKey(KeyCode.Mouse0);
    }

    [Fact]
    public void IntroIgnoresClicksInItsLockedTimesAndLoadsTitleAfterTwelveSeconds()
    {
        Root<IntroPlayer>();
        ClickAfter(1f);
        ClickAfter(5f);
        Runtime.RunSeconds(5.5f);
        Assert.Equal("", ActiveScene);
        Runtime.RunSeconds(1f);
        Assert.Equal("NewTitleScene", ActiveScene);
    }

    [Fact]
    public void ClicksSkipBothScreens()
    {
        Root<IntroPlayer>();
        ClickAfter(2.5f);
        ClickAfter(2.6f);
        Runtime.RunSeconds(1.2f);
        Assert.Equal("NewTitleScene", ActiveScene);
    }
}
