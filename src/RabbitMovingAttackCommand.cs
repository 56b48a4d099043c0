/*
 * A move order for the Rabbit unit that fights along the way. Each tick AttackOrMove scans the
 * passage. A hostile unit in weapon range is attacked. Hostile units out of range make the Rabbit
 * turn toward the larger group and fire. Only when no hostile unit is present does it keep moving
 * to its target, which is either a map node or a point offset from a given movable node. While the
 * Rabbit is attacking or firing, both OnStart and the tick leave it alone.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class RabbitMovingAttackCommand : UnitCommand
{
    public MapNode targetNode;
    public MovableObjectNode targetMovable;

    public RabbitMovingAttackCommand(MapNode targetNode)
    {
        this.targetNode = targetNode;
    }
    public RabbitMovingAttackCommand(MovableObjectNode movableNode)
    {
        // 임의의 타겟 노드 생성

        if (UnityEngine.Random.value < 0.5f)
        {
            targetMovable
                = movableNode.GetSideMovableNode(UnitDirection.LEFT, UnityEngine.Random.Range(0f, 1.5f));
        }
        else
        {
            targetMovable
                = movableNode.GetSideMovableNode(UnitDirection.RIGHT, UnityEngine.Random.Range(0f, 1.5f));
        }
    }

    public override void OnStart()
    {
        base.OnStart();
        RabbitModel model = (RabbitModel)actor;

        // An attack or fire in progress keeps the unit in place. Movement then begins from the
        // tick once it ends.
        if (model.IsAttackState())
        {
            return;
        }
        if (model.IsFireState())
        {
            return;
        }
        MovableObjectNode movable = actor.GetMovableNode();
        if (targetNode != null)
        {
            movable.MoveToNode(targetNode, true);
        }
        else
        {
            movable.MoveToMovableNode(targetMovable, true);
        }
    }

    public override void Execute()
    {
        base.Execute();
        AttackOrMove();


    }

    public override void OnStop()
    {
        base.OnStop();
        MovableObjectNode movable = actor.GetMovableNode();
        movable.StopMoving();
    }

    /// <summary>
    /// 범위에 닿으면 공격함
    /// </summary>
    private void AttackOrMove()
    {

        RabbitModel model = (RabbitModel)actor;

        if (model.IsAttackState())
        {
            return;
        }
        if (model.IsFireState())
        {
            return;
        }
        MovableObjectNode movable = actor.GetMovableNode();
        PassageObjectModel passage = movable.GetPassage();
        List<UnitModel> buffs = new List<UnitModel>();
        List<UnitModel> atkTargets = new List<UnitModel>();
        if (passage != null)
        {
            foreach (MovableObjectNode node in passage.GetEnteredTargets())
            {
                UnitModel unit = node.GetUnit();
                // Only units that are attack-targetable and hostile to the Rabbit count; the rest
                // are ignored.
                if (!unit.IsAttackTargetable())
                {
                    continue;
                }
                if (!actor.IsHostile(unit))
                {
                    continue;
                }
                if (actor.InWeaponRange(unit))
                {
                    atkTargets.Add(unit);
                    continue;
                }

                else
                {
                    // buffs collects hostile units outside weapon range, and these trigger Fire
                    // below.
                    buffs.Add(unit);
                }
            }
        }

        if (atkTargets.Count > 0)
        {
            movable.StopMoving();
            // Attacking takes priority over firing. The target is a random pick among the units in
            // range.
            actor.Attack(atkTargets[UnityEngine.Random.Range(0, atkTargets.Count)]);
            return;
        }
        else if(buffs.Count > 0)
        {
            movable.StopMoving();
            float xpos;
            Vector3 pos = movable.GetCurrentViewPosition();
            xpos = pos.x;
            int left = 0;
            int right = 0;
            foreach (UnitModel unit in buffs)
            {
                float x = unit.GetMovableNode().GetCurrentViewPosition().x;
                // A unit at exactly the Rabbit's x counts as left. With two units on the left and
                // one on the right it faces LEFT; on a tie the direction is left unchanged before
                // firing.
                if(x <= xpos)
                {
                    left++;
                }
                else
                {
                    right++;
                }
            }
            if(left > right)
            {
                movable.SetDirection(UnitDirection.LEFT);
            }
            else if(left < right)
            {
                movable.SetDirection(UnitDirection.RIGHT);
            }
            (actor as RabbitModel).Fire();
            return;
        }

        // Reached only when no hostile unit is in the passage. The move is re-issued whenever the
        // unit has stopped, for example after an attack or fire halted it.
        if (targetNode != null)
        {
            if (!movable.IsMoving())
            {
                movable.MoveToNode(targetNode, true);
            }
            // Arrival is judged by node id here, and by a distance under 1 in the movable-node
            // branch below.
            if (movable.GetCurrentNode() != null && movable.GetCurrentNode().GetId() == targetNode.GetId())
            {
                Finish();
            }
        }
        else
        {
            if (!movable.IsMoving())
            {
                movable.MoveToMovableNode(targetMovable, true);
            }
            if (MovableObjectNode.GetDistance(movable, targetMovable) < 1)
            {
                Finish();
            }
        }

    }
    private void Shot()
    {
        MovableObjectNode movable = actor.GetMovableNode();
        movable.StopMoving();
        RabbitModel model = (RabbitModel)actor;
    }
}
