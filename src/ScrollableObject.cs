/*
 * Registers a UI object with CameraMover while the pointer is over it. Awake adds PointerEnter and
 * PointerExit entries to the object's EventTrigger, and creates the component if it is missing.
 * Entering calls Regist, which passes SetCursor, and leaving calls DeRegist, which passes no
 * argument.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class ScrollableObject : MonoBehaviour, IScrollTarget
{
    public bool SetCursor = true;
    EventTrigger eventTrigger;
    public void Awake()
    {
        AddTrigger();
    }
    public void Regist()
    {
        CameraMover.instance.Registration(this, SetCursor);
    }

    public void DeRegist()
    {
        CameraMover.instance.DeRegistration();
    }

    /// <summary>
    /// Each call appends a new pair of entries, so calling it again after Awake registers the
    /// callbacks twice.
    /// </summary>
    public void AddTrigger()
    {
        eventTrigger = GetComponent<EventTrigger>();
        if(eventTrigger == null)
        {
            eventTrigger = gameObject.AddComponent<EventTrigger>();
        }
        EventTrigger.Entry entryEnter = new EventTrigger.Entry();
        EventTrigger.Entry entryExit = new EventTrigger.Entry();
        entryEnter.eventID = EventTriggerType.PointerEnter;
        entryExit.eventID = EventTriggerType.PointerExit;

        entryEnter.callback.AddListener(
            (eventData) =>
            {
                Regist();
            }

            );
        entryExit.callback.AddListener(
            (eventData) =>
            {
                DeRegist();
            }

            );

        eventTrigger.triggers.Add(entryEnter);
        eventTrigger.triggers.Add(entryExit);
    }
}
