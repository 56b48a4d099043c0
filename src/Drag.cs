/*
 * Turns a drag on this image into a floating copy on the nearest parent Canvas. OnBeginDrag starts
 * at once when delta is zero. Otherwise OnDrag waits until the squared pointer travel reaches
 * delta. StartDrag gets the copy from the IDraggableObject on eventTarget, places it last under
 * the canvas, stops it blocking raycasts and broadcasts OnDragStart. OnDrag then moves the copy
 * with the pointer, and OnEndDrag runs OnManualEnd and destroys the copy.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

[RequireComponent(typeof(Image))]
public class Drag : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
{
    public delegate void OnDragEvent();
    public Image _image;
    /// <summary>
    /// Offset added to the pointer's world position, and a fixed z rotation in degrees, both
    /// applied to the copy on every move.
    /// </summary>
    public Vector3 DragPositionFix;
    public float DragRotationFix;
    /// <summary>
    /// Searched for an IDraggableObject implementer, so it must be assigned before the first drag.
    /// </summary>
    public GameObject eventTarget;

    GameObject _currentDragging;
    IDraggableObject _draggableScript;

    private OnDragEvent _beginEvent;
    private OnDragEvent _endEvent;

    public Image Image
    {
        get
        {
            return _image;
        }
    }


    /// <summary>
    /// Keyed by pointerId. StartDrag fills both and OnManualEnd empties them, so they hold only the
    /// active pointer's entries.
    /// </summary>
    private Dictionary<int, GameObject> _draggingImages = new Dictionary<int, GameObject>();
    private Dictionary<int, RectTransform> _draggingPlanes = new Dictionary<int, RectTransform>();
    private bool _isDragging;
    private int _pointerId;

    public IDraggableObject DraggableScript
    {
        get
        {
            return GetDraggableScript();
        }
    }

    /// <summary>
    /// Compared with the squared screen distance, so it is in squared pixels: a delta of 100 starts
    /// the drag after 10 pixels of travel.
    /// </summary>
    public float delta;
    private bool dragStarted;
    /// <summary>
    /// True once the copy exists for the current gesture. It gates both movement in OnDrag and
    /// cleanup in OnEndDrag.
    /// </summary>
    private bool generated;
    private Vector2 startedPos;

    public void SetBeginEvent(OnDragEvent begin)
    {
        _beginEvent = begin;
    }


    public void SetEndEvent(OnDragEvent end)
    {
        _endEvent = end;
    }


    /// <summary>
    /// Resolved once from eventTarget's MonoBehaviours and cached. Later calls reuse the first
    /// implementer found.
    /// </summary>
    public IDraggableObject GetDraggableScript()
    {
        if (_draggableScript == null)
        {
            var array = eventTarget.GetComponents(typeof(MonoBehaviour));
            foreach (var script in array)
            {
                if (script is IDraggableObject)
                {
                    _draggableScript = script as IDraggableObject;
                    break;
                }
            }
        }
        return _draggableScript;
    }

    private void StartDrag(PointerEventData eventData)
    {
        Canvas parentCanvas = FindInParents<Canvas>(gameObject);
        // With no Canvas above this object the drag does not start and generated stays false, so
        // OnDrag tries again on later moves.
        if (parentCanvas == null)
        {
            return;
        }

        // A second pointer cannot start a drag while one is active.
        if (_isDragging)
        {
            return;
        }
        if ( _beginEvent!= null)
        {
            _beginEvent();
        }
        _pointerId = eventData.pointerId;
        _isDragging = true;
        GameObject newImage = DraggableScript.GenDraggedObject("dragged");

        _draggingImages[eventData.pointerId] = newImage;
        // worldPositionStays false keeps the copy's local values rather than its world placement.
        // SetAsLastSibling draws it above the canvas's other children.
        _draggingImages[eventData.pointerId].transform.SetParent(parentCanvas.transform, false);
        _draggingImages[eventData.pointerId].transform.SetAsLastSibling();
        _draggingPlanes[eventData.pointerId] = parentCanvas.transform as RectTransform;

        CanvasGroup cnvGroup = _draggingImages[eventData.pointerId].GetComponent<CanvasGroup>();
        if (cnvGroup == null)
        {
            cnvGroup = _draggingImages[eventData.pointerId].AddComponent<CanvasGroup>();
        }
        // Without this, the copy under the pointer would catch the raycast, and drop events would
        // not reach the target below.
        cnvGroup.blocksRaycasts = false;


        SetDraggedPosition(eventData);
        if (!_isDragging)
        {
            _isDragging = true;
        }
        generated = true;
        _currentDragging = newImage;


        // Sent after positioning, so listeners see the copy already in place.
        Notice.instance.Send(NoticeName.OnDragStart, _currentDragging.GetComponent<DraggedObject>());
    }

    public void OnBeginDrag(PointerEventData eventData)
    {
        if (_isDragging)
        {
            return;
        }
        dragStarted = true;
        generated = false;
        startedPos = eventData.position;

        if (delta == 0)
        {
            StartDrag(eventData);
        }


    }

    public void OnDrag(PointerEventData eventData)
    {

        if (!generated)
        {
            var currentPos = eventData.position;

            // Example: a start of (100,100) and a current point of (106,108) give 36 + 64 = 100,
            // which meets a delta of 100.
            Vector2 calc = new Vector2(currentPos.x - startedPos.x, currentPos.y - startedPos.y);

            if (calc.sqrMagnitude >= delta)
            {
                StartDrag(eventData);
            }
            return;
        }
        // Moves the copy only after it was generated for this gesture.
        GameObject draggingImage;
        if (_draggingImages.TryGetValue(eventData.pointerId, out draggingImage) && draggingImage != null)
        {
            SetDraggedPosition(eventData);
        }
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        if (_isDragging && eventData.pointerId != _pointerId)
        {
            return;
        }
        dragStarted = false;

        // A gesture that never crossed the threshold leaves nothing to clean up.
        if (!generated)
        {
            return;
        }

        generated = false;

        if (_isDragging)
        {
            OnManualEnd();
        }

        GameObject.Destroy(_currentDragging);
    }


    /// <summary>
    /// Public, so a drag can be ended without a pointer event. It resets state and notifies the
    /// IDraggableObject and the end callback but does not destroy the copy; OnEndDrag does that
    /// afterwards.
    /// </summary>
    public void OnManualEnd()
    {
        _isDragging = false;

        DraggableScript.OnEndDrag();


        _draggingImages.Clear();
        _draggingPlanes.Clear();

        if (_endEvent != null)
        {
            _endEvent();
        }
    }


    /// <summary>
    /// Checks the object itself first, then walks up its parents. Returns null for a null object or
    /// when no ancestor has T.
    /// </summary>
    public static T FindInParents<T>(GameObject go) where T : Component
    {
        if (go == null)
        {
            return null;
        }

        var comp = go.GetComponent<T>();

        if (comp != null)
        {
            return comp;
        }

        Transform t = go.transform.parent;
        while (t != null && comp == null)
        {
            comp = t.gameObject.GetComponent<T>();
            t = t.parent;
        }
        return comp;
    }


    private void SetDraggedPosition(PointerEventData eventData)
    {

        var rt = _draggingImages[eventData.pointerId].GetComponent<RectTransform>();

        Vector3 globalMousePos;
        // Projects the screen point onto the canvas plane using the press camera. When the
        // projection fails, the copy keeps its last position.
        if (RectTransformUtility.ScreenPointToWorldPointInRectangle(
            _draggingPlanes[eventData.pointerId],
            eventData.position,
            eventData.pressEventCamera,
            out globalMousePos))
        {
            rt.position = globalMousePos + DragPositionFix;
            rt.rotation = Quaternion.Euler(new Vector3(0, 0, DragRotationFix));
        }


    }


    // Use this for initialization
    void Awake()
    {
        _image = gameObject.GetComponent<Image>();
    }
    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        if (_isDragging)
        {
        }
    }
}
