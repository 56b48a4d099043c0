/*
 * Fades the knight's sword sprite in over a given time and hides it when it is thrown. A small
 * helper changes only a sprite renderer's alpha and keeps its colour.
 */
using UnityEngine;
using UnityEngine.UI;
using Spine;
using Spine.Unity;

public static class SpriteRendererUtil
{
    public static void SetRendererAlpha(SpriteRenderer renderer, float value)
    {
        Color color = renderer.color;
        color.a = value;
        renderer.color = color;
    }
}
public class KnightOfDespairSword : MonoBehaviour 
{
    private Timer _enableTimer = new Timer();
    public SpriteRenderer renderer;
    public Transform LeftPivot;
    public Transform RightPivot;
    public GameObject enableEffect;

    /// <summary>
    /// Shows the sword at alpha 0 and starts the fade timer. The particle object is switched on or
    /// off to match makeParticle on every call.
    /// </summary>
    public void SetActiveEffect(float time , bool makeParticle = false)
    {
        gameObject.SetActive(true);
        renderer.enabled = true;
        SpriteRendererUtil.SetRendererAlpha(renderer, 0);
        _enableTimer.StartTimer(time);
        if (makeParticle)
        {
            enableEffect.SetActive(true);
        }
        else
        {
            enableEffect.SetActive(false);
        }
    }
    public void FixedUpdate()
    {
        if (_enableTimer.started)
        {
            // Alpha follows the timer's Rate each step; when RunTimer reports completion, alpha is
            // set to exactly 1.
            SpriteRendererUtil.SetRendererAlpha(renderer, _enableTimer.Rate);
            if (_enableTimer.RunTimer())
            {
                SpriteRendererUtil.SetRendererAlpha(renderer, 1);
            }
        }
    }

    /// <summary>
    /// The sprite is always hidden; the whole object is deactivated only when there is no target.
    /// </summary>
    public void OnThrow(UnitModel target)
    {
        renderer.enabled = false;
        if(target == null)
        {
            gameObject.SetActive(false);
        }
    }

}
