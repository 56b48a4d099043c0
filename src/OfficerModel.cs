/*
 * An officer: a worker of a department that the player does not command. Officers wander about
 * their department (WANDER), resting a few seconds between walks (IDLE), until something else
 * takes them: an escaped creature met (fought, or fled from: RUN_AWAY), a special action, panic, a
 * creature's hold, death.
 */
using UnityEngine;

public class OfficerModel : WorkerModel
{
    public OfficerAIState state = OfficerAIState.IDLE;

    private OfficerUnit _unit;
    private float _idleTime;

    public OfficerModel(long instanceId, string sefira)
    {
        this.instanceId = instanceId;
        baseMaxHp = 50;
        baseMaxMental = 50;
        hp = maxHp;
        mental = maxMental;
        SetCurrentSefira(sefira);
    }

    /// <summary>
    /// The officer's state; out of control overrides what it is doing.
    /// </summary>
    public OfficerAIState GetState()
    {
        if (IsDead())
        {
            return OfficerAIState.DEAD;
        }
        if (IsPanic())
        {
            return OfficerAIState.PANIC;
        }
        if (CannotControll())
        {
            return OfficerAIState.CANNOT_CONTROLL;
        }
        return state;
    }

    public OfficerUnit GetUnit()
    {
        return _unit;
    }

    public void SetUnit(OfficerUnit unit)
    {
        _unit = unit;
        SetWorkerUnit(unit);
    }

    public override void OnFixedUpdate()
    {
        base.OnFixedUpdate();
        if (IsDead() || haltUpdate || CannotControll())
        {
            return;
        }
        if (state != OfficerAIState.RUN_AWAY && !(GetCurrentCommand() is AttackOfficerCommand) && MeetEscapedCreature())
        {
            return;
        }
        if (GetCurrentCommand() != null)
        {
            return;
        }
        if (state == OfficerAIState.RUN_AWAY && !movableNode.IsMoving())
        {
            state = OfficerAIState.IDLE;
            _idleTime = Random.Range(2f, 6f);
        }
        if (state == OfficerAIState.WANDER && !movableNode.IsMoving())
        {
            state = OfficerAIState.IDLE;
            _idleTime = Random.Range(2f, 6f);
        }
        if (state == OfficerAIState.IDLE || state == OfficerAIState.START)
        {
            _idleTime -= Time.deltaTime;
            if (_idleTime <= 0f && TryStartSpecialAction())
            {
                return;
            }
            if (_idleTime <= 0f)
            {
                Sefira sefira = GetCurrentSefira();
                MapNode node = sefira == null ? null : sefira.GetRandomWayPoint();
                if (node != null)
                {
                    movableNode.MoveToNode(node, false);
                    state = OfficerAIState.WANDER;
                }
                else
                {
                    _idleTime = 5f;
                }
            }
        }
    }

    /// <summary>
    /// An escaped creature in the officer's passage: an officer with more than half its health
    /// fights it (AttackOfficerCommand), a hurt one runs away to its department's main room.
    /// </summary>
    private bool MeetEscapedCreature()
    {
        PassageObjectModel passage = movableNode.GetPassage();
        if (passage == null)
        {
            return false;
        }
        foreach (MovableObjectNode node in passage.GetEnteredTargets(movableNode))
        {
            CreatureModel creature = node.GetUnit() as CreatureModel;
            if (creature == null || !creature.IsAttackTargetable())
            {
                continue;
            }
            if (hp > maxHp / 2f)
            {
                SetAgentCommand(new AttackOfficerCommand(creature));
            }
            else
            {
                StopAction();
                movableNode.MoveToNode(MapGraph.instance.GetSepiraNodeByRandom(currentSefira), false);
                state = OfficerAIState.RUN_AWAY;
            }
            return true;
        }
        return false;
    }

    protected override void OnPanicStarted()
    {
        state = OfficerAIState.PANIC;
        Notice.instance.Send(NoticeName.OnOfficerPanic, this);
    }

    public override void StopPanic()
    {
        if (!IsPanic())
        {
            return;
        }
        base.StopPanic();
        state = OfficerAIState.IDLE;
    }

    protected override void OnDead()
    {
        state = OfficerAIState.DEAD;
        Sefira sefira = GetCurrentSefira();
        if (sefira != null)
        {
            sefira.officerList = sefira.officerList.FindAll(o => o != this);   // as Sefira.RemoveAgent
        }
        Notice.instance.Send(NoticeName.OnOfficerDie, this);
    }

    /// <summary>
    /// Percent chance that an idle officer goes to do one of its department's idle gestures
    /// instead of walking on.
    /// </summary>
    public const int specialActionProb = 20;

    /// <summary>
    /// Now and then an idle officer takes a free gesture of its department and goes to do it.
    /// </summary>
    public bool TryStartSpecialAction()
    {
        Sefira sefira = GetCurrentSefira();
        if (sefira == null || Random.Range(0, 100) >= specialActionProb)
        {
            return false;
        }
        OfficerSpecialAction action = sefira.GetSpecialAction();
        if (action == null)
        {
            return false;
        }
        SetAgentCommand(new SpecialActionOfficerCommand(action));
        state = OfficerAIState.SPECIALACTION;
        return true;
    }
}
