/*
 * Animates a Censored through Animator parameters and passes numbered animation events on to its
 * script. The Start methods set Attack, Special, Kill, Move or a trigger. OnCalled maps event
 * codes to script callbacks for healing, sacrifice, making a child and the dead-scene steps, and
 * the end callbacks clear the matching flags. Eat and heal effects spawn at the creature's
 * position, scaled to its size. SetScript has to run first, because it builds the optimizer module
 * and resets the flags, and every callback uses script.
 */
using UnityEngine;

public class CensoredAnim : CreatureAnimEventCalled
{
    private const string _effect_src = "Effect/Creature/Censored/";
    private const string _effect_eat = "CensoredEatEffect";
    private const string _effect_heal = "CensoredHealEffect";

    Censored script;

    private SpineOptimizerModule _module;

    public void SetScript(Censored script)
    {
        this.script = script;
        _module = new SpineOptimizerModule(
            animator.GetComponent<Spine.Unity.SkeletonRenderer>(),
            script.model
        );
        // Clears every flag this class reads, so the creature starts idle.
        Init();
    }

    private void Update()
    {
        if (_module != null)
            _module.Update();
    }

    public void Init()
    {
        animator.SetBool("Attack", false);
        animator.SetBool("Special", false);
        animator.SetBool("Dead", false);
        animator.SetBool("Kill", false);
    }

    public override void AttackDamageTimeCalled()
    {
        base.AttackDamageTimeCalled();
        script.OnAttackDamageTimeCalled();
    }

    public override void OnCalled(int i)
    {
        base.OnCalled(i);
        // Codes 4 and 10 both make the eat effect, but only code 4 also deals dead-scene damage.
        // Unlisted codes only reach the base class.
        switch (i)
        {
            case 0:
                {
                    AttackEnd();
                    break;
                }

            case 1:
                {
                    Heal();
                    break;
                }

            case 2:
                {
                    SpecialEnd();
                    break;
                }

            case 3:
                {
                    DeadSceneEnd();
                    break;
                }

            case 4:
                {
                    GiveDeadSceneDmg();
                    MakeEatEffect();
                    break;
                }

            case 5:
                {
                    MakeChildCreature();
                    break;
                }
            case 6:
                {
                    SacrificeEnd();
                    break;
                }
            case 7:
                {
                    Sacrifice();
                    break;
                }
            case 8:
                {
                    ExplodeDead();
                    break;
                }
            case 9:
                {
                    DeadSceneStart();
                    break;
                }
            case 10:
                {
                    MakeEatEffect();
                    break;
                }
            case 11:
                {
                    FirstHeal();
                    break;
                }
        }
    }

    public void OnAttackStart()
    {
        // The integer Random.Range excludes its upper bound, so AttackType is 0 or 1.
        int type = Random.Range(0, 2);
        animator.SetInteger("AttackType", type);
        animator.SetBool("Attack", true);
    }

    /// <summary>
    /// The script is told before Attack is cleared, so IsMovable still returns false while
    /// OnAttackEnd runs.
    /// </summary>
    private void AttackEnd()
    {
        script.OnAttackEnd();
        animator.SetBool("Attack", false);
    }

    public void OnSpecialStart()
    {
        animator.SetBool("Special", true);
        MakeHealEffect();
    }

    private void FirstHeal()
    {
        script.OnFirstHeal();
    }

    private void Heal()
    {
        // The camera shakes as the heal lands, before the script applies the heal.
        CameraMover.instance.Recoil(CameraRecoilType.Height, 0.3f, 3, 0.2f);
        script.Heal();
    }

    private void SpecialEnd()
    {
        script.OnSpecialEnd();
        animator.SetBool("Special", false);
    }

    public void OnSetDeadScene()
    {
        animator.SetBool("Kill", true);
    }

    private void DeadSceneStart()
    {
        script.OnDeadSceneStart();
    }

    private void ExplodeDead()
    {
        script.ExplodeDead();
    }

    /// <summary>
    /// Clears Attack as well as Kill, so the creature leaves the dead scene with no attack still
    /// pending.
    /// </summary>
    private void DeadSceneEnd()
    {
        script.OnDeadSceneEnd();
        animator.SetBool("Attack", false);
        animator.SetBool("Kill", false);
    }


    /// <summary>
    /// Movement is blocked while Attack, Special or Dead is set. Move and Kill are not checked.
    /// </summary>
    public bool IsMovable()
    {
        if (animator.GetBool("Attack"))
            return false;
        if (animator.GetBool("Special"))
            return false;
        if (animator.GetBool("Dead"))
            return false;
        return true;
    }

    public bool IsInDeadScene()
    {
        return animator.GetBool("Kill");
    }

    public void OnMove()
    {
        animator.SetBool("Move", true);
    }

    public void OnStop()
    {
        animator.SetBool("Move", false);
    }

    public void OnEscape()
    {
        animator.SetTrigger("Escape");
    }

    public void StartSacrifice()
    {
        animator.SetTrigger("Sacrifice");
    }

    private void Sacrifice()
    {
        script.Sacrifice();
    }

    private void SacrificeEnd()
    {
        script.OnSacrificeSuccess();
    }

    private void GiveDeadSceneDmg()
    {
        script.OnGiveDeadSceneDmg();
    }

    private void MakeChildCreature()
    {
        script.MakeChild();
    }

    private void MakeHealEffect()
    {
        MakeEffect(_effect_heal);
    }

    private void MakeEatEffect()
    {
        MakeEffect(_effect_eat);
    }

    /// <summary>
    /// Placed at this object's position with a uniform scale equal to the movable's current scale;
    /// for example, 0.8 gives (0.8, 0.8, 0.8).
    /// </summary>
    private GameObject MakeEffect(string src)
    {
        float currentScale = script.movable.currentScale;
        GameObject effect = Prefab.LoadPrefab(_effect_src + src);
        effect.transform.position = transform.position;
        effect.transform.localRotation = Quaternion.identity;
        effect.transform.localScale = Vector3.one * currentScale;
        return effect;
    }
}
