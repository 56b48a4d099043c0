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
        return CreatureManager.instance.GetCreatureList()[0];
    }

    /// <summary>The research window with its panels' drags wired onto the panels, as the scene holds them.</summary>
    static ResearchWindow ResearchWindowOnCanvas()
    {
        var deploy = WindowBuilder.FindOrCreate<DeployUI>();
        if (Drag.FindInParents<Canvas>(deploy.gameObject) == null) deploy.gameObject.AddComponent<Canvas>();
        var window = deploy.researchWindow;
        window.Init(SefiraEnum.MALKUT);
        foreach (var p in window.panels) p.dragScript.eventTarget = p.gameObject;
        Runtime.Frame();
        return window;
    }

    static PointerEventData Pointer(GameObject dragged, float x) =>
        new PointerEventData(EventSystem.current) { pointerDrag = dragged, position = new Vector2(x, 100f) };

    [Fact]
    public void AResearchPanelDraggedOntoTheSlotIsChosenAndStaysLifted()
    {
        StartDay();
        var window = ResearchWindowOnCanvas();
        var panel = window.panels[0];
        var drag = panel.dragScript;
        drag.delta = 100f;

        var data = Pointer(drag.gameObject, 100f);
        ExecuteEvents.Execute(drag.gameObject, data, ExecuteEvents.beginDragHandler);
        // Under the threshold (9 < 100 squared pixels) nothing is lifted yet.
        data.position = new Vector2(103f, 100f);
        ExecuteEvents.Execute(drag.gameObject, data, ExecuteEvents.dragHandler);
        Assert.False(window.IsDragging);
        data.position = new Vector2(110f, 100f);
        ExecuteEvents.Execute(drag.gameObject, data, ExecuteEvents.dragHandler);
        Assert.True(window.IsDragging);
        Assert.False(panel.ActiveControl.activeSelf);
        var copy = panel.GetDraggingObject();
        Assert.NotNull(copy);

        ExecuteEvents.Execute(window.dropTarget.gameObject, data, ExecuteEvents.dropHandler);
        ExecuteEvents.Execute(drag.gameObject, data, ExecuteEvents.endDragHandler);
        Runtime.Frame();
        Assert.Same(panel.CurrentModel, window.SelectedItem);
        Assert.False(window.IsDragging);
        Assert.False(panel.ActiveControl.activeSelf);
        Assert.True(copy == null);
    }

    [Fact]
    public void APanelLetGoOffTheSlotIsPutBackAndNothingIsChosen()
    {
        StartDay();
        var window = ResearchWindowOnCanvas();
        var panel = window.panels[1];
        var drag = panel.dragScript;
        drag.delta = 0f;

        // The drop target lights up only while a drag passes over it, and is set back on leaving.
        var slot = window.dropTarget;
        slot.containter = WindowBuilder.Part<Image>(slot.transform, "Frame");
        slot.containter.color = Color.white;
        slot.highlightEffect = true;
        slot.gameObject.SetActive(false);
        slot.gameObject.SetActive(true);
        ExecuteEvents.Execute(slot.gameObject, Pointer(null, 0f), ExecuteEvents.pointerEnterHandler);
        Assert.Equal(Color.white, slot.containter.color);

        var data = Pointer(drag.gameObject, 100f);
        ExecuteEvents.Execute(drag.gameObject, data, ExecuteEvents.beginDragHandler);
        Assert.True(window.IsDragging);
        ExecuteEvents.Execute(slot.gameObject, data, ExecuteEvents.pointerEnterHandler);
        Assert.Equal(slot.highlightColor, slot.containter.color);
        ExecuteEvents.Execute(slot.gameObject, data, ExecuteEvents.pointerExitHandler);
        Assert.Equal(Color.white, slot.containter.color);

        ExecuteEvents.Execute(drag.gameObject, data, ExecuteEvents.endDragHandler);
        Assert.Null(window.SelectedItem);
        Assert.False(window.IsDragging);
        Assert.True(panel.ActiveControl.activeSelf);
    }
}
