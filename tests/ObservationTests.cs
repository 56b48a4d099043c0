// The maximum observation dialogue, run from a day of the player's Main scene.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>J20 maximum observation: the dialogue a creature offers when a work on it ends.</summary>
public class ObservationTests : GameTest
{
    /// <summary>The first day from the Main scene; an agent works on its creature until the work ends.</summary>
    static CreatureModel WorkOnTheFirstCreature()
    {
        NewGame(1, 100001);
        Runtime.DoLoadScene("Main");
        Runtime.RunSeconds(1f);
        BeginDay();
        var creature = CreatureManager.instance.GetCreatureList().Single();
        var agent = AgentManager.instance.GetAgentList()[0];
        agent.SetInvincible(true);
        var window = CommandWindow.CommandWindow.CreateWindow(CommandType.Management, creature);
        window.OnWorkSelected(1);
        window.OnAgentSelected(agent);
        Runtime.RunSeconds(30f);
        return creature;
    }

    /// <summary>Yes to the check, then each page in turn until the choices show and take clicks.</summary>
    static List<string> ReadToTheChoices(MaxObservation observation)
    {
        observation.OnCheckYes();
        Runtime.RunSeconds(1.5f);   // the camera closes in; the first page shows on arrival
        var pages = new List<string> { observation.descTextBox.text };
        observation.Select(0);
        pages.Add(observation.descTextBox.text);
        observation.Select(0);   // past the last page: the choices
        Runtime.RunSeconds(1.5f);   // the choices' click delay
        return pages;
    }

    [Fact]
    public void WorkEndOpensTheCheckAndTheRightAnswerRaisesTheObservationLevel()
    {
        var creature = WorkOnTheFirstCreature();
        int level = creature.GetObservationLevel();
        var observation = MaxObservation.instance;
        Assert.True(observation.CheckSection.activeSelf);
        Assert.True(observation.Root.activeSelf);

        Assert.Equal(new[] { "The lamp hums one low note, over and over.", "When the room falls quiet, the hum falls quiet with it." }, ReadToTheChoices(observation));
        Assert.Equal("Keep the room quiet while working.", observation.selectBox[0].text);
        observation.Select(0);
        Assert.Equal(level + 1, creature.GetObservationLevel());
        Assert.False(observation.Root.activeSelf);
    }

    [Fact]
    public void WrongAnswerLeadsToItsPageThenEndsLeavingTheObservationLevel()
    {
        var creature = WorkOnTheFirstCreature();
        int level = creature.GetObservationLevel();
        var observation = MaxObservation.instance;
        ReadToTheChoices(observation);
        observation.Select(1);
        Assert.Equal("The hum turns sharp, and the lamp goes dark.", observation.descTextBox.text);
        Assert.True(observation.Root.activeSelf);
        observation.Select(0);   // past the wrong answer's last page: the dialogue ends as a failure
        Assert.Equal(level, creature.GetObservationLevel());
        Assert.False(observation.Root.activeSelf);
        Assert.Empty(GlobalGameManager.instance.sceneDataSaver.maxObservedCreauture);
    }
}
