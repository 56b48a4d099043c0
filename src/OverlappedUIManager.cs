/*
 * Cycles the selection through stacked UI elements under the pointer. OnClick raycasts every UI
 * object at the pointer, keeps the enabled OverlappedUIElements and drops from selectedList any it
 * no longer hits, clearing their hasSelected flag. It then appends the newly hit elements and
 * selects the first that is not yet selected. When all are selected, it clears every flag and
 * selects the clicked element, so repeated clicks on the same spot step through the stack.
 * Register gives each element an increasing index.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using System.Collections.Generic;

public class OverlappedUIManager : MonoBehaviour
{
    private static OverlappedUIManager _instance;
    public static OverlappedUIManager instance
    {
        get
        {
            return _instance;
        }
    }

    public List<OverlappedUIElement> selectedList;
    public OverlappedUIElement currentSelected;
    public int currentSelectedIndex = -1;
    private int cnt;

    public void Awake()
    {
        _instance = this;
        selectedList = new List<OverlappedUIElement>();
    }

    /// <summary>
    /// Indices start at 0 and count up in registration order; nothing here reuses or resets them.
    /// </summary>
    public void Register(OverlappedUIElement target)
    {
        target.SetCurrentIndex(cnt);
        cnt++;
    }

    public void OnClick(OverlappedUIElement selected,BaseEventData eventData)
    {
        // The raycast needs the pointer position, so eventData is expected to be a
        // PointerEventData.
        PointerEventData pointerData = eventData as PointerEventData;
        List<RaycastResult> results = new List<RaycastResult>();
        
        EventSystem.current.RaycastAll(pointerData, results);

        List<OverlappedUIElement> tmpUICompor = new List<OverlappedUIElement>();
        foreach (RaycastResult rs in results)
        {
            OverlappedUIElement target = rs.gameObject.GetComponent<OverlappedUIElement>();

            if (target == null)
                continue;

            if(target.isEnabled)
                tmpUICompor.Add(target);
        }

        // Elements that left the hit set lose their selected flag, so they count as fresh if they
        // are hit again later.
        if(selectedList.Count > 0)
        {
            List<OverlappedUIElement> removeTarget = new List<OverlappedUIElement>();
            foreach(OverlappedUIElement element in selectedList)
            {
                if (!tmpUICompor.Contains(element))
                {
                    element.hasSelected = false;
                    removeTarget.Add(element);
                }
            }

            foreach(OverlappedUIElement element in removeTarget)
            {
                selectedList.Remove(element);
            }
        }
        

        // New hits go at the end, so the list keeps the order in which elements were first seen.
        foreach(OverlappedUIElement element in tmpUICompor)
        {
            if (selectedList.Contains(element))
                continue;
            else
                selectedList.Add(element);
        }

        OverlappedUIElement comporToSelect = null;

        foreach(OverlappedUIElement element in selectedList)
        {
            if (!element.hasSelected)
            {
                comporToSelect = element;
                break;
            }
        }

        // Worked example: A and B are hit. The first click selects A, the second selects B, and on
        // the third both are selected, so the flags reset and the clicked element is selected.
        if(comporToSelect == null)
        {
            foreach (OverlappedUIElement element in selectedList)
            {
                element.hasSelected = false;
            }

            comporToSelect = selected;
        }
        comporToSelect.hasSelected = true;
        comporToSelect.OnSelected();
    }
}
