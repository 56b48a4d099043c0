/*
 * The pink tint the cherry tree's healing leaves on the screen (Sakura.Heal): put on the main
 * camera, it fades out over fadeTime and then removes itself. Sakura removes it at once when the
 * day is reset.
 */
using UnityEngine;

public class SakuraFilter : MonoBehaviour
{
    public float fadeTime = 5f;
    public Color color = new Color(1f, 0.75f, 0.85f, 0.5f);

    private float _elapsed;

    /// <summary>
    /// How strongly the tint shows now, from its full strength down to none.
    /// </summary>
    public float Strength
    {
        get { return Mathf.Clamp01(1f - _elapsed / fadeTime); }
    }

    private void Update()
    {
        _elapsed += Time.deltaTime;
        if (_elapsed >= fadeTime)
        {
            Destroy(this);
        }
    }
}
