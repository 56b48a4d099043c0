/*
 * Strengthens the owner's attacks while the owner is alive at half health or below. In that state
 * damage is multiplied by 1.5, an aura is shown at the eye position, and each attack has a 20%
 * chance to be a two-hit penetrating special with range 8 instead of a range-3 splash.
 * SetNextAttackType writes the chosen range and splash into model.metaInfo between attacks.
 * Targets that survive a hit also receive BigBadWolfWeaponDebuf.
 */
using System.Collections.Generic;
using UnityEngine;

public class BigBadWolfWeapon : EquipmentScriptBase
{
    private const int _defaultRange = 3;
    private const int _specialRange = 8;
    private const float _skillHpRatio = 0.5f;
    private const float _attackBuf = 1.5f;
    private const float _specialProb = 0.2f;
    private const string _effect_src = "Effect/Agent/BigBadWolfWeaponAura";

    private GameObject aura;
    private WorkerModel worker;
    private bool isSpecial;
    private SplashInfo defaultInfo = new SplashInfo();
    private SplashInfo specialInfo = new SplashInfo();

    /// <summary>
    /// True only for a living owner at or below half health: 40 of 100 HP gives 0.4 and counts,
    /// while 60 of 100 does not.
    /// </summary>
    private bool isRaged
    {
        get
        {
            if (model.owner == null)
            {
                return false;
            }
            if (model.owner.hp <= 0f)
            {
                return false;
            }
            return model.owner.hp / model.owner.maxHp <= _skillHpRatio;
        }
    }

    /// <summary>
    /// Runs at each stage start. It caches the owner as a worker, sets up both splash descriptions,
    /// picks the first attack type and drops any aura left over.
    /// </summary>
    private void Init()
    {
        worker = model.owner as WorkerModel;
        defaultInfo.type = SplashType.SPLASH;
        defaultInfo.range = 1f;
        specialInfo.type = SplashType.PENETRATION;
        specialInfo.iff = false;
        SetNextAttackType();
        RemoveEffect();
    }

    public override void OnStageStart()
    {
        base.OnStageStart();
        Init();
    }

    public override WeaponDamageInfo OnAttackStart(UnitModel actor, UnitModel target)
    {
        List<DamageInfo> damages = new List<DamageInfo>();
        string animationName = string.Empty;
        // The special swing deals two hits from damage entry 1 with animation 1; the default swing
        // deals one hit from entry 0.
        if (isSpecial)
        {
            damages.Add(GetDamage(1));
            damages.Add(GetDamage(1));
            animationName = model.metaInfo.animationNames[1];
        }
        else
        {
            damages.Add(GetDamage(0));
            animationName = model.metaInfo.animationNames[0];
        }
        return new WeaponDamageInfo(animationName, damages.ToArray());
    }

    public override void OnAttackEnd(UnitModel actor, UnitModel target)
    {
        base.OnAttackEnd(actor, target);
        // Re-rolls after every attack, so the next swing's range and splash are already set before
        // that swing starts.
        SetNextAttackType();
    }

    /// <summary>
    /// Used only to remove the aura once the owner dies; it returns false when no worker is cached
    /// or when the check throws.
    /// </summary>
    public override bool OnTakeDamage_After(float value, RwbpType type)
    {
        if (worker == null)
        {
            return false;
        }
        try
        {
            if (worker.IsDead())
            {
                RemoveEffect();
            }
        }
        catch (System.Exception e)
        {
            Debug.LogError(e);
            return false;
        }
        return base.OnTakeDamage_After(value, type);
    }

    private void SetNextAttackType()
    {
        // A special needs both rage and a 20% roll, so every attack uses the default pattern while
        // HP is above half.
        if (isRaged && Random.value < _specialProb)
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
    /// Rage is checked when the damage is built, not when the pattern was chosen, so a special
    /// chosen earlier loses the 1.5 multiplier if HP has since risen. While raged, a 4–6 entry
    /// becomes 6–9.
    /// </summary>
    private DamageInfo GetDamage(int index)
    {
        DamageInfo damage = model.metaInfo.damageInfos[index].Copy();
        if (isRaged)
        {
            damage.max *= _attackBuf;
            damage.min *= _attackBuf;
        }
        return damage;
    }

    public override DamageInfo GetDamage(UnitModel actor)
    {
        DamageInfo damage = GetDamage(0);
        return damage;
    }

    public override void OnFixedUpdate()
    {
        base.OnFixedUpdate();
        if (GameManager.currentGameManager.state != GameState.PLAYING)
        {
            return;
        }
        if (isRaged)
        {
            // Attaches the aura once on entering rage. A failed attach returns null, so the next
            // update tries again.
            if (aura == null)
            {
                aura = AttachEffect();
                // Outside an attack the pattern is re-rolled at once, so rage can make the very
                // next swing a special; during an attack OnAttackEnd does the re-roll.
                if (!worker.IsAttackState())
                {
                    SetNextAttackType();
                }
            }
        }
        else
        {
            // Leaving rage removes the aura. Outside an attack, RemoveEffect also re-rolls to the
            // default pattern, since rage is gone.
            RemoveEffect();
        }
    }

    /// <summary>
    /// Parents the loaded prefab at the worker unit's EYE gift position with an identity local
    /// transform; any failure is logged and returns null.
    /// </summary>
    private GameObject AttachEffect()
    {
        GameObject effect = Prefab.LoadPrefab(_effect_src);
        try
        {
            Transform parent = worker.GetWorkerUnit().spriteSetter.GetGiftPos(EGOgiftAttachRegion.EYE);
            effect.transform.SetParent(parent);
            effect.transform.localScale = Vector3.one;
            effect.transform.localPosition = Vector3.zero;
            effect.transform.localRotation = Quaternion.identity;
        }
        catch (System.Exception e)
        {
            Debug.LogError(e);
            if (effect != null)
            {
                Object.Destroy(effect);
            }
            return null;
        }
        return effect;
    }

    /// <summary>
    /// Does nothing unless an aura exists; an error while destroying it is logged, and the
    /// reference is cleared either way.
    /// </summary>
    private void RemoveEffect()
    {
        if (aura != null)
        {
            try
            {
                Object.Destroy(aura);
            }
            catch (System.Exception e)
            {
                Debug.LogError(e);
            }
            aura = null;
            if (!worker.IsAttackState())
            {
                SetNextAttackType();
            }
        }
    }

    public override void OnGiveDamageAfter(UnitModel actor, UnitModel target, DamageInfo dmg)
    {
        base.OnGiveDamageAfter(actor, target, dmg);
        if (target.hp > 0f)
        {
            target.AddUnitBuf(new BigBadWolfWeaponDebuf());
        }
    }
}
