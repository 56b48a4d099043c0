/*
 * Applies scaleFactor as a uniform x and y scale whenever it changes. When fixXsign is set, it
 * also keeps the world x sign the object had at start, flipping local x whenever a parent flip
 * reverses that sign.
 */
using UnityEngine;

public class ScaleSetter : MonoBehaviour
{
    public float scaleFactor = 1f;
    private float oldScale = 1f;
    public bool fixXsign = false;
    float initialXsign = 1;

    void Start()
    {
        oldScale = transform.localScale.x;
        initialXsign = transform.lossyScale.x;
    }

    void Update()
    {
        if (oldScale != scaleFactor)
        {
            oldScale = scaleFactor;
            transform.localScale = new Vector3(scaleFactor, scaleFactor, 1f);
        }

        if (fixXsign)
        {
            Vector3 currLossy = transform.lossyScale;
            Vector3 local = transform.localScale;
            // For example, if world x starts at 1 and a parent flip makes it -1, local x is
            // negated, and world x is positive again.
            if (initialXsign > 0 && currLossy.x < 0)
            {
                local.x = -local.x;
            }
            else if (initialXsign < 0 && currLossy.x > 0)
            {
                local.x = -local.x;
            }
            // 체인지는 매 프레임 해줘야 하는 설정값...
            transform.localScale = local;
        }
    }
}
