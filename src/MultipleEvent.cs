/*
 * Recolours a list of graphics together using four pointer states: normal, hovered, pressed and
 * disabled. Pointer enter, exit and down set CurrentState. Pointer up returns to hovered or
 * normal, using _isIn, only when onPointerUpRecovery is set. When onDisableEvent is set, IsEnabled
 * forces DISABLED or NORMAL and blocks pointer-driven changes while disabled. OnEnable always
 * resets to NORMAL.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

[RequireComponent(typeof(MaskableGraphic))]
public class MultipleEvent : MonoBehaviour, IPointerEnterHandler, IPointerClickHandler, IPointerExitHandler, IPointerUpHandler, IPointerDownHandler
{
    [System.Serializable]
    public class EventAction
    {
        /// <summary>
        /// Gives one graphic a colour for each state. Entries with no graphic are skipped.
        /// </summary>
        public MaskableGraphic targetGraphic;
        public Color normalColor;
        public Color onPointerEnter;
        public Color onPointerClick;
        public Color onDisable;
    }

    public List<EventAction> eventActionCalled;

    private bool _isEnabled = true;

    public MaskableGraphic Graphic
    {
        get
        {
            return GetComponent<MaskableGraphic>();
        }
    }

    public enum State
    {
        NORMAL, POINTER_ENTER, POINTER_CLICK, DISABLED
    }

    private State _currentState;

    public State CurrentState
    {
        get
        {
            return _currentState;
        }
        // Does no work when the state is unchanged. OnSetState bypasses both this check and the
        // disabled check.
        set
        {
            // While disabled under onDisableEvent, pointer changes are ignored, so the disabled
            // colour stays.
            if (onDisableEvent && !IsEnabled)
                return;

            if (_currentState != value)
            {
                OnSetState(value);
            }
        }
    }

    public bool IsEnabled
    {
        get
        {
            return _isEnabled;
        }
        set
        {
            _isEnabled = value;

            // Without onDisableEvent the flag is stored, but the colours and CurrentState are left
            // as they are.
            if (onDisableEvent)
            {
                if (value)
                {
                    // Re-enabling goes to NORMAL even if the pointer is still over the graphic.
                    OnSetState(State.NORMAL);
                }
                else
                {
                    OnSetState(State.DISABLED);
                }
            }
        }
    }




    public void OnSetState(State state)
    {
        _currentState = state;
        SetEvent(state);
    }

    /// <summary>
    /// Also runs when the component is re-enabled, so a DISABLED colour is replaced by NORMAL while
    /// _isEnabled keeps its value.
    /// </summary>
    void OnEnable()
    {
        OnSetState(State.NORMAL);
    }

    private void SetEvent(State state)
    {
        int length = eventActionCalled.Count;
        for (int i = 0; i < length; ++i)
        {
            var action = eventActionCalled[i];

            if (action.targetGraphic != null)
            {
                switch (state)
                {
                    case State.NORMAL:
                        action.targetGraphic.color = action.normalColor;
                        break;
                    case State.POINTER_ENTER:
                        action.targetGraphic.color = action.onPointerEnter;
                        break;
                    case State.POINTER_CLICK:
                        action.targetGraphic.color = action.onPointerClick;
                        break;
                    case State.DISABLED:
                        action.targetGraphic.color = action.onDisable;
                        break;
                    default:
                        break;
                }
            }


        }
    }

    public bool onPointerUpRecovery;
    public bool onDisableEvent;

    /// <summary>
    /// Tracks hover so that pointer up can pick the state to return to.
    /// </summary>
    private bool _isIn;
    public void OnPointerEnter(PointerEventData eventData)
    {
        CurrentState = State.POINTER_ENTER;
        _isIn = true;
    }

    public void OnPointerClick(PointerEventData eventData)
    {

    }

    public void OnPointerExit(PointerEventData eventData)
    {
        CurrentState = State.NORMAL;
        _isIn = false;
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        // Without recovery, the pressed colour stays until a later exit or enter changes the
        // state.
        if (onPointerUpRecovery)
        {
            if (_isIn)
                CurrentState = State.POINTER_ENTER;
            else
                CurrentState = State.NORMAL;
        }

    }

    public void OnPointerDown(PointerEventData eventData)
    {
        // Example with recovery: enter, down, up gives POINTER_ENTER, POINTER_CLICK,
        // POINTER_ENTER. Leaving before release gives NORMAL on exit, and up then keeps NORMAL.
        CurrentState = State.POINTER_CLICK;
    }

}
