/*
 * The view of a containment room: the creature's room sprite and its overlay filters (state,
 * special ability, escape), the damage flash, the work progress bar and work descriptions, the
 * counter and overload displays. Init binds it to the creature's view and lets the creature's
 * script dress the room. Clicking the room with the left button (or the one a tutorial step limits
 * it to, TargetClick; Middle is no limit) opens the work window of the creature (tool creatures get the tool window); clicking its name area opens its record.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Assets.Scripts.UI.Isolate;

public class IsolateRoom : MonoBehaviour, IPointerClickHandler
{
    /// <summary>
    /// Seconds the room stays dark after TurnOffRoomLight.
    /// </summary>
    public const float lightOffTime = 3f;

    /// <summary>
    /// Seconds the damage flash stays.
    /// </summary>
    public const float damageFlashTime = 0.5f;

    public SpriteRenderer RoomSpriteRenderer;
    public GameObject RoomLight;

    public IsolateFilter StateFilter;
    public IsolateFilter SkillFilter;
    public IsolateFilter EscapeFilter;
    public SpriteRenderer DamageFilter;

    public ProgressBar ProgressBar;
    public IsolateDescController descController;
    public GameObject CurrentWorkRoot;
    public GameObject CounterActiveControl;
    public Text CumlativeCubeCount;
    public GameObject overloadUI;

    public Canvas ClickIsolateArea;
    public Canvas ClickNameArea;
    public PointerEventData.InputButton TargetClick = PointerEventData.InputButton.Middle;

    private CreatureUnit _unit;
    private System.Collections.Generic.HashSet<int> _shownDesc = new System.Collections.Generic.HashSet<int>();

    public CreatureModel model
    {
        get { return _unit == null ? null : _unit.model; }
    }

    public void Init(CreatureUnit unit)
    {
        _unit = unit;
        if (descController != null)
        {
            descController.Init(this);
        }
        unit.model.script.RoomSpriteInit();
    }

    /// <summary>
    /// A second filter drawn like origin (same place and parent), for a creature's own overlay.
    /// </summary>
    public IsolateFilter AddFilter(IsolateFilter origin)
    {
        IsolateFilter filter = Instantiate(origin);
        filter.transform.SetParent(origin.transform.parent, false);
        filter.transform.localPosition = origin.transform.localPosition;
        filter.transform.localScale = origin.transform.localScale;
        filter.Activated = false;
        return filter;
    }

    public void TurnOffRoomLight()
    {
        if (RoomLight == null)
        {
            return;
        }
        RoomLight.SetActive(false);
        CancelInvoke("TurnOnRoomLight");
        Invoke("TurnOnRoomLight", lightOffTime);
    }

    /// <summary>
    /// Flashes the damage filter (whose sprite the caller chose for the damage type).
    /// </summary>
    public void OnDamageInvoked(DamageInfo damage)
    {
        if (DamageFilter == null)
        {
            return;
        }
        DamageFilter.gameObject.SetActive(true);
        CancelInvoke("HideDamageFilter");
        Invoke("HideDamageFilter", damageFlashTime);
    }

    private void HideDamageFilter()
    {
        DamageFilter.gameObject.SetActive(false);
    }

    /// <summary>
    /// Clears the work descriptions shown in the room.
    /// </summary>
    public void StopWorkDesc()
    {
        if (descController != null)
        {
            descController.Teriminate();
        }
        _shownDesc.Clear();
    }

    public void OnDescriptionUnitEnded(int textId)
    {
        _shownDesc.Remove(textId);
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        PointerEventData.InputButton button = TargetClick == PointerEventData.InputButton.Middle ? PointerEventData.InputButton.Left : TargetClick;
        if (eventData.button != button || model == null)
        {
            return;
        }
        GameObject pressed = eventData.pointerPressRaycast.gameObject;
        if (ClickNameArea != null && pressed != null && pressed.transform.IsChildOf(ClickNameArea.transform))
        {
            CreatureInfoWindow.CreateWindow(model);
            return;
        }
        CommandType type = model.metaInfo.creatureWorkType == CreatureWorkType.KIT ? CommandType.KitCreature : CommandType.Management;
        CommandWindow.CommandWindow.CreateWindow(type, model);
    }

    private void FixedUpdate()
    {
        if (model == null)
        {
            return;
        }
        if (CounterActiveControl != null)
        {
            CounterActiveControl.SetActive(model.script.HasRoomCounter() || model.script.GetQliphothCounterMax() > 0);
        }
        if (overloadUI != null)
        {
            overloadUI.SetActive(model.isOverloaded);
        }
        // The boxes the work under way has gathered so far.
        if (CumlativeCubeCount != null && model.currentSkill != null)
        {
            CumlativeCubeCount.text = model.currentSkill.successCount.ToString();
        }
    }
}
