using System.Collections.Generic;

/// <summary>
/// A worker that a machine has taken over: it pursues a target, which its machine skill attacks,
/// and drags away the worker it brings down.
/// </summary>
public class Uncontrollable_Machine : UncontrollableAction
{
    public class MachineSkill
    {
        public List<UnitModel> attackTargets = new List<UnitModel>();

        public void AddAttackTarget(UnitModel target)
        {
            if (!attackTargets.Contains(target))
            {
                attackTargets.Add(target);
            }
        }

        public void RemoveAttackTarget(UnitModel target)
        {
            attackTargets.Remove(target);
        }
    }

    public UnitModel target;
    public WorkerModel dragged;
    private MachineSkill _skill = new MachineSkill();

    public MachineSkill GetMachineSkill()
    {
        return _skill;
    }

    public void StartDrag(WorkerModel victim)
    {
        dragged = victim;
        _skill.attackTargets.Remove(victim);
    }
}
