using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

/// <summary>Gear inventory, sacrifice roulette.</summary>
public class InventoryAndRouletteTests : GameTest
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

    /// <summary>The day's inventory, opened again once a new spear was made: the spear's row gains a slot for it.</summary>
    static Inventory.InventoryUI OpenInventory(out EquipmentModel spear, out Inventory.InventorySlot row)
    {
        StartDay();
        SceneWindow<DeployUI>();
        InventoryModel.Instance.CreateEquipment(3);
        Inventory.InventoryUI.CreateWindow().CloseWindow();
        spear = InventoryModel.Instance.CreateEquipment(3);
        var window = Inventory.InventoryUI.CreateWindow();
        row = System.Array.Find(window.ItemController.listParent.GetComponentsInChildren<Inventory.InventorySlot>(), s => s.Info.id == 3);
        return window;
    }

    [Fact]
    public void AFreeWeaponClickedInTheInventoryIsGivenToTheChosenAgent()
    {
        var window = OpenInventory(out var spear, out var row);
        var agentSlot = window.SefiraController.panels[0].slots[0];
        var agent = agentSlot.Model;
        Assert.True(PointerInput.Click(agentSlot.gameObject));
        Assert.Same(agent, window.CurrentSelectedAgent);

        var copySlot = row.ownerSlot[row.equipments.IndexOf(spear)];
        Assert.True(PointerInput.Click(copySlot.gameObject));
        Assert.Same(spear, agent.Equipment.weapon);
        Assert.Same(agent, spear.owner);
        Assert.Same(agent, copySlot.Model);
    }

    [Fact]
    public void AWornWeaponPassesToTheChosenAgentAndIsTakenOffByItsWearer()
    {
        var window = OpenInventory(out var spear, out var row);
        var slots = window.SefiraController.panels[0].slots;
        AgentModel first = slots[0].Model, second = slots[1].Model;
        var copySlot = row.ownerSlot[row.equipments.IndexOf(spear)];
        PointerInput.Click(slots[0].gameObject);
        PointerInput.Click(copySlot.gameObject);
        Assert.Same(spear, first.Equipment.weapon);

        // Another agent chosen: the copy is taken from its wearer and given to the chosen one.
        PointerInput.Click(slots[1].gameObject);
        PointerInput.Click(copySlot.gameObject);
        Assert.Same(second, spear.owner);
        Assert.Same(spear, second.Equipment.weapon);
        Assert.Null(first.Equipment.weapon);

        // The wearer's own copy clicked: it comes off.
        PointerInput.Click(copySlot.gameObject);
        Assert.Null(spear.owner);
        Assert.Null(second.Equipment.weapon);
        Assert.Null(copySlot.Model);

        // Choosing the same agent again clears the choice: a click on the gear then gives it to no one.
        PointerInput.Click(slots[1].gameObject);
        Assert.Null(window.CurrentSelectedAgent);
        PointerInput.Click(copySlot.gameObject);
        Assert.Null(spear.owner);
    }

    [Fact]
    public void CensoredsWorkSpinsTheRouletteWhoseChosenWalksToTheRoomAndIsEatenThenTheWorkWindowOpensAgain()
    {
        NewGame(1, 100019);
        Runtime.DoLoadScene("Main");
        Runtime.RunSeconds(0.5f);
        BeginDay();
        var game = GameManager.currentGameManager;
        var window = RouletteWindow.currentWindow;
        // Before the roulette opens its button is hidden with it: a click on it finds nothing to spin.
        foreach (var line in new[] { "click ConfirmButton", "seconds 1", "click IsolateRoom Censored", "click WorkButton3", "click ConfirmButton", "click ConfirmButton", "seconds 6" })
            Player.Program.Command(line);
        Assert.Equal(GameState.PAUSE, game.state);
        // The row left under the marker is the chosen one's, who gives up control to walk to the creature.
        var camera = UIActivateManager.instance.UICamera;
        var marker = RectTransformUtility.WorldToScreenPoint(camera, window.raycastObject.transform.position);
        var under = System.Array.FindAll(Object.FindObjectsOfType<RouletteItem>(), i => i.GetModel() != null && RectTransformUtility.RectangleContainsScreenPoint(i.rect, marker, camera));
        Assert.Single(under);
        var staff = new List<WorkerModel>(AgentManager.instance.GetAgentList());
        staff.AddRange(OfficerManager.instance.GetOfficerList());
        Assert.Equal(new[] { under[0].GetModel() }, staff.FindAll(w => w.unconAction is Uncontrollable_Censored));

        // Its walk closes the roulette, whose closing fades the filter out, and then the day goes on.
        Player.Program.Command("seconds 3");
        Assert.Equal(GameState.PLAYING, game.state);
        Assert.False(window.integrate.activeSelf);

        // Its animator's first clip sets it walking to the room, where the creature eats it; meanwhile the room opens no work.
        var chosen = (WorkerModel)under[0].GetModel();
        var start = chosen.GetMovableNode().GetCurrentViewPosition();
        Player.Program.Command("seconds 2");
        Assert.NotEqual(start, chosen.GetMovableNode().GetCurrentViewPosition());
        Player.Program.Command("click IsolateRoom Censored");
        Assert.False(CommandWindow.CommandWindow.CurrentWindow.WorkButton[0].gameObject.activeInHierarchy);
        Player.Program.Command("seconds 20");
        Assert.True(chosen.IsDead());
        Assert.False(chosen.GetWorkerUnit().gameObject.activeSelf);
        Player.Program.Command("click IsolateRoom Censored");
        Assert.True(CommandWindow.CommandWindow.CurrentWindow.WorkButton[0].gameObject.activeInHierarchy);
    }

    [Fact]
    public void TheCryingFetussRouletteSendsTheChosenToItsRoomWhereItIsEatenAndTheCryEnds()
    {
        NewGame(1, 100046);
        Runtime.DoLoadScene("Main");
        Runtime.RunSeconds(0.5f);
        BeginDay();
        var fetus = CreatureManager.instance.GetCreatureList()[0];
        fetus.SetQliphothCounter(0);   // it cries
        foreach (var line in new[] { "click IsolateRoom Nameless Fetus", "click ConfirmButton", "seconds 13" })
            Player.Program.Command(line);
        var chosen = Assert.Single(WorkerManager.instance.GetWorkerList(), w => w.unconAction is Uncontrollable_Fetus);
        var start = chosen.GetMovableNode().GetCurrentViewPosition();
        Player.Program.Command("seconds 2");
        Assert.NotEqual(start, chosen.GetMovableNode().GetCurrentViewPosition());

        // At the room the fetus picks it up and eats it, and its cry ends, its counter full again.
        Player.Program.Command("seconds 40");
        Assert.True(chosen.IsDead());
        Assert.False(chosen.GetWorkerUnit().gameObject.activeSelf);
        Assert.False(((NamelessFetus)fetus.script).animScript.animator.GetBool("Cry"));
        Assert.Equal(fetus.metaInfo.qliphothMax, fetus.qliphothCounter);
    }
}
