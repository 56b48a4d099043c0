/*
 * Plays timed fades on a set of sprites placed in a room. Create loads the prefab, wraps the first
 * normalSize normal and darkSize dark settings as InnerEffect entries, and spawns a separate
 * animation prefab at the same spot. Each physics step, FixedUpdate advances one shared clock and
 * lets every entry set its renderer's visibility and alpha from it.
 */
using System.Collections.Generic;
using UnityEngine;

public class MagicalGirlTextEffect : MonoBehaviour
{

    [System.Serializable]
    public class TimeEffectSetting
    {
        public float startTime;
        public float goalTime;
        public SpriteRenderer renderer;
    }
    public TimeEffectSetting[] normal;
    public TimeEffectSetting[] dark;

    private List<InnerEffect> list;
    public static int normalSize = 3;
    public static int darkSize = 2;
    protected class InnerEffect
    {
        public float startTime;
        public float goalTime;
        public SpriteRenderer targetRenderer;
        Color color;

        public InnerEffect(float startTime, float goalTime, SpriteRenderer target)
        {
            this.startTime = startTime;
            this.targetRenderer = target;
            this.goalTime = goalTime;
            // Kept hidden until its start time passes.
            targetRenderer.enabled = false;
        }
        public void Update(float currentTime)
        {
            color = targetRenderer.color;
            // Time since this entry's start, clamped at 0; goalTime is a duration from that start,
            // not an absolute time.
            float value = currentTime - startTime;
            value = value < 0 ? 0 : value;
            // The renderer is shown only while 0 < value <= goalTime.
            if (value > goalTime)
            {
                targetRenderer.enabled = false;
            }
            else if (value == 0)
            {
                targetRenderer.enabled = false;
            }
            else if (value != 0)
            {
                targetRenderer.enabled = true;
            }
            // With UnitStep acting as a 0/1 step, alpha ramps up over the first second, holds at
            // 1, then ramps down over the last second before goalTime. Example with goalTime 5:
            // value 0.5 gives 0.5, value 2 gives 1, and value 4.5 gives 0.5.
            color.a = MathUtil.UnitStep(1 - value) * value +
                MathUtil.UnitStep(value - 1) * MathUtil.UnitStep((goalTime - 1) - value) +
                MathUtil.UnitStep(value - (goalTime - 1)) * (goalTime - value);
            targetRenderer.color = color;           

        }
    }
    // Use this for initialization
    [HideInInspector] public float elapsedTime = 0;
    [HideInInspector] public float goalTime = 5;
    public bool effectEnabled = true;
    void Start()
    {
        elapsedTime = 0;
    }

    private void FixedUpdate()
    {
        // list is built only in Create, so the object must come from Create before it steps.
        elapsedTime += Time.deltaTime;
        foreach (InnerEffect effect in list)
        {
            effect.Update(elapsedTime);
        }
    }

    public void UpdateState()
    {

    }
    public void DisableEffect()
    {
        Destroy(gameObject);
    }
    public static MagicalGirlTextEffect Create(IsolateRoom room)
    {
        var effect = Prefab.LoadPrefab("MagicalGirlTextEffect");
        effect.transform.SetParent(room.transform);
        effect.transform.position = room.transform.position;
        var script = effect.GetComponent<MagicalGirlTextEffect>();
        script.list = new List<InnerEffect>();

        // normal needs at least normalSize entries and dark at least darkSize, or the indexing
        // throws.
        for (int i = 0; i < normalSize; i++)
        {
            var newObject = new InnerEffect(script.normal[i].startTime, script.normal[i].goalTime, script.normal[i].renderer);
            script.list.Add(newObject);
        }
        for (int i = 0; i < darkSize; i++)
        {
            var newObject = new InnerEffect(script.dark[i].startTime, script.dark[i].goalTime, script.dark[i].renderer);
            script.list.Add(newObject);
        }
        var theClock = Prefab.LoadPrefab("MagicalGirlTextEffectAnim");
        theClock.transform.SetParent(room.transform);
        theClock.transform.position = room.transform.position;

        return script;
    }
}
