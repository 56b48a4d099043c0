/*
 * Runs the preparation phase of a new game's first day from player input: each test boots,
 * releases any earlier game, starts story mode and loads Main, where the day waits in STOP while
 * agents are deployed. Drags move agents between DeployUI's spare list and the department panels;
 * clicks drive the hire and customize window, the research window and the inventory. Results are
 * read from the Sefira agent lists, AgentManager, MoneyModel and the agents' stats and gear.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;
using static Player.Program;

/// <summary>Deployment, hiring, research, inventory: the preparation phase of Main, from the player's input.</summary>
public class PreparationTests : GameTest
{
    /// <summary>A new game's first day, in its preparation phase.</summary>
    static void Preparation()
    {
        Command("scene " + Player.Scenes.Boot);
        // Releasing first leaves InitStoryMode to start a new game rather than keep one an earlier
        // test left behind.
        GlobalGameManager.instance.ReleaseGame();
        GlobalGameManager.instance.InitStoryMode();
        Command("scene Main");
        Command("seconds 1");
    }

    static void Drag(string from, string onto) => Command("drag " + from + " -> " + onto);

    static Sefira Malkut => SefiraManager.instance.GetSefira(SefiraEnum.MALKUT);

    [Fact]
    public void AgentsDeployedByTheUserStartTheDay()
    {
        Preparation();
        // The day stays stopped until the start button is clicked.
        Assert.Equal(GameState.STOP, GameManager.currentGameManager.state);
        Assert.Empty(Malkut.agentList);
        Assert.Equal(5, DeployUI.instance.agentList.agentList.Count);

        // Each drag takes the first spare slot, so two drags move two agents and the spare list
        // goes from 5 to 3.
        Drag("DeployAgentSlot(Clone)", "SefiraPanel_MALKUT");
        Drag("DeployAgentSlot(Clone)", "SefiraPanel_MALKUT");
        Assert.Equal(2, Malkut.agentList.Count);
        Assert.Equal(3, DeployUI.instance.agentList.agentList.Count);

        Command("click StartButton");
        Assert.Equal(GameState.PLAYING, GameManager.currentGameManager.state);
        Assert.False(DeployUI.instance.canvas.gameObject.activeSelf);
        // Only the two deployed agents have a department once the day runs.
        Assert.Equal(2, AgentManager.instance.GetAgentList().Count(a => a.GetCurrentSefira() != null));
        Assert.Equal(2, Malkut.agentList.Count);
    }

    [Fact]
    public void AFullOrClosedDepartmentRefusesAndAnAgentDraggedOutGoesBackToTheSpareList()
    {
        Preparation();
        // The drop onto Yesod leaves it empty: in a new game the department refuses agents.
        Drag("DeployAgentSlot(Clone)", "SefiraPanel_YESOD");
        Assert.Empty(SefiraManager.instance.GetSefira(SefiraEnum.YESOD).agentList);
        for (int i = 0; i < 5; i++) Drag("DeployAgentSlot(Clone)", "SefiraPanel_MALKUT");
        Assert.Equal(SefiraPanel.maxAgentCount, Malkut.agentList.Count);

        Command("click HireButton");
        Command("click HireConfirmButton");
        // The full Malkut refuses the hired agent's drag, so it stays the only one on the spare
        // list.
        Drag("DeployAgentSlot(Clone)", "SefiraPanel_MALKUT");
        Assert.Equal(SefiraPanel.maxAgentCount, Malkut.agentList.Count);
        Assert.Single(DeployUI.instance.agentList.agentList);

        var agent = Malkut.agentList[0];
        // Dragging Malkut's first slot onto the deploy window takes that agent out of the
        // department.
        Drag("Slot0", "DeployUI");
        Assert.DoesNotContain(agent, Malkut.agentList);
        Assert.Null(agent.GetCurrentSefira());
        Assert.Contains(agent, DeployUI.instance.agentList.agentList);
        Command("click StartButton");
        Assert.Null(agent.GetUnit());   // the agent sent back is not in the day
    }

    [Fact]
    public void AHireIsPaidForItsRaisedStatsAndRefusedWithoutTheMoney()
    {
        Preparation();
        int agents = AgentManager.instance.GetAgentList().Count;
        Command("click HireButton");
        Command("click RPlus");
        Command("click RPlus");
        // Two R raises are priced at RCost[1] plus RCost[2], and the window's running cost must
        // match.
        int cost = Customizing.StatUI.RCost[1] + Customizing.StatUI.RCost[2];
        Assert.Equal(cost, Customizing.CustomizingWindow.CurrentWindow.CurrentCost);

        // One short of the cost: the confirm is refused and no agent is added.
        MoneyModel.instance.money = cost - 1;
        Command("click HireConfirmButton");
        Assert.Equal(agents, AgentManager.instance.GetAgentList().Count);

        // Another look is drawn; the hired agent wears the one last drawn.
        Command("click AppearanceButton");
        // The window shows no look of its own, so the one drawn is read from the window.
        var look = (Customizing.Appearance)typeof(Customizing.CustomizingWindow).GetField("_appearance", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(Customizing.CustomizingWindow.CurrentWindow);
        Assert.NotNull(look.FrontHair);
        Assert.NotNull(look.Eye_Def);
        MoneyModel.instance.money = cost;
        Command("click HireConfirmButton");
        Assert.Equal(0, MoneyModel.instance.money);
        var hired = AgentManager.instance.GetAgentList().Last();
        Assert.Equal(agents + 1, AgentManager.instance.GetAgentList().Count);
        // Two R raises bring the hire's fortitude to level 3.
        Assert.Equal(3, hired.fortitudeLevel);
        Assert.Contains(hired, DeployUI.instance.agentList.agentList);
        Assert.Same(look.FrontHair, hired.spriteData.FrontHair);
        Assert.Same(look.Eye_Def, hired.spriteData.Eye);
    }

    [Fact]
    public void TheSpareListShowsAHigherLevelAgentFirst()
    {
        Preparation();
        MoneyModel.instance.money = 100;
        Command("click HireButton");
        foreach (var stat in new[] { "RPlus", "RPlus", "WPlus", "WPlus" }) Command("click " + stat);
        Command("click HireConfirmButton");
        var hired = AgentManager.instance.GetAgentList().Last();
        // Two R and two W raises make the hire a level 2 agent.
        Assert.Equal(2, hired.level);
        // The list is sorted again as the next hire joins it, highest level first.
        Command("click HireButton");
        // The second hire is confirmed without raises; sorting on its arrival puts the level 2
        // agent at the head.
        Command("click HireConfirmButton");
        Assert.Same(hired, DeployUI.instance.agentList.agentList[0]);
    }

    [Fact]
    public void TheCustomizeButtonRaisesAStatOfTheAgentPinnedFromItsCard()
    {
        Preparation();
        int agents = AgentManager.instance.GetAgentList().Count;
        // Clicking a card's portrait pins its agent in the info window.
        Command("click CardPortrait");
        var agent = AgentInfoWindow.currentWindow.PinnedAgent;
        Assert.NotNull(agent);
        int level = agent.fortitudeLevel;
        // Opened from the pinned agent, the window's confirm raises that agent's stat instead of
        // hiring, so the agent count stays the same.
        Command("click Customizing");
        Command("click RPlus");
        MoneyModel.instance.money = 10;
        Command("click HireConfirmButton");
        Assert.Equal(level + 1, agent.fortitudeLevel);
        // One raise costs RCost[1]: from 10 money, 10 minus that is left.
        Assert.Equal(10 - Customizing.StatUI.RCost[1], MoneyModel.instance.money);
        Assert.Equal(agents, AgentManager.instance.GetAgentList().Count);
    }

    [Fact]
    public void AResearchIsChosenByDragDoneOnConfirmAndItsBonusReachesTheDepartmentsAgents()
    {
        Preparation();
        Drag("DeployAgentSlot(Clone)", "SefiraPanel_MALKUT");
        var agent = Malkut.agentList[0];
        int maxHp = agent.maxHp;
        Command("click ResearchButton");
        var research = DeployUI.instance.researchWindow;
        Assert.Equal("Reinforced Suits", research.panels[0].ResearchName.text);

        // Pointing at a panel lights the research slot up, until the pointer leaves it.
        var slot = research.dropTarget.containter;
        // The click leaves the pointer over the panel, which lights the slot; the next click, on
        // the research button, moves it off and the slot turns white again.
        Command("click ResearchPanel0");
        Assert.Equal(research.dropTarget.highlightColor, slot.color);
        Command("click ResearchButton");
        Assert.Equal(Color.white, slot.color);

        Drag("ResearchPanel0", "dropTarget");
        Assert.Equal("Reinforced Suits", research.SelectedName.text);
        // The research costs 1, so the one money is spent down to 0.
        MoneyModel.instance.money = 1;
        Command("click ResearchConfirmButton");
        Assert.Equal(0, MoneyModel.instance.money);
        // The bonus adds 10 max HP to the agent already deployed in Malkut.
        Assert.Equal(maxHp + 10, agent.maxHp);
        // Once done, the research leaves the list and the next one takes the first panel.
        Assert.Equal("Faster Work", research.panels[0].ResearchName.text);
    }

    [Fact]
    public void GearIsGivenAndTakenOffInTheInventoryOnBothTabs()
    {
        Preparation();
        Drag("DeployAgentSlot(Clone)", "SefiraPanel_MALKUT");
        var agent = Malkut.agentList[0];
        // Two pieces of gear are made before the window opens, so that each tab has a first row to
        // read.
        InventoryModel.Instance.CreateEquipment(3);
        InventoryModel.Instance.CreateEquipment(2);
        Command("click InventoryButton");
        var window = Inventory.InventoryUI.CurrentWindow;
        Assert.True(window.IsEnabled);

        // The first copy of the first kind on each tab (the row's first owner slot).
        Command("click AgentSlot0");
        Assert.Same(agent, window.CurrentSelectedAgent);
        var weapon = window.ItemController.listParent.GetComponentsInChildren<Inventory.InventorySlot>()[0].equipments[0];
        // Owner0 is the first owner slot of the first row; clicking it gives that copy to the
        // selected agent.
        Command("click Owner0");
        Assert.Same(weapon, agent.Equipment.weapon);
        Command("click ArmorTab");
        var armor = window.ItemController.listParent.GetComponentsInChildren<Inventory.InventorySlot>()[0].equipments[0];
        Command("click Owner0");
        Assert.Same(armor, agent.Equipment.armor);
        // A second click on the same owner slot takes the armour back off.
        Command("click Owner0");
        Assert.Null(agent.Equipment.armor);
        Command("click WeaponTab");
        Command("click Owner0");
        Assert.Null(agent.Equipment.weapon);
    }
}
