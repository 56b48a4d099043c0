/*
 * Floating encounter marker spawned on a unit's node that shows a level-specific icon and colour
 * and rises over time. The plain overloads spawn the EncounterEffect prefab with either a
 * one-second scaled lifetime or a given unscaled one and rename it after the owner; the level
 * overloads then call SetData. Update replaces the base behaviour, so the marker drifts upward
 * instead of following the node.
 */
using UnityEngine;
using UnityEngine.UI;

public class EncounterEffect : EffectInvoker
{
    public EncounterDamageLevel damageLevel;

    public Sprite[] level_Exclams;
    public Color[] level_Color;

    [Header("unique")]
    public Text StateText;
    public Image Icon;
    public float Speed = 1.0f;    // Default : 1.0f

    #region Invoker
    public static EncounterEffect Invoker(MovableObjectNode mov)
    {
        EncounterEffect result = EffectInvoker.Invoker("EncounterEffect", mov, 1.0f, false) as EncounterEffect;
        result.name = "EncounterEffect_(owner:" + mov.GetUnit().GetUnitName() + ")";
        return result;
    }
    public static EncounterEffect Invoker(MovableObjectNode mov, float time)
    {
        EncounterEffect result = EffectInvoker.Invoker("EncounterEffect", mov, time, true) as EncounterEffect;
        result.name = "EncounterEffect_(owner:" + mov.GetUnit().GetUnitName() + ")";
        return result;
    }
    public static EncounterEffect Invoker(MovableObjectNode mov, int level)
    {
        EncounterEffect invoker = Invoker(mov);
        invoker.SetData(level);
        return invoker;
    }
    public static EncounterEffect Invoker(MovableObjectNode mov, int level, float time)
    {
        EncounterEffect invoker = Invoker(mov, time);
        invoker.SetData(level);
        return invoker;
    }
    #endregion

    /// <summary>
    /// level indexes both level_Exclams and level_Color, so both arrays need at least level + 1
    /// entries; the colour is shared by text and icon, and the icon is resized to its sprite.
    /// </summary>
    private void SetData(int level)
    {
        Sprite level_exclam = level_Exclams[level];
        var color = level_Color[level];
        var state = StateText;
        Image exclam_img = Icon;
        state.color = exclam_img.color = color;
        exclam_img.sprite = level_exclam;
        exclam_img.SetNativeSize();
    }

    #region Update
    // Update is called once per frame
    protected override void Update()
    {
        // Rises by Speed units per unscaled second, so it keeps moving even when Time.timeScale is
        // zero; with Speed 1, half a second lifts it 0.5 units. The base Update is not called, so
        // Attach has no effect here.
        transform.position = new Vector3(transform.position.x, transform.position.y + Time.unscaledDeltaTime * Speed, transform.position.z);
    }
    #endregion
}
