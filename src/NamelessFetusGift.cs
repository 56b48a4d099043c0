/// <summary>
/// Scales each incoming hit's damage range by 0.95 before the base handler runs, so a 10–20 hit
/// becomes 9.5–19.
/// </summary>
public class NamelessFetusGift : EquipmentScriptBase
{
    public override bool OnTakeDamage(UnitModel actor, ref DamageInfo dmg)
    {
        dmg.min *= 0.95f;
        dmg.max *= 0.95f;
        return base.OnTakeDamage(actor, ref dmg);
    }
}
