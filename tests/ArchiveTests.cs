using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>Story archive: the day buttons from the user's clicks.</summary>
public class ArchiveTests : GameTest
{
    [Fact]
    public void TheArchiveReplaysAnUnlockedDayAndRefusesALockedOne()
    {
        Runtime.DoLoadScene(Player.Scenes.Boot);
        Runtime.Frame();
        // The progress kept across games: the first day is unlocked.
        GlobalEtcDataModel.instance.unlockedMaxDay = 1;
        int logged = Debug.History.Count;
        Player.Program.Command("scene StoryViewer");
        Player.Program.Command("frames 2");
        Assert.DoesNotContain(Debug.History.Skip(logged), l => l.StartsWith("Exception"));
        var viewer = StoryViewer.Controller;

        // The second day is locked: its button plays nothing.
        Player.Program.Command("click DayTextUnit_Day(Clone)#2");
        Player.Program.Command("seconds 1");
        Assert.True(viewer.ActiveControl.activeSelf);
        Assert.Equal("", viewer.DayCountText.text);

        Player.Program.Command("click DayTextUnit_Day(Clone)");
        Player.Program.Command("seconds 3");
        Assert.False(viewer.ActiveControl.activeSelf);
        Assert.Equal("Day 1", viewer.DayCountText.text);
        Assert.Equal("Good morning, manager. Today's work is about to begin.", viewer.storyUI.dialogueUI.dialogueDisplay.GetComponent<UnityEngine.UI.Text>().text.Replace("\n", ""));
    }
}
