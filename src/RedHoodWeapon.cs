/*
 * Switches the wielder between a short-range splash attack and a range-15 penetrating shot, which
 * has a 30% chance per attack and its own animation and gun-fire effect. SetNextAttackType
 * rewrites the shared metaInfo range and splashInfo after every attack, so the next attack is
 * decided in advance. While the owner is at or below half HP, damage is multiplied by 1.5, an aura
 * is shown and the splash iff flag is cleared. Init must run at stage start before any of this.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class RedHoodWeapon : EquipmentScriptBase
{
    private const int _defaultRange = 3;
    private const int _specialRange = 15;

    private const float _skillHpRatio = 0.5f;
    private const float _attackBuf = 1.5f;

    private const float _specialProb = 0.3f;

    private SplashInfo defaultInfo = new SplashInfo();
    private SplashInfo specialInfo = new SplashInfo();


    private GameObject aura;
    private const string _effect_src = "Effect/Agent/RedHoodWeaponAura";
    private const string _gun_fire = "Effect/Agent/RedHoodWeaponGunFire";

    private WorkerModel worker;

    private bool isSpecial = false;

    /// <summary>
    /// False for a missing or dead owner. For example, 40 of 100 HP gives 0.4, which is within the
    /// 0.5 limit.
    /// </summary>
    bool isRaged
    {
        get
        {
            if (model.owner == null) return false;
            if (model.owner.hp <= 0) return false;
            return (model.owner.hp / model.owner.maxHp) <= _skillHpRatio;
        }
    }

    /// <summary>
    /// Caches the owner as a worker, which the attack and effect code use, and sets both splash
    /// shapes. It also pre-rolls the first attack type and removes any leftover aura.
    /// </summary>
    void Init()
    {
        worker = model.owner as WorkerModel;
        defaultInfo.type = SplashType.SPLASH;
        defaultInfo.range = 1;

        specialInfo.type = SplashType.PENETRATION;
        SetNextAttackType();
        RemoveEffect();

        // Sets iff on whichever splash info SetNextAttackType just installed; OnFixedUpdate then
        // toggles it with rage.
        model.metaInfo.splashInfo.iff = true;
    }

    public override void OnStageStart()
    {
        base.OnStageStart();
        Init();
    }

    public override WeaponDamageInfo OnAttackStart(UnitModel actor, UnitModel target)
    {
        List<DamageInfo> dmglist = new List<DamageInfo>();
        string anim = string.Empty;
        if(isSpecial)
        {
            dmglist.Add(GetDamage(2));
            anim = model.metaInfo.animationNames[1];
            // Registers OnAnimCalled so the special animation's event can fire the gun effect;
            // OnAttackEnd clears it again.
            worker.GetWorkerUnit().animEventHandler.SetAnimEvent(OnAnimCalled);

        }
        else
        {
            int index = 0;
            // Normal attacks pick damage entry 0 or 1 with even odds but always use animation 0.
            if(UnityEngine.Random.value < 0.5)
                index = 1;
            dmglist.Add(GetDamage(index));

            anim = model.metaInfo.animationNames[0];
        }
        return new WeaponDamageInfo(anim, dmglist.ToArray());
    }

    public override void OnAttackEnd(UnitModel actor, UnitModel target)
    {
        base.OnAttackEnd(actor, target);
        // Rolls the next attack now, so metaInfo range and splash are already set before that
        // attack starts.
        SetNextAttackType();
        worker.GetWorkerUnit().animEventHandler.SetAnimEvent(null);
    }

    public override bool OnTakeDamage_After(float value, RwbpType type)
    {
       
       if(worker == null)
            return false;
       

        try
        {
            // Drops the aura once the wielder is dead; any exception is logged and reported as
            // false.
            if (worker.IsDead())
                RemoveEffect();
        }
        catch(Exception e)
        {
            Debug.LogError(e);
            return false;
        }

        return base.OnTakeDamage_After(value, type);

    }


    /// <summary>
    /// Example: a roll of 0.2 is below 0.3, giving range 15 with penetration, while 0.7 gives range
    /// 3 with a 1-range splash. The stored instance itself goes into metaInfo, so later edits to
    /// metaInfo.splashInfo change that instance.
    /// </summary>
    void SetNextAttackType()
    {
        if (UnityEngine.Random.value < _specialProb)
        {
            isSpecial = true;
            model.metaInfo.range = _specialRange;
            model.metaInfo.splashInfo = specialInfo;
        }
        else
        {
            isSpecial = false;
            model.metaInfo.range = _defaultRange;
            model.metaInfo.splashInfo = defaultInfo;
        }
    }

    /// <summary>
    /// Copies the entry before scaling so the meta damage stays unchanged; while raged, 4–8 becomes
    /// 6–12.
    /// </summary>
    DamageInfo GetDamage(int index)
    {
        DamageInfo dmg = model.metaInfo.damageInfos[index].Copy();
        if(isRaged)
        {
            dmg.max *= _attackBuf;
            dmg.min *= _attackBuf;
        }
        return dmg;
    }

    public override DamageInfo GetDamage(UnitModel actor)
    {
        DamageInfo dmg = GetDamage(0);
        return dmg;
    }

    public override void OnFixedUpdate()
    {
        base.OnFixedUpdate();

        // Aura and iff stay as they are outside the PLAYING state.
        if(GameManager.currentGameManager.state != GameState.PLAYING)
        {
            return;
        }

        if (isRaged)
        {
            if(aura == null)
                aura = AttachEffect();
             model.metaInfo.splashInfo.iff = false;
        }
        else
        {
            RemoveEffect();
            model.metaInfo.splashInfo.iff = true;
        }
    }

    /// <summary>
    /// Logs the exception and returns null if parenting fails. Because aura stays null, a later
    /// frame tries again.
    /// </summary>
    GameObject AttachEffect()
    {
        GameObject effect = Prefab.LoadPrefab(_effect_src);
        try
        {
            effect.transform.SetParent(worker.GetWorkerUnit().gameObject.transform);
            effect.transform.localScale = Vector3.one;
            effect.transform.localPosition = Vector3.zero;
            effect.transform.localRotation = Quaternion.identity;
        }
        catch(Exception e)
        {
            Debug.LogError(e);
            if (effect != null)
                GameObject.Destroy(effect);
            return null;
        }
        return effect;
    }

    void RemoveEffect()
    {

        if (aura != null)
        {
            try
            {
                GameObject.Destroy(aura);
            }
            catch(Exception e)
            {
                Debug.LogError(e);
            }
            aura = null;
        }
    }

    public void OnAnimCalled(int i)
    {
        // Only event 200032 spawns the gun fire; other ids are ignored.
        if(i == 200032)
        {
            MakeGunFire();
        }
    }

    void MakeGunFire()
    {
        Vector3 pos = worker.GetCurrentViewPosition();
        GameObject fire = Prefab.LoadPrefab(_gun_fire);
        fire.transform.position = pos;
        fire.transform.localScale = Vector3.one * worker.GetMovableNode().currentScale;
        fire.transform.localRotation = Quaternion.identity;
        SoundEffectPlayer.PlayOnce("creature/RedHood/RedHood_Gun", pos);
    }


}
