/*
 * Lets a draggable also accept drops, forwarding them to its Drop target.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

[RequireComponent(typeof(Drag))]
public class DragOverDrop : MonoBehaviour, IDropHandler
{
    public Drop dropScript;

    public void OnDrop(PointerEventData eventData)
    {
        dropScript.OnDrop(eventData);
    }
}
