using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Controls Yggdrasil's animator state and overlays: a Transform bool, a Bless trigger, flower
/// objects shown or hidden at random, and a set of tint filters whose alpha moves together.
/// SetScript stores the script, builds the Spine optimizer that Update ticks, and resets everything
/// through Init.
/// </summary>
public class YggdrasilAnim : CreatureAnimEventCalled
{
    private const string TRANSFORM_EFFECT_SRC = "Effect/Creature/Yggdrasil/YggdrasilTransformEffect";

    public GameObject[] flowers;
    public SpriteRenderer[] filters;
    public BufRenderer blessObject;

    private Yggdrasil script;
    private SpineOptimizerModule _module;

    public void SetScript(Yggdrasil script)
    {
        this.script = script;
        _module = new SpineOptimizerModule(animator.GetComponent<Spine.Unity.SkeletonRenderer>(), script.model, 1f);
        Init();
    }

    void Update()
    {
        if(_module != null)
        {
            _module.Update();
        }
    }

    /// <summary>
    /// Resets to untransformed without the transform effect, clears any pending Bless trigger,
    /// makes the filters transparent and hides every flower.
    /// </summary>
    public void Init()
    {
        SetTransformWithoutEffect(false);
        animator.ResetTrigger("Bless");
        SetFilters(0f);
        InitFlower();
    }

    public void InitFlower()
    {
        int count = flowers.Length;
        for (int i = 0; i < count; ++i)
        {
            flowers[i].SetActive(false);
        }
    }

    /// <summary>
    /// Shows one randomly chosen hidden flower, and does nothing when all of them are already
    /// shown.
    /// </summary>
    public void AddFlower()
    {
        List<GameObject> nonActive = new List<GameObject>();

        int count = flowers.Length;
        for (int i = 0; i < count; ++i)
        {
            if (!flowers[i].activeSelf)
            {
                nonActive.Add(flowers[i]);
            }
        }

        if (nonActive.Count > 0)
        {
            int index = Random.Range(0, nonActive.Count);
            GameObject targetFlower = nonActive[index];
            targetFlower.SetActive(true);
        }
    }

    /// <summary>
    /// Hides one randomly chosen shown flower, and does nothing when none is shown.
    /// </summary>
    public void ReduceFlower()
    {
        List<GameObject> active = new List<GameObject>();

        int count = flowers.Length;
        for (int i = 0; i < count; ++i)
        {
            if (flowers[i].activeSelf)
            {
                active.Add(flowers[i]);
            }
        }

        if (active.Count > 0)
        {
            int index = Random.Range(0, active.Count);
            GameObject targetFlower = active[index];
            targetFlower.SetActive(false);
        }
    }

    public void AddFilters(float alpha)
    {
        foreach (SpriteRenderer filter in filters)
        {
            Color c = filter.color;
            // The sum is clamped, so 0.9 plus 0.3 gives 1 rather than 1.2.
            c.a = Mathf.Clamp(c.a + alpha, 0f, 1f);
            filter.color = c;
        }
    }

    public void ReduceFilters(float alpha)
    {
        foreach (SpriteRenderer filter in filters)
        {
            Color c = filter.color;
            c.a = Mathf.Clamp(c.a - alpha, 0f, 1f);
            filter.color = c;
        }
    }

    /// <summary>
    /// Reads only the first filter and takes its alpha for all of them; an empty array or a null
    /// first entry gives 0.
    /// </summary>
    public float GetCurrentAlpha()
    {
        float alpha = 0f;

        if (filters.Length > 0)
        {
            SpriteRenderer spriteRenderer = filters[0];
            if (spriteRenderer != null)
            {
                alpha = spriteRenderer.color.a;
            }
        }
        else
        {
            return 0f;
        }

        return alpha;
    }

    public void SetFilters(float alpha)
    {
        foreach (SpriteRenderer filter in filters)
        {
            Color c = filter.color;
            c.a = Mathf.Clamp(alpha, 0f, 1f);
            filter.color = c;
        }
    }

    /// <summary>
    /// Sets the bool only; SetTransform does the same after spawning the transform effect.
    /// </summary>
    public void SetTransformWithoutEffect(bool isTransform)
    {
        animator.SetBool("Transform", isTransform);
    }

    public void SetTransform(bool isTransform)
    {
        TransformEffect();
        animator.SetBool("Transform", isTransform);
    }

    public void OnBless()
    {
        animator.SetTrigger("Bless");
    }

    public bool IsTransformed()
    {
        // The animator bool holds the state, so this reflects both setters.
        return animator.GetBool("Transform");
    }


    /// <summary>
    /// The effect is parented to Yggdrasil at zero local offset, with no rotation and unit scale,
    /// so it follows and scales with it.
    /// </summary>
    private void TransformEffect()
    {
        GameObject transformEffect = Prefab.LoadPrefab(TRANSFORM_EFFECT_SRC);
        transformEffect.transform.SetParent(gameObject.transform);
        transformEffect.transform.localPosition = Vector3.zero;
        transformEffect.transform.localRotation = Quaternion.Euler(Vector3.zero);
        transformEffect.transform.localScale = Vector3.one;
    }
}
