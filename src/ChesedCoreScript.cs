/*
 * Supplies a boss core creature that combat cannot touch: every damage, targeting, sensing and
 * suppression hook returns false, and no HP bar or escape UI is shown.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Random = UnityEngine.Random;

public class ChesedCoreScript : CreatureBase
{
    private ChesedCoreAnim _animScript;

    public ChesedBossBase bossBase;

    public ChesedCoreAnim AnimScript => _animScript;

    /// <summary>
    /// Caches the animation target and registers this script with it; the cast yields null if the
    /// target is of another type.
    /// </summary>
    public override void OnViewInit(CreatureUnit unit)
    {
        _animScript = unit.animTarget as ChesedCoreAnim;
        AnimScript.SetScript(this);
        model.GetMovableNode().SetActive(false); // default active = false
    }

    public override bool IsSensoredInPassage()
    {
        return false; // not sensor creature: hostile unit won't automatically attack this unit
    }

    public override bool IsSuppressable()
    {
        return false; // can't be suppressed
    }

    public override bool IsAutoSuppressable()
    {
        return false;
    }

    public override bool IsIndirectSuppressable()
    {
        return false;
    }

    public override bool  CanTakeDamage(UnitModel attacker, DamageInfo dmg)
    {
        return false;
    }

    public override bool HasEscapeUI()
    {
        return false;
    }

    public override bool SetHpSlider(Slider slider)
    {
        return false;
    }

    public override bool IsAttackTargetable()
    {
        return false;
    }


}
