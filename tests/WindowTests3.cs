using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

/// <summary>J44 UI infrastructure (drag and drop, window slots, overlapped clicks), J12 gear inventory, J22 sacrifice roulette.</summary>
public class WindowTests3 : GameTest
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

    /// <summary>A window that takes a screen position, as the icon windows do.</summary>
    class SlottedWindow : IActivatableObject
    {
        public int closed;
        public void Close() => closed++;
        public void Activate() { }
        public void Deactivate() { }
        public void OnEnter() { }
        public void OnExit() { }
        public void UIActivateInit() { }
        public void OnUIAreaClick(BaseEventData eventData) { }
    }

    [Fact]
    public void ClickingTheBackgroundClosesTheOpenWindowsUnlessThePointerIsOverOne()
    {
        var creature = StartDay();
        var ui = Root<UIActivateManager>();
        var background = new GameObject("Background");
        var trigger = background.AddComponent<EventTrigger>();
        var entry = new EventTrigger.Entry { eventID = EventTriggerType.PointerClick };
        entry.callback.AddListener(ui.OnClickBackGround);
        trigger.triggers.Add(entry);

        // One window a position: a second one there closes the first.
        SlottedWindow first = new SlottedWindow(), second = new SlottedWindow(), lower = new SlottedWindow();
        ui.Activate(first, ActivatableObjectPos.RIGHTUPPER);
        ui.Activate(second, ActivatableObjectPos.RIGHTUPPER);
        ui.Activate(lower, ActivatableObjectPos.LEFTLOWER);
        Assert.Equal(1, first.closed);
        Assert.Equal(0, second.closed);

        // The pointer is over a window: a left click on the background leaves everything open.
        var command = CommandWindow.CommandWindow.CreateWindow(CommandType.Management, creature);
        ui.OnEnter(second);
        Assert.True(PointerInput.Click(background));
        Assert.Equal(0, second.closed + lower.closed);
        Assert.True(command.IsEnabled);

        ui.OnExit();
        PointerInput.Click(background);
        Assert.Equal(1, second.closed);
        Assert.Equal(1, lower.closed);
        Assert.False(command.IsEnabled);

        // A right click, and the notice that hides the interface, close the positioned windows even over one.
        ui.OnEnter(second);
        PointerInput.Click(background, PointerEventData.InputButton.Right);
        Assert.Equal(2, second.closed);
        Notice.instance.Send(NoticeName.TurnOffUI);
        Assert.Equal(3, lower.closed);
    }

    static OverlappedUIElement Element(Transform canvas, string name, List<string> selected)
    {
        var go = new GameObject(name);
        go.AddComponent<RectTransform>().SetParent(canvas, false);
        go.AddComponent<Image>();
        var element = go.AddComponent<OverlappedUIElement>();
        element.onSelected.AddListener(() => selected.Add(name));
        return element;
    }

    [Fact]
    public void RepeatedClicksOnOneSpotSelectEachOverlappedElementInTurn()
    {
        new GameObject("EventSystem").AddComponent<EventSystem>();
        var manager = Root<OverlappedUIManager>();
        var canvas = new GameObject("Canvas");
        canvas.AddComponent<RectTransform>();
        canvas.AddComponent<GraphicRaycaster>();
        var selected = new List<string>();
        var room = Element(canvas.transform, "Room", selected);
        var off = Element(canvas.transform, "Disabled", selected);
        var creature = Element(canvas.transform, "Creature", selected);
        off.isEnabled = false;
        Runtime.Frame();

        // The topmost first, then the one under it (the disabled one is passed over), then round again.
        for (int i = 0; i < 4; i++) PointerInput.Click(creature.gameObject);
        Assert.Equal(new[] { "Creature", "Room", "Creature", "Room" }, selected);

        // A click at another spot starts a new round from what is under the pointer there.
        room.GetComponent<RectTransform>().anchoredPosition = new Vector2(300f, 0f);
        selected.Clear();
        PointerInput.Click(room.gameObject);
        PointerInput.Click(creature.gameObject);
        Assert.Equal(new[] { "Room", "Creature" }, selected);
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
        foreach (var line in new[] { "click IsolateRoom Censored", "click WorkButton3", "click ConfirmButton", "click ConfirmButton", "seconds 6" })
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
