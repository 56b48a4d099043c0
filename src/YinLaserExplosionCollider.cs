/*
 * Damages staff that enter this trigger and shows a hit effect on them. Each collider is mapped
 * through its UnitMouseEventTarget to the unit behind it, then handled by unit type. model and
 * explosionDmg must be assigned before anything enters, because every hit passes them straight to
 * TakeDamage.
 */
using UnityEngine;
using UnityEngine.Serialization;

/// <summary>
/// 8176 lobcorp - Yin Unit의 몸빵 이펙트 관련 스크립트 
/// </summary>
public class YinLaserExplosionCollider : MonoBehaviour
{
    [FormerlySerializedAs("Effect")]
    public ParticleSystem effect;
    public CreatureModel model { get; set; }
    public DamageInfo explosionDmg { get; set; }

    void OnTriggerEnter2D(Collider2D collision)
    {
        UnitMouseEventTarget target = collision.GetComponent<UnitMouseEventTarget>();
        if (target == null) return;

        MonoBehaviour mono = target.target;
        if (mono == null) return;

        // Officers and agents are skipped once dead, so a body lying in the blast gets no further
        // damage or effect.
        if (mono.GetComponent<OfficerUnit>() != null)
        {
            #region USING WORKER
            OfficerModel officer = (OfficerModel)mono.GetComponent<OfficerUnit>().model;
            if (officer.IsDead()) return;

            officer.TakeDamage(model, explosionDmg);
            MakeDamageEffect(officer);

            #endregion
        }
        // 지금 에이전트는 호출하지 않지만, 이후 수정할 경우 레이어가 6 이외의 유닛에 대한 처리를 말함. 
        else if (mono.GetComponent<AgentUnit>() != null)
        {
            #region USING AGENT
            AgentModel agent = (AgentModel)mono.GetComponent<AgentUnit>().model;
            if (agent.IsDead()) return;

            agent.TakeDamage(model, explosionDmg);
            MakeDamageEffect(agent);
            #endregion
        }
        else if (mono.GetComponent<RabbitUnit>() != null)
        {
            #region USING RABBIT
            RabbitUnit unit = (RabbitUnit)mono.GetComponent<RabbitUnit>();
            // Rabbits are filtered by IsAttackTargetable instead of a death check.
            if (!unit.model.IsAttackTargetable()) return;

            unit.model.TakeDamage(model, explosionDmg);
            MakeDamageEffect(unit.model);

            #endregion
        }
    }

    /// <summary>
    /// Spawns a B-type damage particle on the unit using its own defense, always facing right
    /// whatever side the blast came from.
    /// </summary>
    void MakeDamageEffect(UnitModel unit)
    {
        #region DamageEffect Call
        var effect = DamageParticleEffect.Invoker
            (unit, RwbpType.B, unit.defense, UnitDirection.RIGHT);
        #endregion
    }
}
