/*
 * Turns each attack into three hits on animation 0: one from damage entry 0 and two from entry 1.
 * When the animation sends event 200059, it spawns an effect that faces the wielder's direction.
 * The owner is cached on equip, the effect needs a cached worker owner, and OnGiveDamage returns
 * true without calling the base.
 */
using System.Collections.Generic;
using UnityEngine;

public class SakuraWeapon : EquipmentScriptBase
{

    private const string _effectSrc = "Effect/Invoke/DamageInfo/SakuraWeaponEffect";
    private WorkerModel owner;
    private int _COUNT_ATTACK_PER_ANIM = 3;

    public override void OnEquip(UnitModel actor)
    {
        base.OnEquip(actor);
        owner = model.owner as WorkerModel;
    }

    public override WeaponDamageInfo OnAttackStart(UnitModel actor, UnitModel target)
    {
        List<DamageInfo> dmglist = new List<DamageInfo>();

        dmglist.Add(model.metaInfo.damageInfos[0].Copy());

        // Runs one fewer time than _COUNT_ATTACK_PER_ANIM because the first hit already came from
        // entry 0.
        for (int i = 0; i < _COUNT_ATTACK_PER_ANIM - 1; i++ )
        {
            dmglist.Add(model.metaInfo.damageInfos[1].Copy());
        }

        if (actor is WorkerModel && owner != null )
        {
            owner.GetWorkerUnit().animEventHandler.SetAnimEvent(OnAnimCalled);
        }
        return new WeaponDamageInfo(model.metaInfo.animationNames[0], dmglist.ToArray());
    }

    public override bool OnGiveDamage(UnitModel actor, UnitModel target, ref DamageInfo dmg)
    {
        return true;
    }

    private void OnAnimCalled(int i)
    {
        if (i != 200059) return;
        MakeEffect();
    }

    private void MakeEffect()
    {
        if (owner == null) return;

        GameObject effect = Prefab.LoadPrefab(_effectSrc);
        effect.transform.SetParent(EffectLayer.currentLayer.transform);
        effect.transform.position = owner.GetCurrentViewPosition();

        Vector3 effectLossyScale = effect.transform.lossyScale;     
        Vector3 scale = Vector3.one * owner.GetMovableNode().currentScale;

        UnitDirection dir = owner.GetMovableNode().GetDirection();
        if(dir == UnitDirection.RIGHT)
        {
            // Facing right negates the x scale, so the effect points the same way as the wielder.
            scale.x = scale.x * (-1);
        }
        effect.transform.localScale = scale;
        effect.transform.localRotation = Quaternion.identity;
    }


}
