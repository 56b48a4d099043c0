/*
 * The pink tint the cherry tree's healing leaves on the screen (Sakura.Heal): put on the main
 * camera, it fades out over fadeTime and then removes itself. Sakura removes it at once when the
 * day is reset.
 */
using UnityEngine;

public class SakuraFilter : MonoBehaviour
{
    public float fadeTime = 5f;

    private float _elapsed;

    private void Update()
    {
        _elapsed += Time.deltaTime;
        if (_elapsed >= fadeTime)
        {
            Destroy(this);
        }
    }
}
