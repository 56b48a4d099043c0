/*
 * Particle display for an armor pool. Init fills the pool, and Block subtracts damage and plays a
 * burst whose colour, random position and break sub-emitters depend on the remaining fraction.
 * When armor reaches zero, the pool disables itself, shows the breaking effect and starts
 * disableTimer; once that timer reports done, FixedUpdate deactivates the object. Setting shoot
 * plays one burst, in edit mode too.
 */
using UnityEngine;

[ExecuteInEditMode]
public class SuperArmorEffect : MonoBehaviour
{
    const float rangeMin = 0;
    const float rangeMid = 0.5f;
    const float rangeMax = 1;
    const float disableTime = 10.0f;

    public ParticleSystem pSystem = default(ParticleSystem);
    public ParticleSystem breakSystem = default(ParticleSystem);
    public ParticleSystem breaking = default(ParticleSystem);
    public float MaxArmor;
    public float currentArmor;
    public Color Min;
    public Color Mid;
    public Color Max;
    public bool shoot = false;
    public float damageScale;
    public Vector2 damageScaleRange;

    private Timer disableTimer = new Timer();

    Vector3 pivot = Vector3.zero;
    Vector3 RangeMin = new Vector3(-1.5f, 0.5f);
    Vector3 RangeMax = new Vector3(1.5f, 2f);

    bool isEnabled = false;
    bool breakingEffecf = false;
    /// <summary>
    /// Remaining armor as a fraction of MaxArmor: 1 when full and 0 when broken. It drives the
    /// colour and the break threshold.
    /// </summary>
    float Scale
    {
        get { return currentArmor / MaxArmor; }
    }
    private void Update()
    {
        if (shoot)
        {
            shoot = false;
            StartEffect();
        }
    }

    private void FixedUpdate()
    {
        if (disableTimer.RunTimer())
        {
            gameObject.SetActive(false);
        }
    }

    public void Init(float maxArmorVal)
    {
        MaxArmor         = maxArmorVal;
        currentArmor     = MaxArmor;

        breaking.gameObject.SetActive(false);
        isEnabled = true;
    }

    public bool Block(float damage)
    {
        // Before Init, or after the armor has broken, damage is ignored and Block reports false.
        if (isEnabled == false)
            return false;
        currentArmor -= damage;
        if (currentArmor <= 0)
        {
            // Excess damage is dropped and armor clamps to zero. This breaking call is the only
            // one that returns true until Init runs again.
            currentArmor = 0.0f;
            isEnabled = false;
            disableTimer.StartTimer(disableTime);
            StartEffect();

            breakingEffecf = true;
            breaking.gameObject.SetActive(true);
            return true;
        }
        else
        {
            StartEffect();
        }
        return false;
    }
    private void StartEffect()
    {
        SetColor(Scale);
        SetPos();
        CheckBreakEffect();
        pSystem.Play();
    }

    private void SetPos()
    {
        // Picks a random spot in a local box from x −1.5 to 1.5 and y 0.5 to 2, keeping the
        // pivot's z.
        Vector3 pos = new Vector3(Random.Range(RangeMin.x, RangeMax.x),
            Random.Range(RangeMin.y, RangeMax.y), pivot.z);
        transform.localPosition = pos;
    }

    private void CheckBreakEffect()
    {
        var subEmitter = pSystem.subEmitters;

        // Sub-emitters and the break system run only at 10 percent armor or less, for example 8 of
        // 100 left.
        if (Scale <= 0.1f)
        {
            breakSystem.gameObject.SetActive(true);
            subEmitter.enabled = true;
        }
        else
        {
            breakSystem.gameObject.SetActive(false);
            subEmitter.enabled = false;
        }
    }

    private void SetScale(float scale)
    {
        ParticleSystem.MainModule main = pSystem.main;
        main.startSize = scale;
    }

    private void SetColor(float scale)
    {
        Color L, R;
        float tempS = 1;
        // Two-segment blend: at or below half, Min to Mid with t = 2·scale; above half, Mid to Max
        // with t = 2·scale − 1. For example, 0.25 gives halfway Min–Mid and 0.75 gives halfway
        // Mid–Max. Alpha is always 1.
        if (scale <= rangeMid)
        {
            L = Min; R = Mid;
            tempS = 2 * scale;
        }
        else
        {
            L = Mid; R = Max;
            tempS = 2 * scale - 1;
        }

        Color tempColor = new Color(
            Mathf.Lerp(L.r, R.r, tempS),
            Mathf.Lerp(L.g, R.g, tempS),
            Mathf.Lerp(L.b, R.b, tempS));

        ParticleSystem.MinMaxGradient color = new ParticleSystem.MinMaxGradient();
        color.color = tempColor;

        ParticleSystem.MainModule main = pSystem.main;
        main.startColor = tempColor;
    }
}
