/*
 * One member of a rabbit team (see RabbitTeam, RabbitManager): an armed unit sent to clear a
 * department. Each carries one damage kind (rwbpType) for its knife and its gun. It runs one
 * command at a time (SetCommand, usually a RabbitMovingAttackCommand), strikes hostile units in
 * reach (UnitModel.Attack) and fires at those out of reach (Fire): the shot hits every hostile
 * unit of its passage on the side it faces. Its view is a RabbitUnit (SetUnit).
 */
using UnityEngine;

public class RabbitModel : UnitModel
{
    private const int defaultMaxHp = 200;
    private const float fireTime = 1.5f;
    private static readonly DamageInfo knifeDamage = new DamageInfo(RwbpType.R, 8f, 12f);
    private static readonly DamageInfo gunDamage = new DamageInfo(RwbpType.R, 4f, 6f);

    public string name = "Rabbit";
    public RwbpType rwbpType;

    private RabbitUnit _unit;
    private UnitCommand _command;
    private bool _dead;
    private float _fireRemain;

    public RabbitModel(RwbpType rwbpType)
    {
        this.rwbpType = rwbpType;
        baseMaxHp = defaultMaxHp;
        hp = defaultMaxHp;
        baseMovement = 5f;
        movableNode = new MovableObjectNode(this);
        SetFaction(FactionTypeList.StandardFaction.Worker);
    }

    public RabbitUnit Unit
    {
        get { return _unit; }
    }

    public void SetUnit(RabbitUnit unit)
    {
        _unit = unit;
    }

    /// <summary>
    /// Shows or hides the rabbit's view.
    /// </summary>
    public void SetUnitState(bool state)
    {
        if (_unit != null)
        {
            _unit.gameObject.SetActive(state);
        }
    }

    public override string GetUnitName()
    {
        return name;
    }

    public bool IsDead()
    {
        return _dead;
    }

    public override bool IsAttackTargetable()
    {
        return !_dead && hp > 0f && movableNode.IsActive();
    }

    #region Commands

    /// <summary>
    /// Replaces the running command with command.
    /// </summary>
    public void SetCommand(UnitCommand command)
    {
        EndCommand();
        _command = command;
        if (command != null)
        {
            command.OnInit(this);
            command.OnStart();
        }
    }

    private void EndCommand()
    {
        if (_command != null)
        {
            UnitCommand old = _command;
            _command = null;
            old.isFinished = true;
            old.OnStop();
            old.OnDestroy();
        }
    }

    /// <summary>
    /// The operation is over: the rabbit stops and leaves the map, and its view goes (RemoveRabbit).
    /// </summary>
    public void ClearOperation()
    {
        EndCommand();
        movableNode.StopMoving();
        movableNode.SetActive(false);
        SetUnitState(false);
        Notice.instance.Send(NoticeName.RemoveRabbit, this);
    }

    public void OnFixedUpdate()
    {
        if (_dead)
        {
            return;
        }
        UpdateBufState();
        if (_fireRemain > 0f)
        {
            _fireRemain -= Time.deltaTime;
        }
        if (_command != null)
        {
            _command.Execute();
            if (_command != null && _command.isFinished)
            {
                EndCommand();
            }
        }
        movableNode.ProcessMoveNode(movement * GetMovementScaleByBuf());
    }

    #endregion

    #region Fight

    protected override DamageInfo GetAttackDamage()
    {
        DamageInfo info = base.GetAttackDamage();
        if (_equipment.weapon == null)
        {
            info = knifeDamage.Copy();
        }
        info.type = rwbpType;
        return info;
    }

    public bool IsFireState()
    {
        return _fireRemain > 0f;
    }

    /// <summary>
    /// Shoots along the way the rabbit faces (its view plays the shot): every hostile unit of its
    /// passage on that side takes a shot of its damage kind.
    /// </summary>
    public void Fire()
    {
        if (_dead || IsFireState())
        {
            return;
        }
        _fireRemain = fireTime;
        if (_unit != null)
        {
            _unit.animator.Fire();
        }
        PassageObjectModel passage = movableNode.GetPassage();
        if (passage == null)
        {
            return;
        }
        float x = GetCurrentViewPosition().x;
        bool left = movableNode.GetDirection() == UnitDirection.LEFT;
        foreach (MovableObjectNode node in passage.GetEnteredTargets(movableNode))
        {
            UnitModel target = node.GetUnit();
            if (target == null || !target.IsAttackTargetable() || !IsHostile(target))
            {
                continue;
            }
            float tx = target.GetCurrentViewPosition().x;
            if (left ? tx <= x : tx >= x)
            {
                DamageInfo info = gunDamage.Copy();
                info.type = rwbpType;
                target.TakeDamage(this, info);
            }
        }
    }

    public override void TakeDamage(UnitModel attacker, DamageInfo info)
    {
        if (_dead)
        {
            return;
        }
        base.TakeDamage(attacker, info);
        if (hp <= 0f)
        {
            OnDie();
        }
    }

    private void OnDie()
    {
        _dead = true;
        EndCommand();
        OnDieBuf();
        movableNode.SetActive(false);
        RabbitManager.instance.OnRabbitDead(this);
    }

    #endregion
}
