using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>J11 research, J13 command window: the windows of a running day.</summary>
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
        Assert.Equal(creature.sefira.agentList.Count, window.GetAgents().Count);

        // No work chosen yet: the agent takes no order.
        window.OnAgentSelected(agent);
        Assert.Null(agent.currentSkill);

        window.OnWorkSelected(1);
        window.OnAgentSelected(agent);
        Assert.Equal(1L, agent.currentSkill.skillTypeInfo.id);
        Assert.Same(creature, agent.currentSkill.targetCreature);
        Assert.False(window.IsEnabled);

        // The creature is taken: a second agent's order for it is refused.
        var other = creature.sefira.agentList[1];
        window = CommandWindow.CommandWindow.CreateWindow(CommandType.Management, creature);
        window.OnWorkSelected(2);
        window.OnAgentSelected(other);
        Assert.Null(other.currentSkill);
        Assert.True(window.IsEnabled);
    }

}
