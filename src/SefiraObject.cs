using UnityEngine;

/// <summary>
/// The view of one department on the map. range is the department's area: the rectangle that
/// holds all its passages, each its width around its x and its height up from its floor.
/// </summary>
public class SefiraObject : MonoBehaviour
{
    public Sefira sefira;

    public Rect range;

    public void Init(Sefira sefira)
    {
        this.sefira = sefira;
        bool found = false;
        float xMin = 0f, xMax = 0f, yMin = 0f, yMax = 0f;
        foreach (PassageObjectModel passage in sefira.passageList)
        {
            float left = passage.position.x - passage.width / 2f;
            float right = passage.position.x + passage.width / 2f;
            float bottom = passage.position.y;
            float top = passage.position.y + passage.height;
            xMin = found ? Mathf.Min(xMin, left) : left;
            xMax = found ? Mathf.Max(xMax, right) : right;
            yMin = found ? Mathf.Min(yMin, bottom) : bottom;
            yMax = found ? Mathf.Max(yMax, top) : top;
            found = true;
        }
        range = new Rect(xMin, yMin, xMax - xMin, yMax - yMin);
        transform.position = new Vector3(range.center.x, range.center.y, 0f);
    }
}
