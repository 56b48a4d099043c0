/*
 * Slows units while they stand in this trigger and puts their speed back afterward. Entering
 * multiplies a worker's movementMul by slowMultiplier and records its prior value. Leaving
 * multiplies by the reciprocal, so with 0.5 a factor of 1 becomes 0.5 and then 1 again. OnDestroy
 * writes each recorded value back to every recorded worker still alive, which covers units still
 * inside when the floor goes away.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.Serialization;

/// <summary>
/// 8176 lobcorp - Yin Unit의 레이저 바닥 감속 관련 스크립트 
/// </summary>
public class YinLaserFloorCollider : MonoBehaviour
{
    [FormerlySerializedAs("Effect")]
    public ParticleSystem effect;
    public float slowMultiplier { get; set; }

    private List<UnitMovement> _slowUnitList = new List<UnitMovement>();

    void OnTriggerEnter2D(Collider2D collision)
    {
        SetMovement(slowMultiplier, collision, true);
    }

    void OnTriggerExit2D(Collider2D collision)
    {
        SetMovement(1/slowMultiplier, collision, false);
    }

    void SetMovement(float multiplier, Collider2D collision, bool isEnter)
    {
        UnitMouseEventTarget target = collision.GetComponent<UnitMouseEventTarget>();
        if (target == null) return;

        MonoBehaviour mono = target.target;
        if (mono == null) return;

        if (mono.GetComponent<OfficerUnit>() != null)
        {
            #region USING WORKER
            OfficerModel officer = (OfficerModel)mono.GetComponent<OfficerUnit>().model;
            if (officer.IsDead()) return;
            // Only entry records the pre-slow value, and each entry adds a new record, even for a
            // worker already in the list.
            if (isEnter) _slowUnitList.Add(new UnitMovement(officer, officer.movementMul));
            else
            {
                int index = _slowUnitList.FindIndex(u => u.wm == officer);
                if (index >= 0) _slowUnitList.RemoveAt(index);
            }
            officer.movementMul *= multiplier;
            #endregion
        }
        // 지금 에이전트는 호출하지 않지만, 이후 수정할 경우 레이어가 6 이외의 유닛에 대한 처리를 말함. 
        else if (mono.GetComponent<AgentUnit>() != null)
        {
            #region USING AGENT
            AgentModel agent = (AgentModel)mono.GetComponent<AgentUnit>().model;
            if (agent.IsDead()) return;
            if (isEnter) _slowUnitList.Add(new UnitMovement(agent, agent.movementMul));
            else
            {
                int index = _slowUnitList.FindIndex(u => u.wm == agent);
                if (index >= 0) _slowUnitList.RemoveAt(index);
            }
            agent.movementMul *= multiplier;
            #endregion
        }
        else if (mono.GetComponent<RabbitUnit>() != null)
        {
            #region USING RABBIT
            RabbitUnit unit = (RabbitUnit)mono.GetComponent<RabbitUnit>();
            // Rabbits go through the targetable check, but their speed is never changed.
            if (!unit.model.IsAttackTargetable()) return;
            #endregion

        }
    }

    void OnDestroy()
    {
        foreach(var unit in _slowUnitList)
        {
            // Dead workers are skipped, so no speed is written back to them.
            if (unit.wm.IsDead()) continue;

            unit.wm.movementMul = unit.movementMul;
        }
        _slowUnitList.Clear();
    }


    /// <summary>
    /// Pairs a worker with the movementMul it had just before it entered.
    /// </summary>
    class UnitMovement
    {
        public WorkerModel wm = null;
        public float movementMul = 0.0f;

        public UnitMovement(WorkerModel w, float m)
        {
            this.wm = w;
            this.movementMul = m;
        }
    }
}
