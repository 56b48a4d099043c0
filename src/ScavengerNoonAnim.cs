/*
 * Connects a ScavengerNoon creature's logic to its animator and Spine optimizer. SetScript stores
 * the logic, builds the module that Update ticks, shows one randomly chosen face and shifts the
 * body slightly up or down. The logic then sets the Move, Attack and Eat flags. Animation events
 * return through OnCalled and AttackCalled codes to end attacks, loot, heal and deal normal or
 * special damage.
 */
using System;
using UnityEngine;
using Spine;
using Spine.Unity;

public class ScavengerNoonAnim : CreatureAnimEventCalled
{
    public GameObject[] faces;
    private ScavengerNoon script;
    SpineOptimizerModule _module;

    public void SetScript(ScavengerNoon script)
    {
        this.script = script;
        this._module = new SpineOptimizerModule(animator.GetComponent<SkeletonRenderer>(), script.model);
        // Integer Random.Range excludes 3, so faces needs at least three entries and index is 0, 1
        // or 2. Only the chosen face is switched on here.
        int index = UnityEngine.Random.Range(0, 3);
        faces[index].SetActive(true);
        Vector3 pos = gameObject.transform.position;
        // Shifts world y by up to 0.02 either way: a creature at y 1.00 ends anywhere from 0.98 to
        // 1.02.
        pos.y += UnityEngine.Random.Range(-0.02f, 0.02f);
        gameObject.transform.position = pos;
    }
    private void Update()
    {
        if (_module != null)
            _module.Update();
    }
    public void OnMove()
    {
        this.animator.SetBool("Move", true);
    }
    public void OnStop()
    {
        this.animator.SetBool("Move", false);
    }
    public bool IsAttacking()
    {
        return this.animator.GetBool("Attack");
    }
    public bool IsLooting()
    {
        return this.animator.GetBool("Eat");
    }
    public void OnAttackStart(int pattern)
    {
        this.animator.SetInteger("AttackType", pattern);
        this.animator.SetBool("Attack", true);
    }
    void AttackEnd()
    {
        script.OnAttackEnd();
        this.animator.SetBool("Attack", false);
    }
    public void OnLootStart()
    {
        this.animator.SetBool("Eat", true);
    }
    void Loot()
    {
        script.Loot();
    }
    void Heal()
    {
        script.Heal();
    }
    void LootEnd()
    {
        script.OnLootingEnd();
        this.animator.SetBool("Eat", false);
    }
    void DeadSceneSound()
    {
        script.OnDeadSceneSound();
    }
    public override bool HasDeadMotion()
    {
        return true;
    }
    public override void PlayDeadMotion()
    {
        base.PlayDeadMotion();
        // DeadType is set to 0 or 1 before the Dead trigger fires, so the transition reads the new
        // value.
        int index = UnityEngine.Random.Range(0, 2);
        animator.SetInteger("DeadType", index);
        animator.SetTrigger("Dead");
    }

    void AttackDamage()
    {
        script.OnAttackDamage();
    }

    void SpecialDamage(int type)
    {
        script.OnSpecialDamage(type);
    }

    public override void OnCalled(int i)
    {
        base.OnCalled(i);
        // Code 0 ends an attack, 1 loots, 2 heals and 3 ends looting. Code 10 has the logic play
        // the dead-scene sound.
        switch (i)
        {
            case 0:
                AttackEnd();
                break;
            case 1:
                Loot();
                break;
            case 2:
                Heal();
                break;
            case 3:
                LootEnd();
                break;
            case 10:
                DeadSceneSound();
                break;
        }
    }
    public override void AttackCalled(int i)
    {
        base.AttackCalled(i);
        // Code 0 is the normal hit, and codes 1 to 3 map to special damage types 0 to 2. For
        // example, event 2 calls OnSpecialDamage(1).
        switch (i)
        {
            case 0:
                AttackDamage();
                break;
            case 1:
                SpecialDamage(0);
                break;
            case 2:
                SpecialDamage(1);
                break;
            case 3:
                SpecialDamage(2);
                break;
        }
    }
}
