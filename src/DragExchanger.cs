/*
 * Forwards drops on this object to the assigned Drop target.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class DragExchanger : MonoBehaviour, IDropHandler
{
    public Drop dropScript;
    public void OnDrop(PointerEventData eventData)
    {
        dropScript.OnDrop(eventData);
    }
    
}
