/*
 * The view of an agent: a WorkerUnit with the agent's name panel and gauges (ui), its in-game
 * panel (agentUI), the icon shown while it is selected, and the hover overlay. Each frame the
 * panel shows the agent's state. Its click area takes the mouse's selection (UnitMouseEventManager).
 */
using UnityEngine;

public class AgentUnit : WorkerUnit, IMouseOnSelectListener, IMouseOnDragListener
{
    public const string defaultAnimator = "Agent";

    public AgentModel model;
    public AgentUnitUI ui;
    public InGameUI.AgentUI agentUI;
    public GameObject selectIcon;
    public GameObject overlay;

    /// <summary>
    /// Call while the object is inactive (see WorkerUnit).
    /// </summary>
    public void Init(AgentModel agent)
    {
        model = agent;
        Build(agent);
    }

    void Start()
    {
        ui.activateUI(model);
        agentUI.Init(model);
    }

    protected override void Update()
    {
        base.Update();
        if (model == null || model.IsDead())
        {
            return;
        }
        ui.setUIValue(model);
    }

    /// <summary>
    /// The agent's body stays where it is: the view no longer follows the walk, and the agent is
    /// no longer shown as selected.
    /// </summary>
    public void BlockMove()
    {
        blockMoving = true;
        OnUnselect();
    }

    /// <summary>
    /// Shows the weapon the agent holds now.
    /// </summary>
    public void OnChangeWeapon()
    {
        spriteSetter.UpdateBasicSpriteSet();
        spriteSetter.Reskin();
    }

    public void OnOverlayDisabled()
    {
        overlay.SetActive(false);
    }

    public bool IsSelectable()
    {
        return model != null && !model.IsDead();
    }

    public void OnSelect()
    {
        selectIcon.SetActive(true);
        // An agent out of the player's hands is clicked to be suppressed, as any worker is.
        base.OnSelect();
    }

    public void OnUnselect()
    {
        selectIcon.SetActive(false);
    }

    /// <summary>
    /// A box dragged on the map takes the agents in the player's hands; the icon shows while it covers one.
    /// </summary>
    public bool IsDragSelectable()
    {
        return IsSelectable() && !model.IsCrazy();
    }

    public void OnEnterDragArea()
    {
        selectIcon.SetActive(true);
    }

    public void OnExitDragArea()
    {
        selectIcon.SetActive(false);
    }

    /// <summary>
    /// Hides the selection icon (the agent is out of the player's hands).
    /// </summary>
    public void SelectIconDisable()
    {
        selectIcon.SetActive(false);
    }

    /// <summary>
    /// Shows the gift on the agent's body at its region, or hides it.
    /// </summary>
    public void SetGiftModel(EGOgiftModel gift, bool display)
    {
        EGOgiftAttachRegion region = EGOGiftRegionKey.GetRegion(gift.metaInfo.attachPos);
        SpriteRenderer renderer = spriteSetter.GetGiftPos(region).GetComponent<SpriteRenderer>();
        if (display)
        {
            renderer.sprite = WorkerSprite.WorkerSpriteManager.instance.GetAttachmentSprite(region, gift.metaInfo.sprite);
        }
        renderer.enabled = display;
    }

    /// <summary>
    /// The agent stops talking: the line on display is taken away.
    /// </summary>
    public void ShutUp()
    {
        showSpeech.ForcelyShutUp();
    }

    public override void DisableUI()
    {
        base.DisableUI();
        overlay.SetActive(false);
    }
}
