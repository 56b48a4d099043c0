/*
 * A drop target that can tint its container while a Drag-bearing object hovers over it. On a drop,
 * it asks a registered handler whether to accept the dragged object's parameters and reports the
 * answer back through that object's dropEvent as true or false. The handler is set with
 * SetDropEvent; without one, a drop only restores the colour. The normal colour is captured in
 * OnEnable.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class Drop : MonoBehaviour, IDropHandler, IPointerEnterHandler, IPointerExitHandler
{
    /// <summary>
    /// Image tinted for highlighting. Enter and exit do nothing when it is unset.
    /// </summary>
    public Image containter;
    public Color highlightColor = Color.yellow;

    /// <summary>
    /// Captured in OnEnable only when highlightEffect is on and a container is set, then restored
    /// on exit and on drop.
    /// </summary>
    private Color _normalColor;
    private OnDropEvent _dropEvent;
    public bool highlightEffect;

    public delegate bool OnDropEvent(params object[] param);

    private OnDropEvent _endDrop;

    private void OnEnable()
    {
        if (highlightEffect && containter != null)
        {
            _normalColor = containter.color;
        }
    }

    public void OnDrop(PointerEventData eventData)
    {
        if (highlightEffect && containter != null)
        {
            // The highlight is cleared first, whether or not the drop is accepted.
            containter.color = _normalColor;
        }

        if (_dropEvent != null)
        {
            DraggedObject dragged = null;
            // Reaches the DraggedObject through the dragged Drag's IDraggableObject. Drops from
            // objects without a Drag are ignored.
            if ((dragged = GetDraggedScript(eventData)) != null)
            {
                // The handler's bool decides the reported state. The dragged object's dropEvent is
                // optional.
                if (_dropEvent(dragged.GetParam()) == true)
                {
                    if (dragged.dropEvent != null)
                    {
                        dragged.dropEvent(this, true);
                    }
                }
                else
                {
                    if (dragged.dropEvent != null)
                    {
                        dragged.dropEvent(this, false);
                    }
                }

            }
        }
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        if (containter == null)
            return;

        // Highlights only while the pointer carries an object with a Drag component, so plain
        // hovering leaves the colour alone.
        if (GetDragScript(eventData))
        {
            if (highlightEffect)
            {
                containter.color = highlightColor;
            }

        }
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        if (containter == null)
            return;

        // Exit resets the colour every time, even if no drag was in progress.
        if (highlightEffect)
        {
            containter.color = _normalColor;
        }


    }

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    public void SetDropEvent(OnDropEvent handler)
    {
        _dropEvent = handler;
    }


    private Sprite GetDropSprite(PointerEventData eventData)
    {
        GameObject dropedObject = eventData.pointerDrag;
        if (dropedObject == null)
        {
            return null;
        }
        Drag drag = dropedObject.GetComponent<Drag>();
        if (drag == null)
        {
            return null;
        }
        Image infoIcon = dropedObject.GetComponent<Image>();
        if (infoIcon == null)
        {
            return null;
        }
        return infoIcon.sprite;
    }

    private bool GetDragScript(PointerEventData eventData)
    {
        GameObject dropedObject = eventData.pointerDrag;
        if (dropedObject == null)
        {
            return false;
        }
        Drag drag = dropedObject.GetComponent<Drag>();
        if (drag != null)
        {
            return true;
        }
        return false;
    }

    private DraggedObject GetDraggedScript(PointerEventData eventData)
    {
        GameObject dropedObject = eventData.pointerDrag;
        if (dropedObject == null)
        {
            return null;
        }
        Drag drag = dropedObject.GetComponent<Drag>();
        if (drag != null)
        {

            return drag.DraggableScript.GetDraggingObject();
        }
        return null;
    }
}
