/// <summary>
/// Creature command that chases and attacks one target while the creature is escaping. Each Execute
/// finishes the command if the creature is not in ESCAPE, if the target is not targetable or not
/// hostile, or if the two are not on the same passage. Otherwise the creature attacks when the
/// target is in weapon range and walks toward it when not. GiveDamage deals R damage equal to
/// actor.damage with a particle effect, and OnDestroy halts movement.
/// </summary>
public class AttackCommand_creature : CreatureCommand
{
    protected UnitModel target;

    public AttackCommand_creature(UnitModel target)
    {
        this.target = target;
    }

    public UnitModel GetTarget()
    {
        return this.target;
    }

    public override void OnStart()
    {
        base.OnStart();
    }

    public override void Execute()
    {
        base.Execute();
        if (actor.state != CreatureState.ESCAPE)
        {
            Finish();
        }
        else if (!this.target.IsAttackTargetable() || !this.actor.IsHostile(this.target))
        {
            Finish();
        }
        else
        {
            PassageObjectModel passage = this.target.GetMovableNode().GetPassage();
            if (passage == null || passage != this.actor.GetMovableNode().GetPassage())
            {
                Finish();
            }
            else
            {
                MoveOrAttack();
            }
        }
    }

    public override void OnDestroy()
    {
        base.OnStop();
        MovableObjectNode movableNode = actor.GetMovableNode();
        movableNode.StopMoving();
    }

    public virtual void GiveDamage()
    {
        this.target.TakeDamage(this.actor, new DamageInfo(RwbpType.R, this.actor.damage));

        DamageParticleEffect damageParticle = DamageParticleEffect.Invoker(target, RwbpType.R, actor);
    }

    private void MoveOrAttack()
    {
        // While an attack is in progress, no new move or attack is issued.
        if (this.actor.IsAttackState())
        {
            return;
        }

        MovableObjectNode movableNode = actor.GetMovableNode();
        if (actor.InWeaponRange(this.target))
        {
            movableNode.StopMoving();
            actor.Attack(target);
        }
        else if (!movableNode.IsMoving())
        {
            movableNode.MoveToMovableNode(this.target.GetMovableNode(), false);
        }
    }
}
