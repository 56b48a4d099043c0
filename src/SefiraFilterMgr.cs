/*
 * Places a tinted overlay sprite over a department's sprite. Init copies the target's position and
 * world size, then lifts child sprites to its sort order, and SetColor and SetAlpha recolor and
 * fade it afterwards.
 */
using UnityEngine;

public class SefiraFilterMgr : MonoBehaviour
{
    private int _sortOrder = 2;
    public void Init(Sprite s, Transform t, SpriteRenderer pivotRenderer, int sortOrder = 2)
    {
        _sortOrder = sortOrder;
        var renderer = GetComponent<SpriteRenderer>();
        renderer.sortingOrder = sortOrder;
        renderer.sprite = s;
        Vector3 parentScale = t.localScale;
        // This is the pivot sprite's size in world units. For example, a 200x100 px sprite at 100
        // pixels per unit with a scale of (1.5, 2) gives a size of (3, 2), which is why localScale
        // is then reset to 1.
        Vector2 imgSize = new Vector2(pivotRenderer.sprite.rect.width / pivotRenderer.sprite.pixelsPerUnit, pivotRenderer.sprite.rect.height / pivotRenderer.sprite.pixelsPerUnit);
        renderer.size = new Vector2(parentScale.x * imgSize.x, parentScale.y * imgSize.y);
        transform.parent = t.parent;
        transform.position = t.position;
        transform.localScale = new Vector3(1, 1, 1);

        // GetComponentsInChildren also returns this object's own renderer, hence the skip.
        // Children already above the sort order are left alone.
        var childs = GetComponentsInChildren<SpriteRenderer>();
        foreach(var child in childs)
        {
            if (child.Equals(renderer)) continue;

            if (child.sortingOrder > _sortOrder) continue;

            child.sortingOrder = _sortOrder;
            child.size = renderer.size;
        }
    }

    public void SetColor(Color c)
    {
        SpriteRenderer renderer = GetComponent<SpriteRenderer>();
        renderer.color = c;
    }

    public void SetAlpha(float alpha, bool rootControl = false)
    {
        var rootRenderer = GetComponent<SpriteRenderer>();
        // The root's alpha changes only when rootControl is set, while children always take the
        // new alpha.
        if (rootControl)
        {
            var rootColor = rootRenderer.color;
            rootColor.a = alpha;
            rootRenderer.color = rootColor;
        }
        var childs = GetComponentsInChildren<SpriteRenderer>();
        foreach(var child in childs)
        {
            if (child.Equals(rootRenderer)) continue;

            var color = child.color;
            color.a = alpha;
            child.color = color;
        }
    }

    private void Start()
    {
        var renderer = GetComponent<SpriteRenderer>();
        var childs = GetComponentsInChildren<SpriteRenderer>();
        foreach (var child in childs)
        {
            if (child.Equals(renderer)) continue;

            if (child.sortingOrder > _sortOrder) continue;

            child.sortingOrder = _sortOrder;
            child.size = renderer.size;
        }
    }
}
