/*
 * Keeps the Tiphereth core out of play. Once its view is set up, it switches off its movable node.
 * It refuses damage and attack targeting, cannot be suppressed in any way, and is not detected in
 * its passage. It shows no escape UI or HP slider.
 */
using UnityEngine.UI;

/// <summary>
/// The Tiphereth core: it stands in its department, out of reach, and shows the phase of the
/// suppression (SetPhase).
/// </summary>
public class TipherethCoreScript : CreatureBase
{
    private TipherethCoreAnim _animScript;
    private int _phase;

    public TipherethBossBase bossBase;

    public override void OnViewInit(CreatureUnit unit)
    {
        _animScript = unit.animTarget as TipherethCoreAnim;
        // When the view's animation target is not a TipherethCoreAnim, phase changes are still
        // stored but nothing shows them.
        if (_animScript != null)
        {
            _animScript.SetScript(this);
        }
        model.GetMovableNode().SetActive(false);
    }

    public void SetPhase(int phase)
    {
        // Repeated phases are dropped, so the animation hears only changes. Because _phase starts
        // at 0, a first SetPhase(0) does nothing.
        if (phase == _phase)
        {
            return;
        }
        _phase = phase;
        if (_animScript != null)
        {
            _animScript.OnPhaseChange(phase);
        }
    }

    public override bool IsSensoredInPassage()
    {
        return false;
    }

    public override bool IsSuppressable()
    {
        return false;
    }

    public override bool IsAutoSuppressable()
    {
        return false;
    }

    public override bool IsIndirectSuppressable()
    {
        return false;
    }

    public override bool CanTakeDamage(UnitModel attacker, DamageInfo dmg)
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
