/*
 * The dawn machine: it roams its department and strikes the staff it meets in its passage. When a
 * victim falls it plays its kill: the animation calls BloodEffect (the body bursts) and then
 * FinishEffect (the body is gone).
 */
using UnityEngine;

public class MachineDawn : MachineOrdealCreature
{
    private const float _huntRange = 15f;

    private WorkerModel _victim;

    public MachineDawnAnim animScript
    {
        get { return Unit == null ? null : Unit.animTarget as MachineDawnAnim; }
    }

    public override void OnViewInit(CreatureUnit unit)
    {
        base.OnViewInit(unit);
        if (animScript != null)
        {
            animScript.SetScript(this);
        }
    }

    public override void UniqueEscape()
    {
        AttackCommand_creature command = model.GetCurrentCommand() as AttackCommand_creature;
        WorkerModel target = command == null ? null : command.GetTarget() as WorkerModel;
        if (target != null && target.IsDead() && _victim != target)
        {
            _victim = target;
            if (animScript != null)
            {
                animScript.KillMotion();
            }
        }
        ((OrdealCreatureModel)model).Hunt(_huntRange);
    }

    public void BloodEffect()
    {
        if (_victim == null)
        {
            return;
        }
        ExplodeGutEffect effect = null;
        Vector3 pos = _victim.GetCurrentViewPosition();
        if (ExplodeGutManager.instance != null && ExplodeGutManager.instance.MakeEffects(pos, ref effect))
        {
            effect.particleCount = Random.Range(3, 6);
            effect.ground = pos.y;
            effect.SetEffectSize(1f);
            effect.Shoot(ExplodeGutEffect.Directional.CENTRAL, null);
        }
    }

    public void FinishEffect()
    {
        if (_victim != null && _victim.GetWorkerUnit() != null)
        {
            _victim.GetWorkerUnit().gameObject.SetActive(false);
        }
        _victim = null;
    }

    public override bool OnAfterSuppressed()
    {
        OnDie();
        return false;
    }
}
