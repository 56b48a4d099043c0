/*
 * Manages one agent seat on a department panel, from which the player can drag an agent out or
 * double-click to remove it. SetModel fills the seat, and SetPanelState switches between the
 * filled, empty and locked views, enabling dragging only when the seat is filled. Dragging builds
 * a floating portrait whose drop callback, OnDropEnd, records where it landed. OnEndDrag then asks
 * the panel to remove the agent, with or without adding it back to the list, or restores the view
 * when nothing is to be removed.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class DeploySefiraAgentSlot : MonoBehaviour, IDraggableObject
{
    public AgentSlotUI ui;
    bool _activaed = false;
    [NonSerialized] AgentModel _model;
    DraggedObject _dragged;
    string draggedPortraitSrc = "UIComponent/FloatingPortrait";
    [NonSerialized] public SefiraPanel panel;
    public RectTransform CharacterPanel, EmptyPanel, LockedPanel;
    public Drag dragScript;
    /// <summary>
    /// Set when a drag object is built and cleared when the drop lands on this slot's own panel; it
    /// decides whether OnEndDrag removes the agent.
    /// </summary>
    bool _remove = false;
    /// <summary>
    /// Set when another target accepts the drop; removal then uses the panel call that does not add
    /// the agent back to the list.
    /// </summary>
    bool _panelDropped = false;
    bool _isDragging = false;
    string emptyDesc = "EMPTY";
    string lockDesc = "LOCKED";
    /// <summary>
    /// Position passed to the panel's remove calls; it is -1 until assigned.
    /// </summary>
    public int index = -1;

    public bool IsActivated { get { return _activaed; } }

    public AgentModel Model { get { return _model; } }

    public void SetActive(bool state)
    {
        _activaed = state;
    }

    /// <summary>
    /// panel must be set first, because the normal color is read from it.
    /// </summary>
    public void SetModel(AgentModel model)
    {
        _model = model;
        ui.SetUI(_model);
        ui.SetNormalColor(panel.SefiraColor);
        SetActive(true);
        SetPanelState(PanelState.FILLED);
    }

    public PanelState GetPanelState()
    {
        return _currentState;
    }

    PanelState _currentState = PanelState.EMPTY;
    public enum PanelState
    {
        FILLED, EMPTY, LOCKED
    }
    public void SetPanelState(PanelState state)
    {
        _currentState = state;
        switch(state)
        {
            case PanelState.FILLED:
                CharacterPanel.gameObject.SetActive(true);
                EmptyPanel.gameObject.SetActive(false);
                LockedPanel.gameObject.SetActive(false);
                dragScript.enabled = true;
                break;
            case PanelState.EMPTY:
                // Clearing the model makes the hover sound and the click handling skip an empty
                // seat.
                _model = null;
                CharacterPanel.gameObject.SetActive(false);
                EmptyPanel.gameObject.SetActive(true);
                LockedPanel.gameObject.SetActive(false);
                dragScript.enabled = false;
                break;
            case PanelState.LOCKED:
                ui.InverseColor();
                CharacterPanel.gameObject.SetActive(false);
                EmptyPanel.gameObject.SetActive(false);
                LockedPanel.gameObject.SetActive(true);
                dragScript.enabled = false;
                break;
        }
    }

    void Start()
    {
        dragScript.SetBeginEvent(OnDragStart);
        ui.InitNotice();
    }

    private void OnDestroy()
    {
        ui.DestroyNotice();
    }

    public void ResetModel()
    {
        SetActive(false);
    }

    /// <summary>
    /// Shows the empty view at once, as if the agent had been lifted, and clears hover; OnEndDrag
    /// puts the view back if the agent is not removed.
    /// </summary>
    public void OnDragStart()
    {
        _isDragging = true;
        EmptyPanel.gameObject.SetActive(true);
        CharacterPanel.gameObject.SetActive(false);
        OnPointerExit();
    }

    /// <summary>
    /// Reuses the prefab's DraggedObject component or adds one, then passes Model as the only drag
    /// parameter. Building the object marks the agent for removal unless OnDropEnd clears the mark.
    /// </summary>
    public GameObject GenDraggedObject(string name)
    {
        GameObject gen = Prefab.LoadPrefab(draggedPortraitSrc);
        FloatingPortraitScript script = gen.GetComponent<FloatingPortraitScript>();
        _dragged = gen.GetComponent<DraggedObject>();

        if(_dragged == null)
        {
            _dragged = gen.AddComponent<DraggedObject>();
        }
        _dragged.dragOrigin = this;
        gen.name = name;
        script.Init(Model);
        gen.transform.localScale = Vector3.one;
        _dragged.SetParams(new object[1]{Model});
        _dragged.dropEvent = OnDropEnd;
        _remove = true;
        return gen;
    }

    /// <summary>
    /// If nothing is marked for removal, the filled view is restored. Otherwise a drop on another
    /// target removes the agent without adding it to the list, and any other drop removes it
    /// normally. Both flags are reset for the next drag.
    /// </summary>
    public void OnEndDrag()
    {
        _isDragging = false;
        if(_dragged != null)
        {
            Destroy(_dragged.gameObject);
            _dragged = null;
        }
        if(_remove)
        {
            _remove = false;
            if(_panelDropped)
            {
                panel.OnRemoveAgent_NotAddToList(index);
            }
            else
            {
                panel.OnRemoveAgent(index);
            }
            _panelDropped = false;
        }
        else
        {
            EmptyPanel.gameObject.SetActive(false);
            CharacterPanel.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Destroys the floating portrait and ends the drag through the drag script.
    /// </summary>
    public void OnCanceled()
    {
        if (_dragged != null)
        {
            Destroy(_dragged.gameObject);
            _dragged = null;
        }
        dragScript.OnManualEnd();
    }

    public DraggedObject GetDraggingObject()
    {
        return _dragged;
    }

    /// <summary>
    /// A drop on this slot's own panel cancels the removal; an accepted drop on any other target
    /// marks it as a panel drop.
    /// </summary>
    public void OnDropEnd(Drop drop, bool state)
    {
        if (drop == panel.dropScript)
        {
            _remove = false;
        }
        else if(state == true && drop != null)
        {
            _panelDropped = true;
        }
    }

    public void OnPointerEnter()
    {
        if (_isDragging == true) return;
        panel.OnAgentSlotEnter(this);
        if (Model != null)
        {
            DeployUI.instance.GetComponent<AudioClipPlayer>().OnPlayInList(0);
        }
    }

    public void OnPointerExit()
    {
        panel.OnAgentSlotExit(this);
    }

    /// <summary>
    /// Ignored unless the seat is filled. A double click unpins the agent if pinned and removes it
    /// from the panel. A single click toggles pinning in the info window and plays sound 1.
    /// </summary>
    public void OnPointerClick(BaseEventData bData)
    {
        if (GetPanelState() != PanelState.FILLED) return;
        PointerEventData data = bData as PointerEventData;
        if(_isDragging == true)
        {
            dragScript.OnManualEnd();
        }
        if(data.clickCount >= 2)
        {
            if(AgentInfoWindow.currentWindow.PinnedAgent == Model)
            {
                AgentInfoWindow.currentWindow.UnPinCurrentAgent();
            }
            panel.OnRemoveAgent(index);
            OnPointerExit();
        }
        else
        {
            if (AgentInfoWindow.currentWindow.PinnedAgent == Model)
            {
                AgentInfoWindow.currentWindow.UnPinCurrentAgent();
            }
            else
            {
                AgentInfoWindow.currentWindow.PinCurrentAgent();
            }

            if (Model != null)
            {
                DeployUI.instance.GetComponent<AudioClipPlayer>().OnPlayInList(1);
            }
        }

    }
}
