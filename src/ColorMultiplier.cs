/*
 * Scales the RGB of a stored base colour by ColorFactor every frame and writes the result to the
 * sibling graphic, keeping the base alpha.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(MaskableGraphic))]
public class ColorMultiplier : MonoBehaviour
{
    private Color _origin;
    public MaskableGraphic targetGraphic
    {
        get
        {
            return gameObject.GetComponent<MaskableGraphic>();
        }
    }

    public float ColorFactor = 1;
    /// <summary>
    /// Sets the base colour. Until it is called, _origin is the default clear black, so every
    /// update writes zero RGB and zero alpha.
    /// </summary>
    public void Init(Color origin)
    {
        _origin = origin;
        targetGraphic.color = origin;
    }


    public void SetColorFactor(float value)
    {
        Color calc = _origin;

        calc.a = _origin.a;
        // Example: origin (1, 0.5, 0.2) with factor 0.5 gives (0.5, 0.25, 0.1).
        calc.r = _origin.r * value;
        calc.b = _origin.b * value;
        calc.g = _origin.g * value;

        targetGraphic.color = calc;
    }

    public void Update()
    {
        SetColorFactor(ColorFactor);
    }

}
