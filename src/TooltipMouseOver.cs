/*
 * Shows a tooltip through OverlayManager when the pointer rests on this object. Entering starts a
 * coroutine that waits OverlayManager's EnableDelay in real time, which ignores timeScale, and
 * then sets the text. Leaving cancels that wait and clears the overlay. The text is the localized
 * string for ID, or a dynamic string once SetDynamicTooltip has been called.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

[ExecuteInEditMode]
public class TooltipMouseOver : MonoBehaviour, IPointerEnterHandler,
    IPointerExitHandler
{
    public string ID;
    private string dynamicDesc;

    public bool viewDefaultDesc = true;

    private static float _delay { get { return OverlayManager.Instance.EnableDelay; } }

    /// <summary>
    /// Switches to the dynamic text for good: nothing here sets viewDefaultDesc back to true.
    /// </summary>
    public void SetDynamicTooltip(string str)
    {
        dynamicDesc = str;
        viewDefaultDesc = false;
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        // Stopping first means re-entering restarts the delay and never stacks two pending
        // coroutines.
        StopAllCoroutines();
        StartCoroutine(Delay());
    }

    public void ForcelySetText()
    {
        // Sets the text at once, with no delay, and only when the object is active, since only
        // then would a coroutine or the overlay apply.
        if (gameObject.activeInHierarchy)
        {
            SetText();
        }
    }

    IEnumerator Delay()
    {
        yield return new WaitForSecondsRealtime(_delay);
        SetText();
    }

    private void SetText()
    {
        if (viewDefaultDesc)
        {
            var str = LocalizeTextDataModel.instance.GetText(ID);
            if (OverlayManager.Instance)
            {
                OverlayManager.Instance.SetText(str);
            }
        }
        else
        {
            if (OverlayManager.Instance)
            {
                OverlayManager.Instance.SetText(dynamicDesc);
            }
        }
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        // Cancelling the pending delay keeps the tooltip from appearing after the pointer has
        // already left.
        StopAllCoroutines();
        if (OverlayManager.Instance)
        {
            OverlayManager.Instance.ClearOverlay();
        }
    }
}
