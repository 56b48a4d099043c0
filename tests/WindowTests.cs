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

    [Fact]
    public void ResearchDroppedOnTheSlotIsPaidAndDoneOnConfirm()
    {
        StartDay();
        var window = SceneWindow<DeployUI>().researchWindow;
        window.Init(SefiraEnum.MALKUT);
        int offered = window.panels.Count(p => p.gameObject.activeSelf);
        var panel = window.panels[0];
        var item = panel.CurrentModel;

        // The panel let go on the research slot hands the slot its item.
        Assert.True(window.OnDropResearch(item));
        Assert.Same(item, window.SelectedItem);

        MoneyModel.instance.money = item.info.upgradeInfo.cost;
        Assert.True(window.OnClickConfirm());
        Assert.True(item.IsResearched);
        Assert.Equal(0, MoneyModel.instance.money);
        Assert.Equal(offered - 1, window.panels.Count(p => p.gameObject.activeSelf));
        Assert.False(window.OnClickConfirm());
    }
}
