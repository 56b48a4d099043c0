/*
 * A breakable egg item. It watches physical damage for the first hit that takes hp from at least
 * half of maxHp to below half, and plays the half-damaged animation once when that happens. On
 * break-down it plays the death animation and destroys the attached sound player. A breakDown flag
 * makes repeated break-down calls do nothing.
 */
using UnityEngine;
using UI;
using UnityEngine.Serialization;
using UnityEngine.UI;

public class BirdEggObject : StandingItemScriptBase
{
    private bool halfActivated = false;
    private bool breakDown = false;
    private SoundEffectPlayer sep;

    private BirdEggAnim animScript
    {
        get
        {
            return _animScript as BirdEggAnim;
        }
    }

    public void SetSound(SoundEffectPlayer sep)
    {
        this.sep = sep;
        // The sound player is moved to the egg's animation position so the sound comes from the
        // egg.
        sep.transform.position = animScript.transform.position;
    }

    public override void OnTakePhyisclaDamage(float damage)
    {
        if (!halfActivated)
        {
            float half = model.maxHp / 2;
            // Example: maxHp 100, hp 60, damage 15 gives next 45, which is below 50, so the half
            // animation fires. A hit that starts from hp 45 fails this test, and halfActivated
            // stops any repeat.
            if (model.hp >= half)
            {
                float next = model.hp - damage;
                if (next < half)
                {
                    halfActivated = true;
                    ActivateAnimHalf();
                    ActivateScript();
                }
            }
        }
    }

    public void ActivateAnimHalf()
    {
        animScript.OnHalf();
    }

    public override void OnBreakDown()
    {
        if (breakDown) return;
        breakDown = true;
        base.OnBreakDown();
        animScript.OnDead();
        var bird = (model.owner as CreatureModel).script as BossBird;
        if (sep != null) {
            GameObject.Destroy(sep.gameObject);
            sep = null;
        }
    }

    public bool IsEnabled()
    {
        return model.hp > 0;
    }

    public void ActivateScript()
    {
        var bird = (model.owner as CreatureModel).script as BossBird;
    }

    public override string GetName()
    {
        return name;
    }

    public override bool HasName()
    {
        return true;
    }
}
