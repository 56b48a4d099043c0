// The maximum observation dialogue, run from a day of the player's Main scene.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>Maximum observation: the dialogue a creature offers when a work on it ends.</summary>
public class ObservationTests : GameTest
{
    /// <summary>The first day from the Main scene: an agent's work on the lamp ends, yes to the check that opens,
    /// and a click on the arrow for each page until the choices show and take clicks; the pages read.</summary>
    static List<string> WorkOnTheLampToTheChoices()
    {
        NewGame(1, 100001);
        Runtime.DoLoadScene("Main");
        Runtime.RunSeconds(1f);
        BeginDay();
        AgentManager.instance.GetAgentList()[0].SetInvincible(true);
        // No check is open yet: its yes is hidden with it, so a click on it finds nothing.
        Assert.False(MaxObservation.instance.OverlayText[0].gameObject.activeInHierarchy);
        foreach (var line in new[] { "click CheckText0", "click IsolateRoom Humming Lamp", "click WorkButton1", "click ManagementSlotPrefab(Clone)", "seconds 30", "click CheckText0", "seconds 1.5" })
            Player.Program.Command(line);
        var pages = new List<string> { MaxObservation.instance.descTextBox.text };
        Player.Program.Command("click arrow");
        pages.Add(MaxObservation.instance.descTextBox.text);
        Player.Program.Command("click arrow");   // past the last page: the choices
        Player.Program.Command("seconds 1.5");   // the choices' click delay
        return pages;
    }

    [Fact]
    public void WorkEndOpensTheCheckAndTheRightAnswerRaisesTheObservationLevel()
    {
        Assert.Equal(new[] { "The lamp hums one low note, over and over.", "When the room falls quiet, the hum falls quiet with it." }, WorkOnTheLampToTheChoices());
        var observation = MaxObservation.instance;
        Assert.Equal("Keep the room quiet while working.", observation.selectBox[0].text);
        Player.Program.Command("click Select0");
        Assert.Equal(1, CreatureManager.instance.GetCreatureList().Single().GetObservationLevel());
        Assert.False(observation.Root.activeSelf);
        Assert.False(observation.CurrentTime.gameObject.activeInHierarchy);   // its clock goes with it
        // The armour it opens shows no block, nor the block's text, in the creature's record.
        Player.Program.Command("click CreatureLayer/IsolateRoom Humming Lamp/ClickNameArea");
        Assert.False(CreatureInfoWindow.CurrentWindow.equipRoot.ArmorSlot.BlockText.gameObject.activeInHierarchy);
    }

    [Fact]
    public void WrongAnswerLeadsToItsPageThenEndsLeavingTheObservationLevel()
    {
        WorkOnTheLampToTheChoices();
        var observation = MaxObservation.instance;
        Player.Program.Command("click Select1");
        Assert.Equal("The hum turns sharp, and the lamp goes dark.", observation.descTextBox.text);
        Assert.True(observation.Root.activeSelf);
        Player.Program.Command("click arrow");   // past the wrong answer's last page: the dialogue ends as a failure
        Assert.Equal(0, CreatureManager.instance.GetCreatureList().Single().GetObservationLevel());
        Assert.False(observation.Root.activeSelf);
        Assert.Empty(GlobalGameManager.instance.sceneDataSaver.maxObservedCreauture);
    }
}
