/*
 * An effect laid on a unit for a time: a slow, a shield, a curse. The unit calls each hook at the
 * moment its name says: Init when the buf is added (UnitModel.AddUnitBuf), FixedUpdate each fixed
 * step, OnTakeDamage when the unit is hit (its answer multiplies the damage), MovementScale when
 * the unit moves (its answer multiplies the speed), OnUnitPanic and OnUnitDie when the unit panics
 * or dies, OnStageRelease when the day ends, OnDestroy when the buf is removed.
 *
 * The base FixedUpdate counts remainTime down and calls Destroy once it runs out; Destroy takes
 * the buf off its unit. type names the kind of buf; with duplicateType ONLY_ONE a new buf of the
 * same type replaces the one the unit holds.
 */
using UnityEngine;

public class UnitBuf
{
    public UnitBufType type = UnitBufType.NONE;
    public BufDuplicateType duplicateType = BufDuplicateType.UNLIMIT;
    public UnitModel model;
    public float remainTime;

    public virtual void Init(UnitModel model)
    {
        this.model = model;
    }

    public virtual void FixedUpdate()
    {
        remainTime -= Time.deltaTime;
        if (remainTime <= 0f)
        {
            Destroy();
        }
    }

    /// <summary>
    /// Ends the buf now: the unit drops it and OnDestroy runs.
    /// </summary>
    public virtual void Destroy()
    {
        if (model != null)
        {
            model.RemoveUnitBuf(this);
        }
    }

    public virtual void OnDestroy()
    {
    }

    public virtual void OnUnitDie()
    {
    }

    public virtual void OnUnitPanic()
    {
    }

    public virtual void OnStageRelease()
    {
    }

    /// <summary>
    /// The factor this buf puts on a hit the unit takes; 1 leaves it unchanged.
    /// </summary>
    public virtual float OnTakeDamage(UnitModel attacker, DamageInfo damageInfo)
    {
        return 1f;
    }

    /// <summary>
    /// The factor this buf puts on the unit's speed; 1 leaves it unchanged.
    /// </summary>
    public virtual float MovementScale()
    {
        return 1f;
    }
}
