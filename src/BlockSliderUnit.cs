/*
 * One block of a BlockSlider. Its display image is shown full, partly filled or hidden, and
 * BlockSlider drives it through these methods.
 */
using UnityEngine;
using UnityEngine.UI;

public class BlockSliderUnit : MonoBehaviour
{
    public Image display;
    public Image disable;
    protected BlockSlider slider;
    public int index = -1;

    public virtual void Init(BlockSlider slider, Color dis, Color disable, int index)
    {
        display.color = dis;
        this.disable.color = disable;
        this.slider = slider;
        this.index = index;
    }

    /// <summary>
    /// The value is clamped to the range 0 to 1 before it becomes the fill amount.
    /// </summary>
    public virtual void SetValue(float val)
    {
        if (val > 1)
            val = 1.0f;
        if (val < 0)
            val = 0;
        display.fillAmount = val;
    }


    public virtual void SetDisable()
    {
        display.enabled = false;
    }

    /// <summary>
    /// Restores a full fill, clearing any partial fill set earlier.
    /// </summary>
    public virtual void SetEnable()
    {
        display.enabled = true;
        display.fillAmount = 1f;
    }
}
