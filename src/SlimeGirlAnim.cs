/*
 * Drives the slime creature's Animator from gameplay calls and sends animation events back to the
 * SlimeGirl script. SetScript must run first: it stores the script, builds an optimizer module for
 * the main skeleton (and a second one when defaultAnimator is set), then calls Init to reset the
 * visible body and the action flags. Gameplay raises the Attack, Heal and Skill bools, and the
 * animation events in OnCalled notify the script and then clear them, so each flag stays true for
 * the length of its clip. AttackCalled(0) spawns the skill projectile and aims it along the
 * passage toward the side the creature faces.
 */
using UnityEngine;
using Spine.Unity;


public class SlimeGirlAnim : CreatureAnimEventCalled
{
    public GameObject defaultObj;
    public Animator defaultAnimator;
    public GameObject escapeObj;
    public GameObject enrageEffectPos;
    public GameObject projectilePos;

    const string SKILL_PROJECTILE_SRC = "Effect/Creature/SlimeGirl/SlimeGirlSkillProjectile";

    public BufRenderer bufUnit;

    SlimeGirl script;

    SpineOptimizerModule _module1;
    SpineOptimizerModule _module2;

    public void SetScript(SlimeGirl script)
    {
        this.script = script;
        _module1 = new SpineOptimizerModule(animator.GetComponent<SkeletonRenderer>(), script.model);
        // The default-form animator is optional; without it the second module stays null and
        // Update skips it.
        if(defaultAnimator != null)
        {
            _module2 = new SpineOptimizerModule(defaultAnimator.GetComponent<SkeletonRenderer>(), script.model);
        }
        Init();
    }

    void Update()
    {
        if(_module1 != null)
        {
            _module1.Update();
        }
        if(_module2 != null)
        {
            _module2.Update();
        }
    }

    public void Init()
    {
        // Shows the normal body and hides the escape body, the reverse of OnEscape.
        defaultObj.SetActive(true);
        escapeObj.SetActive(false);

        animator.SetBool("Move", false);
        animator.SetBool("Attack", false);
        animator.SetBool("Heal", false);
        animator.SetBool("Skill", false);
        animator.SetBool("Dead", false);
        // Clearing a pending HealEnd trigger keeps a leftover one from ending the next heal at
        // once.
        animator.ResetTrigger("HealEnd");
    }

    public void OnEscape()
    {
        defaultObj.SetActive(false);
        escapeObj.SetActive(true);
    }

    public void OnMove()
    {
        animator.SetBool("Move", true);
    }

    public void OnStop()
    {
        animator.SetBool("Move", false);
    }

    public bool IsAttacking()
    {
        bool b = false;
        b = animator.GetBool("Attack");
        return b;
    }

    public bool IsHealing()
    {
        bool b = false;
        b = animator.GetBool("Heal");
        return b;
    }

    public bool IsInSkill()
    {
        bool b = false;
        b = animator.GetBool("Skill");
        return b;
    }

    public void OnStartHeal()
    {
        animator.ResetTrigger("HealEnd");
        animator.SetBool("Heal", true);
    }

    public void OnFinishHeal()
    {
        // Only fires the trigger; Heal stays true until the animation raises event 2, which runs
        // HealEnd.
        animator.SetTrigger("HealEnd");
    }

    void HealEnd()
    {
        script.OnHealEnd();
        animator.SetBool("Heal", false);
    }

    public override bool HasDeadMotion()
    {
        return true;
    }

    public override void PlayDeadMotion()
    {
        base.PlayDeadMotion();
        animator.SetBool("Dead", true);
    }

    public void OnAttackStart()
    {
        int temp;
        // Picks attack clip 0 or 1 with even odds, e.g. Random.value 0.3 gives type 0 and 0.7
        // gives type 1.
        if (Random.value < 0.5f) temp = 0;
        else temp = 1;
        int type = temp;
        animator.SetInteger("AttackType", type);
        animator.SetBool("Attack", true);
    }

    void AttackEnd()
    {
        // The script is told before the flag drops, so IsAttacking still reads true inside
        // OnAttackEnd; SkillEnd and HealEnd keep the same order.
        script.OnAttackEnd();
        animator.SetBool("Attack", false);
    }

    public void OnSkillStart()
    {
        animator.SetBool("Skill", true);
    }

    void SkillEnd()
    {
        script.OnSkillEnd();
        animator.SetBool("Skill", false);
    }

    public override void OnCalled(int i)
    {
        // Ids 0 to 2 end attack, skill and heal; 10 to 14 only play sounds; any other id gets only
        // the base handling.
        base.OnCalled(i);
        switch(i)
        {
            case 0:
                AttackEnd();
                break;
            case 1:
                SkillEnd();
                break;
            case 2:
                HealEnd();
                break;
            case 10:
                script.SoundMake(SlimeCreature.SoundKey.DEAD);
                break;
            case 11:
                script.SoundMake(SlimeCreature.SoundKey.ABSORB_START);
                break;
            case 12:
                script.SoundMake(SlimeCreature.SoundKey.ABSORB_LOOP);
                break;
            case 13:
                script.SoundMake(SlimeCreature.SoundKey.ATTACK);
                break;
            case 14:
                script.SoundMake(SlimeCreature.SoundKey.SPIT);
                break;
        }
    }

    public override void AttackDamageTimeCalled()
    {
        base.AttackDamageTimeCalled();
        script.OnAttackDamageTimeCalled();
    }

    private void SkillFire()
    {
        // With no current passage there is no range to aim at, so nothing is spawned.
        if (script.currentPassage == null)
            return;
        PassageObjectModel currentPassage = script.currentPassage;
        float scale = currentPassage.scaleFactor;
        float min = 0;
        float max = 0;
        float target = 0;
        float dir = 1;
        Vector3 realScale = Vector3.one * scale;
        // min and max are filled here and used below as the x coordinate of the projectile's
        // target.
        currentPassage.GetVerticalRange(ref min, ref max);
        GameObject create = Prefab.LoadPrefab(SKILL_PROJECTILE_SRC);
        SlimeGirlProjectile sc = create.GetComponent<SlimeGirlProjectile>();
        if(sc != null)
        {
            sc.script = script;
            Vector3 unitScale = gameObject.transform.localScale;
            // A positive x scale means facing right, so the projectile gets dir 1 and flies toward
            // max; otherwise dir -1, target min, and its x scale is mirrored, e.g. passage scale
            // 0.8 gives (-0.8, 0.8, 0.8).
            if (unitScale.x > 0)
            {
                dir = 1.0f;
                sc.dir = dir;
                target = max;
            }
            else
            {
                dir = -1.0f;
                sc.dir = dir;
                target = min;
                realScale.x = realScale.x * -1;
            }
            create.transform.position = projectilePos.transform.position;
            create.transform.localScale = realScale;
            // The target keeps the spawn height and depth, so the flight is horizontal.
            sc.target = new Vector3(target, create.transform.position.y, create.transform.position.z);
        }
        
    }

    public override void AttackCalled(int i)
    {
        base.AttackCalled(i);

        switch (i)
        {
            case 0:
                SkillFire();
                break;
        }
    }




}
