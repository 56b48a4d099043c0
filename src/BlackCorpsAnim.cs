/*
 * The look of a black corps (BlackCorps). Its clips report back through animation events: the
 * end of its entrance (OnCalled 0), the blow of an attack (AttackDamageTimeCalled), the end of an
 * attack (OnCalled 1), and the blast and end of its explosion (OnCalled 2 and 3). With no clip to
 * play an entrance, the creature is ready at once.
 */
public class BlackCorpsAnim : CreatureAnimEventCalled
{
    private BlackCorps _script;
    private int _attackType;

    public void SetScript(BlackCorps script)
    {
        _script = script;
        if (animator == null)
        {
            script.OnAnimationInit();
        }
    }

    public void Attack(int attackType)
    {
        _attackType = attackType;
        if (animator == null)
        {
            _script.GiveDamage(attackType);
            _script.OnAttackEnd();
            return;
        }
        animator.SetInteger("AttackType", attackType);
        animator.SetTrigger("Attack");
    }

    public void Explosion()
    {
        if (animator == null)
        {
            _script.Explosion();
            _script.OnExplosionEnd();
            return;
        }
        animator.SetTrigger("Explosion");
    }

    public override void AttackDamageTimeCalled()
    {
        base.AttackDamageTimeCalled();
        _script.GiveDamage(_attackType);
    }

    public override void OnCalled(int i)
    {
        base.OnCalled(i);
        switch (i)
        {
            case 0:
                _script.OnAnimationInit();
                break;
            case 1:
                _script.OnAttackEnd();
                break;
            case 2:
                _script.Explosion();
                break;
            case 3:
                _script.OnExplosionEnd();
                break;
        }
    }
}
