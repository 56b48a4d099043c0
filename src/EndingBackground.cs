/*
 * Cross-fades a dark and a light sprite backdrop according to the player's energy, and separately
 * fades in an extra set of energy-related lights. The static factory loads the prefab and sets the
 * energy maximum. `ActivateBackground` shows both layers with the extra lights off. After that,
 * `FixedUpdate` recomputes the backdrop alphas on every physics step. `TurnOnLight` then starts an
 * unscaled timer that ramps the extra lights' alpha from 0 to 1.
 */
using UnityEngine;

public class EndingBackground : MonoBehaviour
{
    public GameObject lightBackground;
    public GameObject darkBackground;

    /// <summary>
    /// Cached once in Awake, so sprites added under the backgrounds later are never faded.
    /// </summary>
    private SpriteRenderer[] _lightRenderers;
    private SpriteRenderer[] _darkRenderers;

    public SpriteRenderer[] _lightEnergyRelated;

    private float _energyMax = 10.0f;

    UnscaledTimer _lightOnTimer = new UnscaledTimer();
    private float _lightOnTime = 0.5f;

    private void Awake()
    {
        _lightRenderers = lightBackground.GetComponentsInChildren<SpriteRenderer>();
        _darkRenderers = darkBackground.GetComponentsInChildren<SpriteRenderer>();

        lightBackground.SetActive(false);
        darkBackground.SetActive(false);
    }

    private void FixedUpdate()
    {
        float energy = EnergyModel.instance.GetEnergy();

        // Only the top fifth of the energy range drives the blend; with a max of 10, energy at or
        // below 8 gives filter 0, energy 9 gives 0.5, and energy 10 gives 1.
        float value = Mathf.Clamp(energy, _energyMax * 0.8f, _energyMax);
        float filter = (value - _energyMax * 0.8f) / (_energyMax * 0.2f);

        foreach (var renderer in _lightRenderers)
        {
            var prevColor = renderer.color;
            prevColor.a = filter;
            renderer.color = prevColor;
        }

        foreach (var renderer in _darkRenderers)
        {
            var prevColor = renderer.color;
            prevColor.a = 1.0f - filter;
            renderer.color = prevColor;
        }

        if(_lightOnTimer.started)
        {
            // Rate is read before RunTimer advances it, so f is forced to 1 on the step where
            // RunTimer returns true and the lights end fully opaque.
            float f = _lightOnTimer.Rate;
            if (_lightOnTimer.RunTimer())
            {
                f = 1.0f;
            }

            LightRelateAlpha(f);
        }
    }

    public void ActivateBackground()
    {
        darkBackground.SetActive(true);
        lightBackground.SetActive(true);

        LightRelatedActive(false);
    }

    public void LightRelatedActive(bool state)
    {
        foreach(var r in _lightEnergyRelated)
        {
            r.gameObject.SetActive(state);
        }
    }

    void LightRelateAlpha(float a)
    {
        foreach (var r in _lightEnergyRelated)
        {
            Color color = r.color;
            color.a = a;
            r.color = color;
        }
    }
    public void TurnOnLight()
    {
        LightRelatedActive(true);
        // Alpha is zeroed before the timer starts so the lights appear invisible rather than
        // flashing at their previous alpha.
        LightRelateAlpha(0.0f);
        _lightOnTimer.StartTimer(_lightOnTime);
    }

    static public EndingBackground CreateEndingBackground(float energyMax)
    {
        var EB = Prefab.LoadPrefab("EndingBackground");
        EB.transform.localPosition = Vector3.zero;

        var comp = EB.GetComponent<EndingBackground>();
        // Set after the prefab loads, so it replaces the serialized default of 10; Awake does not
        // read it, so the later assignment is harmless.
        comp._energyMax = energyMax;

        return comp;
    }
}
