/*
 * Picks one sprite at random at start, then every physics step copies the unit model's view
 * position and scale onto the transform. It negates X scale when the movable node faces left, and
 * raises sprite alpha from 0 to 1 over about one second.
 */
using UnityEngine;

public class EtcUnit : MonoBehaviour
{
    public UnitModel model;
    public Sprite[] sprites;
    public SpriteRenderer sr;
    float opacity = 0;
    public bool followZScale = false;
    // Start is called before the first frame update
    void Start()
    {
        if (sprites.Length > 0)
        {
            sr.sprite = sprites[Random.Range(0, sprites.Length)];
            sr.color = new Color(1, 1, 1, opacity);
        }
        UpdateViewPosition();
    }

    void UpdateViewPosition()
    {
        float sScale = model.GetMovableNode().currentScale;
        if (model.GetMovableNode().GetDirection() == UnitDirection.LEFT)
        {
            sScale *= -1;
        }
        // With followZScale, Z takes the unsigned X scale, so a left-facing mirror never makes
        // depth negative; otherwise Z keeps its current value.
        transform.localScale = new Vector3(sScale, model.GetMovableNode().currentScale, followZScale ? Mathf.Abs(sScale) : transform.localScale.z);
        transform.localPosition = model.GetCurrentViewPosition();
        if (sprites.Length > 0 && opacity < 1)
        {
            opacity += Time.deltaTime;
            if (opacity > 1) opacity = 1;
            sr.color = new Color(1, 1, 1, opacity);
        }
    }

    private void FixedUpdate()
    {
        
            UpdateViewPosition();
        
    }
}
