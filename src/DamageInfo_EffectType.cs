/// <summary>
/// Damage effect timing: ANIM_START (0) or DAMAGE_INVOKED (1).
/// </summary>
public enum DamageInfo_EffectType
{
		ANIM_START,
		DAMAGE_INVOKED
}
