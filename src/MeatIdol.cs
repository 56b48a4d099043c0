/*
 * Applies timed effects while an agent works in this creature's room. Every 5 seconds the agent
 * takes 5 damage of a random RWBP type. Past 20 seconds of work other living agents regain HP,
 * past 45 seconds HP and mental, and past 90 seconds every creature's counter is set to zero and
 * the agent dies. Releasing work within 20 seconds also kills the agent.
 */
using UnityEngine;
using UnityEngine.UI;

public class MeatIdol : CreatureBase
{
    private float _recovery = 5f;
    private float _damage = 5f;
    private float _cycleTime = 5f;

    private Timer _damageTimer = new Timer();
    private Timer _recoverTimer = new Timer();

    public override void OnEnterRoom(UseSkill skill)
    {
        base.OnEnterRoom(skill);
        // The damage cycle starts on entering the room; the recovery timer starts only in the
        // first healing phase.
        _damageTimer.StartTimer(_cycleTime);
    }

    public override void OnFixedUpdateInSkill(UseSkill skill)
    {
        base.OnFixedUpdateInSkill(skill);

        if (_damageTimer.RunTimer())
        {
            _damageTimer.StartTimer(_cycleTime);

            RwbpType type = RwbpType.R;

            // The int Range excludes 4, so each value 0 to 3 maps to one damage type.
            switch (UnityEngine.Random.Range(0, 4))
            {
                case 0:
                    type = RwbpType.R;
                    break;
                case 1:
                    type = RwbpType.W;
                    break;
                case 2:
                    type = RwbpType.B;
                    break;
                case 3:
                    type = RwbpType.P;
                    break;
            }
            DamageInfo damageInfo = new DamageInfo(type, _damage);
            skill.agent.TakeDamage(model, damageInfo);
            // The room's damage filter shows the sprite of the rolled type.
            skill.room.DamageFilter.sprite = CreatureLayer.IsolateRoomUIData.GetDamageSprite(type);
            skill.room.OnDamageInvoked(damageInfo);
            RwbpType rwbpType = damageInfo.type;
            DefenseInfo defense = skill.agent.defense;
            UnitDirection direction = UnitDirection.LEFT;
            DamageParticleEffect dmgEffect = DamageParticleEffect.Invoker(skill.agent, rwbpType, defense, direction);
        }

        if (skill.elapsedTime <= 20)
        {

        }
        else if (skill.elapsedTime <= 45)
        {
            // _recoverTimer keeps running into the 45 to 90 second phase, so its 5 second cycle
            // carries over.
            if (!_recoverTimer.started)
                _recoverTimer.StartTimer(_cycleTime);
            if (_recoverTimer.RunTimer())
            {
                _recoverTimer.StartTimer(_cycleTime);
                foreach (AgentModel agent in AgentManager.instance.GetAgentList())
                {
                    if (agent.IsDead())
                        continue;
                    if (agent == skill.agent)
                        continue;
                    agent.RecoverHP(_recovery);
                }
            }
        }
        else if (skill.elapsedTime <= 90)
        {
            if (!_recoverTimer.started)
                _recoverTimer.StartTimer(_cycleTime);
            if (_recoverTimer.RunTimer())
            {
                _recoverTimer.StartTimer(_cycleTime);
                foreach (AgentModel agent in AgentManager.instance.GetAgentList())
                {
                    if (agent.IsDead())
                        continue;
                    if (agent == skill.agent)
                        continue;
                    agent.RecoverHP(_recovery);
                    agent.RecoverMental(_recovery);
                }
            }
        }
        else
        {
            // This branch runs on every fixed update while elapsed time stays above 90.
            foreach (CreatureModel a in CreatureManager.instance.GetCreatureList())
            {
                a.SetQliphothCounter(0);
            }
            skill.agent.Die();
        }
    }

    public override void OnReleaseWork(UseSkill skill)
    {
        base.OnReleaseWork(skill);

        _damageTimer.StopTimer();
        _recoverTimer.StopTimer();

        // Stopping work within the first 20 seconds kills the agent.
        if (skill.elapsedTime <= 20)
            skill.agent.Die();
    }
}
