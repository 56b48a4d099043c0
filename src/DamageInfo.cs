/*
 * One hit: its kind (RwbpType) and the range its amount is drawn from (min to max, drawn anew for
 * each GetDamage). param tags a hit for the scripts that look for it.
 */
using UnityEngine;

public class DamageInfo
{
    public RwbpType type;
    public float min;
    public float max;
    public string param = string.Empty;

    public DamageInfo(RwbpType type, float damage)
    {
        this.type = type;
        min = damage;
        max = damage;
    }

    public DamageInfo(RwbpType type, float min, float max)
    {
        this.type = type;
        this.min = min;
        this.max = max;
    }

    public DamageInfo(RwbpType type, int min, int max)
    {
        this.type = type;
        this.min = min;
        this.max = max;
    }

    /// <summary>
    /// No damage of no kind; a new instance each time.
    /// </summary>
    public static DamageInfo zero
    {
        get { return new DamageInfo(RwbpType.N, 0f); }
    }

    public DamageInfo Copy()
    {
        DamageInfo info = new DamageInfo(type, min, max);
        info.param = param;
        return info;
    }

    /// <summary>
    /// An amount between min and max.
    /// </summary>
    public float GetDamage()
    {
        return max > min ? Random.Range(min, max) : min;
    }

    /// <summary>
    /// An amount scaled by the defence against this hit's kind.
    /// </summary>
    public float GetDamageWithDefenseInfo(DefenseInfo defense)
    {
        float amount = GetDamage();
        return defense == null ? amount : amount * defense.GetMultiplier(type);
    }
}
