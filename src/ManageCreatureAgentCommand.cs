/*
 * The agent's order to work on a creature (UseSkill.InitUseSkillAction gives it): walk to the
 * hall at the creature's door, wait there while the creature cannot be entered, walk into the
 * room, let the work run each fixed update, then walk back out to the door. The creature breaking
 * out before the work begins, or the command being removed (another order, panic, death), cancels
 * the work.
 */
public class ManageCreatureAgentCommand : WorkerCommand
{
    private enum Phase
    {
        TO_DOOR,
        TO_ROOM,
        WORK,
        LEAVE
    }

    public UseSkill skill;
    private Phase _phase = Phase.TO_DOOR;

    public ManageCreatureAgentCommand(UseSkill skill)
    {
        this.skill = skill;
    }

    private MapNode GetPhaseTarget()
    {
        switch (_phase)
        {
            case Phase.TO_ROOM:
                return skill.targetCreature.GetWorkspaceNode();
            case Phase.WORK:
                return null;
            default:
                return skill.targetCreature.GetEntryNode();
        }
    }

    public override void OnStart()
    {
        base.OnStart();
        MapNode target = GetPhaseTarget();
        if (target != null)
        {
            actor.GetMovableNode().MoveToNode(target, false);
        }
    }

    private bool Arrived(MapNode target)
    {
        MovableObjectNode movable = actor.GetMovableNode();
        MapNode current = movable.GetCurrentNode();
        if (current != null && current.GetId() == target.GetId())
        {
            return true;
        }
        if (!movable.IsMoving())
        {
            movable.MoveToNode(target, false);
        }
        return false;
    }

    public override void Execute()
    {
        base.Execute();
        CreatureModel creature = skill.targetCreature;
        if (skill.IsFinished() && _phase != Phase.LEAVE)
        {
            if (_phase != Phase.WORK)
            {
                // Cancelled on the way: nothing to leave.
                Finish();
                return;
            }
            _phase = Phase.LEAVE;
            actor.GetMovableNode().MoveToNode(creature.GetEntryNode(), false);
        }
        switch (_phase)
        {
            case Phase.TO_DOOR:
            case Phase.TO_ROOM:
                if (creature.IsEscaped())
                {
                    skill.CancelWork();
                    Finish();
                    return;
                }
                if (_phase == Phase.TO_DOOR)
                {
                    if (Arrived(creature.GetEntryNode()) && creature.script.CanEnterRoom())
                    {
                        _phase = Phase.TO_ROOM;
                        actor.GetMovableNode().MoveToNode(creature.GetWorkspaceNode(), false);
                    }
                }
                else if (Arrived(creature.GetWorkspaceNode()))
                {
                    _phase = Phase.WORK;
                    actor.GetMovableNode().StopMoving();
                    skill.OnEnterRoom();
                }
                break;
            case Phase.WORK:
                skill.OnFixedUpdate();
                break;
            case Phase.LEAVE:
                if (Arrived(creature.GetEntryNode()))
                {
                    Finish();
                }
                break;
        }
    }

    public override void OnStop()
    {
        base.OnStop();
        actor.GetMovableNode().StopMoving();
    }

    public override void OnDestroy()
    {
        base.OnDestroy();
        skill.CancelWork();
    }
}
