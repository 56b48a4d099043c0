/*
 * Manages one deployable staff card, from setup through drag and drop to hover and click. Init
 * binds the model, hooks drag start, registers for deploy resets and routes scrolling to the
 * deploy list. A drag hides the card's controls and portrait while a floating portrait follows the
 * pointer. Its drop result calls OnDropEnd, and a cancel destroys that portrait. Hover enlarges
 * the card and opens the info window, and exit undoes this.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class DeployAgentSlot : MonoBehaviour, IDraggableObject, IDeployResetCalled
{
    /// <summary>
    /// Set only by Init. Everything else reads it through Model, so Init must run before any drag
    /// or hover.
    /// </summary>
    [NonSerialized] private AgentModel _model;
    public AgentSlotUI ui;
    public Drag drag;
    public GameObject ActiveControl;
    public RectTransform ScaleAnchor;

    /// <summary>
    /// Latest floating portrait from GenDraggedObject. OnCanceled destroys it and clears this
    /// reference.
    /// </summary>
    private DraggedObject _dragged;
    public ScrollExchanger scrollReciever;
    private string draggedPortraitSrc = "UIComponent/FloatingPortrait";

    public AgentModel Model { get { return _model; } }
    public RectTransform RectTransform { get { return GetComponent<RectTransform>(); } }
    public AudioClipPlayer AgentSound { get { return DeployUI.instance.GetComponent<AudioClipPlayer>(); } }

    public void Init(AgentModel model)
    {
        _model = model;
        ui.SetUI(model);
        drag.SetBeginEvent(OnDragStart);
        Registration();

        SetAnchorScale(1);
        // messageReceiver is assigned before MessageRecieveInit is called. The scrollRect comes
        // from the same deploy list.
        scrollReciever.messageReceiver = DeployUI.instance.agentList;
        scrollReciever.MessageRecieveInit();
        scrollReciever.scrollRect = DeployUI.instance.agentList.scrollRect;
    }

    public void OnDragStart()
    {
        ActiveControl.SetActive(false);
        ui.SetPortrait(false);
    }

    /// <summary>
    /// Loads a new prefab on every call and adds a DraggedObject if the prefab has none. Model is
    /// passed as the only param so the drop side can read it.
    /// </summary>
    public GameObject GenDraggedObject(string name)
    {
        GameObject dragObject = Prefab.LoadPrefab(draggedPortraitSrc);
        FloatingPortraitScript portrait = dragObject.GetComponent<FloatingPortraitScript>();
        _dragged = dragObject.GetComponent<DraggedObject>();
        if (_dragged == null)
        {
            _dragged = dragObject.AddComponent<DraggedObject>();
        }
        _dragged.dragOrigin = this;
        dragObject.name = name;
        portrait.Init(Model);
        dragObject.transform.localScale = Vector3.one;
        _dragged.SetParams(new object[] { Model });

        _dragged.dropEvent = OnDropEnd;
        return dragObject;
    }

    public void OnEndDrag()
    {
        ActiveControl.SetActive(true);
        ui.SetPortrait(true);
    }

    public void OnCanceled()
    {
        if (_dragged != null)
        {
            Destroy(_dragged.gameObject);
            _dragged = null;
        }
        drag.OnManualEnd();
    }

    public DraggedObject GetDraggingObject()
    {
        return _dragged;
    }

    /// <summary>
    /// When state is true, the agent is deployed through the list. When false, the slot is set back
    /// to full opacity. The drag is ended manually in both cases.
    /// </summary>
    public void OnDropEnd(Drop drop, bool state)
    {
        if (state)
        {
            DeployUI.instance.agentList.DeployAgent(Model);
        }
        else
        {
            ui.setter.CanvasGroup.alpha = 1;
        }
        if (drag != null)
        {
            drag.OnManualEnd();
        }
    }

    public void OnClickPanel(int i) { }

    public void OnClickEquipment(int i) { }

    public void Registration()
    {
        DeployUI.instance.RegistDeployReset(this);
    }

    public void DeployResetCalled()
    {
        SetAnchorScale(1);
    }

    public void OnEnterPortrait()
    {
        AgentInfoWindow.CreateWindow(Model, false);
        SetAnchorScale(1.1f);

        ui.SetOutline(true);
        RectTransform.SetAsLastSibling();

        AgentSound.OnPlayInList(0);

        ui.SetColor(DeployUI.instance.UIOverlayColor);
    }

    public void OnExitPortrait()
    {
        // The overlay is cleared only when the window is visible and of NORMAL type, so other
        // window types stay open.
        if (AgentInfoWindow.currentWindow.IsEnabled && AgentInfoWindow.currentWindow.WindowType == AgentInfoWindow.AgentInfoWindowType.NORMAL)
        {
            AgentInfoWindow.currentWindow.OnClearOverlay();
        }
        SetAnchorScale(1);

        ui.SetOutline(false);
        ui.SetColor(DeployUI.instance.UIDefaultFill);
    }

    private void OnEnable()
    {
        ui.SetOutline(false);
        SetAnchorScale(1);
    }

    public void OnClickPortrait()
    {
        // The cast to object compares references and bypasses any overloaded ==. Clicking the
        // pinned agent unpins it, and clicking any other agent pins it.
        if ((object)AgentInfoWindow.currentWindow.PinnedAgent == (object)Model)
        {
            AgentInfoWindow.currentWindow.UnPinCurrentAgent();
        }
        else
        {
            AgentInfoWindow.currentWindow.PinCurrentAgent();
        }
        AgentSound.OnPlayInList(1);
    }

    public void Equip() { }

    /// <summary>
    /// z stays 1. For example, hover passes 1.1 for 110% width and height, and a reset passes 1.
    /// </summary>
    public void SetAnchorScale(float factor)
    {
        ScaleAnchor.localScale = new Vector3(factor, factor, 1);
    }

    public void DeployColorSetted(Color c)
    {
        ui.SetNormalColor(c);
    }

    private void Start()
    {
        ui.InitNotice();
    }

    private void OnDestroy()
    {
        ui.DestroyNotice();
    }

}
