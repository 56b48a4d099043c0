/*
 * Gives each attack a random pattern, with kill-based stat growth and slows. 70% of attacks are
 * one hit that slows only the target. The other 30% are a six-hit special that slows every hostile
 * unit in the owner's passage. A killing hit can grant the owner a permanent +3 hp and +3 battle,
 * up to ten times per stage.
 */
using System.Collections.Generic;
using UnityEngine;

public class DangoCreatureWeapon : EquipmentScriptBase
{
    private const float _patternProb = 0.7f;
    private const int _bufMax = 10;
    private const int _justiceBuf = 3;
    private const int _fortitudeBuf = 3;

    /// <summary>
    /// Counts the kill buffs granted this stage; once it reaches 10, further kills give nothing,
    /// which caps the gain at +30 in each stat.
    /// </summary>
    private int _bufCount;
    private bool _isSpecial;
    /// <summary>
    /// Reset at each attack start. Cleared when a hit lands on a target that is already dead or
    /// leaves its target alive.
    /// </summary>
    private bool skillAvailable = true;

    public override void OnStageStart()
    {
        base.OnStageStart();
        _bufCount = 0;
        skillAvailable = true;
        _isSpecial = false;
    }

    public override WeaponDamageInfo OnAttackStart(UnitModel actor, UnitModel target)
    {
        List<DamageInfo> damages = new List<DamageInfo>();
        string animationName = string.Empty;
        float roll = Random.value;
        skillAvailable = true;
        if (roll < _patternProb)
        {
            damages.Add(model.metaInfo.damageInfos[0].Copy());
            animationName = model.metaInfo.animationNames[0];
            _isSpecial = false;
        }
        else
        {
            damages.Add(model.metaInfo.damageInfos[1].Copy());
            // The special uses entry 1 followed by five copies of entry 2, six hits in all, with
            // animation 1.
            for (int i = 0; i < 5; i++)
            {
                damages.Add(model.metaInfo.damageInfos[2].Copy());
            }
            animationName = model.metaInfo.animationNames[1];
            _isSpecial = true;
        }
        return new WeaponDamageInfo(animationName, damages.ToArray());
    }

    public override void OnAttackEnd(UnitModel actor, UnitModel target)
    {
        base.OnAttackEnd(actor, target);
        _isSpecial = false;
    }

    public override bool OnGiveDamage(UnitModel actor, UnitModel target, ref DamageInfo dmg)
    {
        // A hit landing on a target already at 0 HP can't count as a kill.
        if (target.hp <= 0f)
        {
            skillAvailable = false;
        }
        return base.OnGiveDamage(actor, target, ref dmg);
    }

    public override void OnGiveDamageAfter(UnitModel actor, UnitModel target, DamageInfo dmg)
    {
        // A surviving target cancels the buff until the next attack starts. So in a special, if
        // hit 1 leaves the target alive and hit 2 kills it, no buff is granted.
        if (target.hp > 0f)
        {
            skillAvailable = false;
        }
        if (skillAvailable && _bufCount < _bufMax)
        {
            WorkerModel worker = actor as WorkerModel;
            UnitStatBuf buf = new UnitStatBuf(float.MaxValue);
            buf.duplicateType = BufDuplicateType.UNLIMIT;
            buf.primaryStat.hp += _fortitudeBuf;
            buf.primaryStat.battle += _justiceBuf;
            worker.AddUnitBuf(buf);
            _bufCount++;
        }
        if (_isSpecial)
        {
            // A special slows every hostile unit in the owner's current passage; a normal hit
            // slows only its target, and only if that target is alive.
            SlowAll(actor.GetMovableNode().currentPassage);
        }
        else
        {
            SlowTarget(target);
        }
        base.OnGiveDamageAfter(actor, target, dmg);
    }

    private void SlowTarget(UnitModel target)
    {
        if (target.hp > 0f)
        {
            target.AddUnitBuf(new DangoCreatureWeaponSlow_Normal());
        }
    }

    private void SlowAll(PassageObjectModel passage)
    {
        if (passage != null)
        {
            foreach (MovableObjectNode node in passage.GetEnteredTargets(model.owner.GetMovableNode()))
            {
                UnitModel unit = node.GetUnit();
                if (IsHostile(unit))
                {
                    unit.AddUnitBuf(new DangoCreatureWeaponSlow_Special());
                }
            }
        }
    }

    /// <summary>
    /// Rejects dead or untargetable units and the owner itself. A unit then counts as hostile if
    /// the owner treats it as hostile, if the owner is a panicking worker, or if it is a creature.
    /// </summary>
    private bool IsHostile(UnitModel target)
    {
        if (target.hp <= 0f)
        {
            return false;
        }
        if (!target.IsAttackTargetable())
        {
            return false;
        }
        WorkerModel worker = model.owner as WorkerModel;
        if (target == worker)
        {
            return false;
        }
        if (model.owner.IsHostile(target))
        {
            return true;
        }
        if (worker != null && worker.IsPanic())
        {
            return true;
        }
        if (target is CreatureModel)
        {
            return true;
        }
        return false;
    }
}
