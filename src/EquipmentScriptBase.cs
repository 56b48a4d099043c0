/*
 * Behaviour of one piece of gear. Weapon, armour and gift scripts derive from this class and
 * override the hooks they need; the wearer calls each hook at the moment its name says. The base
 * gives the plain behaviour of the gear's static data: one hit of the first damage entry with the
 * first animation, the data's defence and bonus, every hit let through.
 */
public class EquipmentScriptBase
{
    private EquipmentModel _model;

    public EquipmentModel model
    {
        get { return _model; }
    }

    public void SetModel(EquipmentModel model)
    {
        _model = model;
    }

    /// <summary>
    /// The gear was put on actor.
    /// </summary>
    public virtual void OnEquip(UnitModel actor)
    {
    }

    /// <summary>
    /// The gear was taken off its owner.
    /// </summary>
    public virtual void OnRelease()
    {
    }

    public virtual void OnStageStart()
    {
    }

    public virtual void OnStageRelease()
    {
    }

    public virtual void OnFixedUpdate()
    {
    }

    /// <summary>
    /// The wearer takes out the weapon for a fight, or puts it away.
    /// </summary>
    public virtual void OnPrepareWeapon(UnitModel actor)
    {
    }

    public virtual void OnCancelWeapon(UnitModel actor)
    {
    }

    /// <summary>
    /// An attack of actor on target begins: the animation and the hits it lands.
    /// </summary>
    public virtual WeaponDamageInfo OnAttackStart(UnitModel actor, UnitModel target)
    {
        string animationName = model.metaInfo.animationNames.Length > 0 ? model.metaInfo.animationNames[0] : string.Empty;
        DamageInfo damage = GetDamage(actor);
        return new WeaponDamageInfo(animationName, damage == null ? new DamageInfo[0] : new DamageInfo[] { damage });
    }

    public virtual void OnAttackEnd(UnitModel actor, UnitModel target)
    {
    }

    /// <summary>
    /// A hit of actor is about to reach target; the script may change dmg. False stops the hit.
    /// </summary>
    public virtual bool OnGiveDamage(UnitModel actor, UnitModel target, ref DamageInfo dmg)
    {
        return true;
    }

    /// <summary>
    /// A hit of actor reached target.
    /// </summary>
    public virtual void OnGiveDamageAfter(UnitModel actor, UnitModel target, DamageInfo dmg)
    {
    }

    /// <summary>
    /// The wearer is about to take a hit from actor (null when no unit struck); the script may
    /// change dmg. False stops the hit.
    /// </summary>
    public virtual bool OnTakeDamage(UnitModel actor, ref DamageInfo dmg)
    {
        return true;
    }

    /// <summary>
    /// The wearer took value damage of kind type.
    /// </summary>
    public virtual bool OnTakeDamage_After(float value, RwbpType type)
    {
        return true;
    }

    /// <summary>
    /// A new copy of the weapon's damage; null for gear with none.
    /// </summary>
    public virtual DamageInfo GetDamage(UnitModel actor)
    {
        return model.metaInfo.damageInfo == null ? null : model.metaInfo.damageInfo.Copy();
    }

    /// <summary>
    /// A new copy of the armour's defence; all ones for gear with none.
    /// </summary>
    public virtual DefenseInfo GetDefense(UnitModel actor)
    {
        return model.metaInfo.defenseInfo == null ? new DefenseInfo() : model.metaInfo.defenseInfo.Copy();
    }

    /// <summary>
    /// The stats the gear adds to its wearer.
    /// </summary>
    public virtual EGObonusInfo GetBonus(UnitModel actor)
    {
        return model.metaInfo.bonus == null ? new EGObonusInfo() : model.metaInfo.bonus + new EGObonusInfo();
    }

    /// <summary>
    /// Added to the wearer's success chance when working with skill.
    /// </summary>
    public virtual float GetWorkProbSpecialBonus(UnitModel actor, SkillTypeInfo skill)
    {
        return 0f;
    }
}
