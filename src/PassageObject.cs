using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The view of one passage of the map, made by SefiraMapLayer for its model and standing at the
/// model's position.
/// </summary>
public class PassageObject : MonoBehaviour, IObserver
{
    public const string filterPrefabSrc = "Map/PassageFilter";
    public const string rabbitFilterPrefabSrc = "Map/RabbitFilter";

    public SpaceObjectType type = SpaceObjectType.NONE;

    private PassageObjectModel _model;

    public PassageObjectModel model
    {
        get { return _model; }
    }

    public void Init(PassageObjectModel model)
    {
        _model = model;
        transform.position = model.position;
        switch (model.GetPassageType())
        {
            case PassageType.HORIZONTAL:
                type = model.GetWidth() > 10f ? SpaceObjectType.HUBLONG : SpaceObjectType.HUBSHORT;
                break;
            case PassageType.ISOLATEROOM:
                type = SpaceObjectType.ISOLATE;
                break;
            default:
                type = SpaceObjectType.NONE;
                break;
        }
    }
    /// <summary>Tints the whole passage (see OverlayShaderActivate); off at first.</summary>
    public SpriteRenderer overlayShader;

    /// <summary>The highlight shown while the mouse is over the passage.</summary>
    public SpriteRenderer mouseFocus;

    public GameObject LightObjects;

    public float Height;

    /// <summary>The filters laid over the passage; the next stage start removes those left.</summary>
    private List<GameObject> _filters = new List<GameObject>();

    private void OnEnable()
    {
        Notice.instance.Observe(NoticeName.OnStageStart, this);
    }

    private void OnDisable()
    {
        Notice.instance.Remove(NoticeName.OnStageStart, this);
    }

    /// <summary>
    /// Shows mouseFocus while the mouse points inside the passage: its width around its x, its
    /// height up from its floor.
    /// </summary>
    protected virtual void Update()
    {
        if (mouseFocus == null || _model == null || Camera.main == null)
        {
            return;
        }
        Vector3 mouse = Camera.main.ScreenToWorldPoint(Input.mousePosition);
        Vector3 p = _model.position;
        bool inside = Mathf.Abs(mouse.x - p.x) <= _model.width / 2f && mouse.y >= p.y && mouse.y <= p.y + _model.height;
        if (mouseFocus.gameObject.activeSelf != inside)
        {
            mouseFocus.gameObject.SetActive(inside);
        }
    }

    public virtual void OnNotice(string notice, params object[] param)
    {
        if (notice == NoticeName.OnStageStart)
        {
            foreach (GameObject filter in _filters)
            {
                if (filter != null)
                {
                    Destroy(filter);
                }
            }
            _filters.Clear();
            OverlayShaderActivate(false);
        }
    }

    public void OverlayShaderActivate(bool state)
    {
        if (overlayShader != null)
        {
            overlayShader.enabled = state;
        }
    }

    public void SetOverlayShaderAlpha(float alpha)
    {
        if (overlayShader != null)
        {
            Color color = overlayShader.color;
            color.a = alpha;
            overlayShader.color = color;
        }
    }

    /// <summary>
    /// Lays a sprite of the texture over the passage's whole area, on the given sorting layer and
    /// order, and returns its object (named filterName).
    /// </summary>
    public GameObject SetPassageFilter(Texture2D texture, string filterName, string sortingLayer, int order)
    {
        GameObject filter = MakeFilter(filterPrefabSrc, filterName);
        SpriteRenderer renderer = filter.GetComponent<SpriteRenderer>();
        if (texture != null)
        {
            renderer.sprite = Sprite.Create(texture, new Rect(0f, 0f, texture.width, texture.height), new Vector2(0.5f, 0f));
        }
        renderer.sortingLayerName = sortingLayer;
        renderer.sortingOrder = order;
        return filter;
    }

    /// <summary>
    /// A filter over the passage that the rabbit team's protocol colours and fades through its
    /// SefiraFilterMgr.
    /// </summary>
    public GameObject GenRabbitFilter()
    {
        return MakeFilter(rabbitFilterPrefabSrc, "RabbitFilter");
    }

    /// <summary>A filter from its prefab (a sprite renderer), laid over the passage's whole area.</summary>
    private GameObject MakeFilter(string prefabSrc, string filterName)
    {
        GameObject filter = Prefab.LoadPrefab(prefabSrc);
        filter.name = filterName;
        filter.transform.SetParent(transform, false);
        SpriteRenderer renderer = filter.GetComponent<SpriteRenderer>();
        if (_model != null)
        {
            renderer.size = new Vector2(_model.width, _model.height);
        }
        _filters.Add(filter);
        return filter;
    }
}
