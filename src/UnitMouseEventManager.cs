/*
 * The mouse on the units of the map: which units are under the pointer (entering and leaving them
 * tells them so), and which are selected. A left click selects the first selectable unit under the
 * pointer, or clears the selection on empty ground; a selected agent is shown, pinned, in the agent
 * window. From empty ground the held button drags a box: the units in it that take a drag
 * (IMouseOnDragListener) are told as it covers and leaves them, and are selected where it is let go.
 * A creature's script may block these default clicks for a while (DefaultClickBlocked).
 */
using System.Collections.Generic;
using UnityEngine;

public class UnitMouseEventManager : MonoBehaviour
{
    private static UnitMouseEventManager _instance;

    public static UnitMouseEventManager instance
    {
        get { return _instance; }
    }

    /// <summary>
    /// The pulse a clicked unit's marker follows (UnitMouseEventEffect).
    /// </summary>
    public AnimationCurve ClickTransitionCurve = AnimationCurve.EaseInOut(0f, 0f, 1f, 1f);

    public bool DefaultClickBlocked;

    private readonly List<UnitMouseEventTarget> _selected = new List<UnitMouseEventTarget>();
    private List<UnitMouseEventTarget> _pointed = new List<UnitMouseEventTarget>();
    private List<UnitMouseEventTarget> _dragged;
    private Vector3 _dragStart;

    private void Awake()
    {
        _instance = this;
    }

    private void OnDestroy()
    {
        if (_instance == this)
        {
            _instance = null;
        }
    }

    private void Update()
    {
        List<UnitMouseEventTarget> pointed = GetCurrentPointerTargets();
        foreach (UnitMouseEventTarget target in _pointed)
        {
            if (target != null && !pointed.Contains(target))
            {
                target.OnPointExit();
            }
        }
        foreach (UnitMouseEventTarget target in pointed)
        {
            if (!_pointed.Contains(target))
            {
                target.OnPointEnter();
            }
        }
        _pointed = pointed;

        if (Input.GetMouseButtonDown(0) && !DefaultClickBlocked)
        {
            UnitMouseEventTarget clicked = pointed.Find(x => x.IsSelectable());
            if (clicked == null)
            {
                UnselectAll();
                _dragged = new List<UnitMouseEventTarget>();
                _dragStart = Input.mousePosition;
            }
            else
            {
                Select(clicked);
            }
        }
        else if (_dragged != null)
        {
            DragBox();
        }
    }

    /// <summary>
    /// The box from where the button went down to the pointer: the units it covers now hear it, and
    /// where the button is let go they are the selection.
    /// </summary>
    private void DragBox()
    {
        Vector2 a = Camera.main.ScreenToWorldPoint(_dragStart), b = Camera.main.ScreenToWorldPoint(Input.mousePosition);
        Rect box = new Rect(Mathf.Min(a.x, b.x), Mathf.Min(a.y, b.y), Mathf.Abs(a.x - b.x), Mathf.Abs(a.y - b.y));
        foreach (UnitMouseEventTarget target in FindObjectsOfType<UnitMouseEventTarget>())
        {
            bool inBox = target.IsDragSelectable() && box.Contains(target.transform.position);
            if (inBox && !_dragged.Contains(target))
            {
                _dragged.Add(target);
                target.OnEnterDragArea();
            }
            else if (!inBox && _dragged.Remove(target))
            {
                target.OnExitDragArea();
            }
        }
        if (!Input.GetMouseButton(0))
        {
            foreach (UnitMouseEventTarget target in _dragged)
            {
                _selected.Add(target);
                target.OnSelect();
            }
            _dragged = null;
        }
    }

    /// <summary>
    /// A click on a unit's own object selects it as a left click over it does.
    /// </summary>
    public void OnClickTarget(UnitMouseEventTarget target)
    {
        if (!DefaultClickBlocked && target != null && target.IsSelectable())
        {
            Select(target);
        }
    }

    /// <summary>
    /// The unit targets under the pointer, top one first.
    /// </summary>
    public List<UnitMouseEventTarget> GetCurrentPointerTargets()
    {
        List<UnitMouseEventTarget> result = new List<UnitMouseEventTarget>();
        if (Camera.main == null)
        {
            return result;
        }
        Vector2 point = Camera.main.ScreenToWorldPoint(Input.mousePosition);
        foreach (Collider2D collider in Physics2D.OverlapPointAll(point))
        {
            UnitMouseEventTarget target = collider.GetComponent<UnitMouseEventTarget>();
            if (target != null && target.target != null && !result.Contains(target))
            {
                result.Add(target);
            }
        }
        return result;
    }

    /// <summary>
    /// Makes target the selection; an agent is pinned in the agent window.
    /// </summary>
    public void Select(UnitMouseEventTarget target)
    {
        UnselectAll();
        _selected.Add(target);
        target.OnSelect();
        AgentUnit unit = target.target.GetComponent<AgentUnit>();
        if (unit != null && unit.model != null)
        {
            AgentInfoWindow.CreateWindow(unit.model, true);
        }
    }

    public void UnselectAll()
    {
        foreach (UnitMouseEventTarget target in _selected)
        {
            if (target != null)
            {
                target.OnUnselect();
            }
        }
        _selected.Clear();
    }

    public List<AgentModel> GetSelectedAgents()
    {
        List<AgentModel> result = new List<AgentModel>();
        foreach (UnitMouseEventTarget target in _selected)
        {
            AgentUnit unit = target == null || target.target == null ? null : target.target.GetComponent<AgentUnit>();
            if (unit != null && unit.model != null)
            {
                result.Add(unit.model);
            }
        }
        return result;
    }
}
