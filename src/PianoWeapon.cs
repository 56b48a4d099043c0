/*
 * Most attacks are a single hit from entry 0, but some are a three-hit combo whose last hit also
 * shields the workers in the owner's passage. OnAttackStart tags that last DamageInfo with param
 * "barrier", and OnGiveDamage checks for the tag as each hit lands. As a result, the barrier
 * appears at the moment of the final hit.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class PianoWeapon : EquipmentScriptBase
{
    
    private bool _isSpecial;
    
    /// <summary>
    /// Does nothing when the owner is not a worker or has no passage. Each WorkerModel found in the
    /// passage gets a new B-type BarrierBuf built with 50 and 7.5, and non-worker units are
    /// skipped.
    /// </summary>
    private void GiveBarrier()
    {
        WorkerModel ranger = model.owner as WorkerModel;
        if (ranger != null)
        {
            PassageObjectModel passage = ranger.GetMovableNode().GetPassage();
            if (passage != null)
            {
                foreach (MovableObjectNode node in passage.GetEnteredTargets())
                {
                    WorkerModel receiver = node.GetUnit() as WorkerModel;
                    if (receiver != null)
                    {
                        receiver.AddUnitBuf(new BarrierBuf(RwbpType.B, 50, 7.5f));
                    }
                }
            }
        }
    }

    public override bool OnGiveDamage(UnitModel actor, UnitModel target, ref DamageInfo dmg)
    {
        if (dmg.param == "barrier")
        {
            GiveBarrier();
        }
        return base.OnGiveDamage(actor, target, ref dmg);
    }

    public override WeaponDamageInfo OnAttackStart(UnitModel actor, UnitModel target)
    {


        float prob = UnityEngine.Random.Range(0f, 1f);
        List<DamageInfo> dmglist = new List<DamageInfo>();
        string anim = string.Empty;
        // About a 15% chance. The combo reads damage entries 1 to 3 and animation 1, so the meta
        // info needs four entries.
        if (prob < 0.15)
        {
            dmglist.Add(model.metaInfo.damageInfos[1].Copy());
            dmglist.Add(model.metaInfo.damageInfos[2].Copy());
            DamageInfo lastDmg = model.metaInfo.damageInfos[3].Copy();
            lastDmg.param = "barrier";
            dmglist.Add(lastDmg);
            anim = model.metaInfo.animationNames[1];
        }
        else
        {
            dmglist.Add(model.metaInfo.damageInfos[0].Copy());
            anim = model.metaInfo.animationNames[0];
        }
        return new WeaponDamageInfo(anim, dmglist.ToArray());
    }
}
