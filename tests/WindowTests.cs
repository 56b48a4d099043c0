/*
 * Tests windows used during a running day in Main. StartDay loads the boot scene, then Main, waits
 * half a second, begins the day and returns the first creature. The command-window test calls the
 * window's methods directly, while the research test clicks and drags through the player's command
 * interface.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>Research, command window: the windows of a running day.</summary>
public class WindowTests : GameTest
{
    static CreatureModel StartDay()
    {
        Runtime.DoLoadScene(Player.Scenes.Boot);
        Runtime.Frame();
        Runtime.DoLoadScene("Main");
        Runtime.RunSeconds(0.5f);
        BeginDay();
        return CreatureManager.instance.GetCreatureList()[0];
    }

    [Fact]
    public void CommandWindowStartsTheChosenWorkWithTheChosenAgentAndCloses()
    {
        var creature = StartDay();
        var agent = creature.sefira.agentList[0];
        var window = CommandWindow.CommandWindow.CreateWindow(CommandType.Management, creature);
        // The window lists every agent of the creature's department.
        Assert.Equal(creature.sefira.agentList.Count, window.GetAgents().Count);

        // No work chosen yet: the agent takes no order.
        window.OnAgentSelected(agent);
        Assert.Null(agent.currentSkill);

        window.OnWorkSelected(1);
        window.OnAgentSelected(agent);
        // With work 1 chosen, the agent's order takes that work's id and the creature as its
        // target, and the window closes.
        Assert.Equal(1L, agent.currentSkill.skillTypeInfo.id);
        Assert.Same(creature, agent.currentSkill.targetCreature);
        Assert.False(window.IsEnabled);

        // The creature is taken: a second agent's order for it is refused.
        var other = creature.sefira.agentList[1];
        // A new window for the same creature; a refused order leaves this one open.
        window = CommandWindow.CommandWindow.CreateWindow(CommandType.Management, creature);
        window.OnWorkSelected(2);
        window.OnAgentSelected(other);
        Assert.Null(other.currentSkill);
        Assert.True(window.IsEnabled);
    }


    [Fact]
    public void TheFasterWorkResearchShortensTheWorksOfTheDepartmentsAgents()
    {
        Runtime.DoLoadScene(Player.Scenes.Boot);
        Runtime.Frame();
        GlobalGameManager.instance.ReleaseGame();
        // A fresh story-mode game, so the preparation phase's deploy panel is available.
        GlobalGameManager.instance.InitStoryMode();
        Player.Program.Command("scene Main");
        Player.Program.Command("seconds 1");
        // Dragging a deploy slot onto Malkut's panel places the agent read on the next line.
        Player.Program.Command("drag DeployAgentSlot(Clone) -> SefiraPanel_MALKUT");
        var agent = SefiraManager.instance.GetSefira(SefiraEnum.MALKUT).agentList[0];
        int speed = agent.workSpeed;
        // The two researches together use up all 3, as the later check for 0 shows.
        MoneyModel.instance.money = 3;
        Player.Program.Command("click ResearchButton");
        for (int i = 0; i < 2; i++)   // the health research, then the work research it opens
        {
            Player.Program.Command("drag ResearchPanel0 -> dropTarget");
            Player.Program.Command("click ResearchConfirmButton");
        }
        Assert.Equal(0, MoneyModel.instance.money);
        // The work research raises the department agent's work speed by 10.
        Assert.Equal(speed + 10, agent.workSpeed);
    }
}
