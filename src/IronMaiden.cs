/*
 * Holds the working agent for the whole work, since cancelling is refused, and hurts them on a
 * timer that shortens with each tick. Each tick deals damage and adds energy that both grow with
 * the square of the tick count. OnEnterRoom captures the agent and starts the timer,
 * OnFixedUpdateInSkill runs each tick, and OnReleaseWork or OnStageEnd decide the agent's fate.
 */
using UnityEngine;

public class IronMaiden : CreatureBase
{
    #region variables
    private int _tickCount = 0;
    private IronMaidenAnim _anim;

    /// <summary>
    /// Passed to StartTimer as the wait before the next tick: 2 s at tick 0, 1 s at tick 10, and
    /// 0.1 s from tick 19 on.
    /// </summary>
    private float _frequency
    {
        get
        {
            //frequency(Hz) : NUMBER OF CYCLES PER SECOND(tick per sec)
            //damaged amount(DPS -> DPT(Damage Per Tick)) += FREQUENCY
            float frequency = 2 - 0.1f * _tickCount;
            if (frequency < 0.1f)
                frequency = 0.1f;
            return frequency;
        }
    }
    /// <summary>
    /// Tick count squared over 30, as a float: 0 at tick 0, 1.2 at tick 6 and 30 at tick 30.
    /// </summary>
    private float _damage
    {
        get
        {
            float damage = Mathf.Pow(_tickCount, 2) / 30;
            return damage;
        }
    }
    /// <summary>
    /// Tick count squared over 110; for example, 1.1 at tick 11.
    /// </summary>
    private float _energy
    {
        get
        {
            float amount = Mathf.Pow(_tickCount, 2) / 110;
            return amount;
        }
    }

    private Timer _genEnergyTimer = new Timer();
    /// <summary>
    /// An HP ratio below 0.5 gives level 2, below 0.8 gives level 1, and anything else gives 0.
    /// </summary>
    private const float _RATIO_HP_LV1 = 0.8f;
    private const float _RATIO_HP_LV2 = 0.5f;

    /// <summary>
    /// Set when the agent enters the room, and cleared only when the agent is released dead.
    /// </summary>
    private AgentModel lockupAgent;
    #endregion

    public override bool PermitCancelCurrentWork()
    {
        return false;   //Agent가 작업종료하는것을 허가하지 않음
    }

    public override void OnViewInit(CreatureUnit unit)
    {
        base.OnViewInit(unit);
        _anim = (IronMaidenAnim)unit.animTarget;
    }

    /// <summary>
    /// The tick count is reset before the timer starts, so the first wait is 2 s.
    /// </summary>
    public override void OnEnterRoom(UseSkill skill)
    {
        base.OnEnterRoom(skill);
        lockupAgent = skill.agent;

        int lv = CheckGeneratingLevel(lockupAgent.hp / lockupAgent.maxHp);

        _tickCount = 0;
        _genEnergyTimer.StartTimer(_frequency);

        _anim.StartGeneratingEnergy(skill.agent.GetUnit());
    }
    /// <summary>
    /// An agent with no mental left is killed. A dead agent ends the generating animation, stops
    /// the timer and has its unit hidden. The tick count resets in either case.
    /// </summary>
    public override void OnReleaseWork(UseSkill skill)
    {
        base.OnReleaseWork(skill);

        if (lockupAgent.mental <= 0)
            lockupAgent.Die();

        if (lockupAgent.hp <= 0 || lockupAgent.IsDead())
        {
            _anim.UpdateGeneratingLevel(-1);
            _anim.CompleteGenerating();

            lockupAgent = null;
            _genEnergyTimer.StopTimer();

            skill.agent.GetUnit().gameObject.SetActive(false);
        }

        _tickCount = 0;
    }

    /// <summary>
    /// An agent still held when the stage ends is killed.
    /// </summary>
    public override void OnStageEnd()
    {
        base.OnStageEnd();
        if (lockupAgent != null)
            lockupAgent.Die();
        _tickCount = 0;
    }

    public override void OnFixedUpdateInSkill(UseSkill skill)
    {
        base.OnFixedUpdateInSkill(skill);
        // Damage uses the tick count before the increment and energy uses it after, so the first
        // tick deals 0 damage and adds 1/110 energy. If a NullReferenceException occurs, it is
        // caught and the timer is not restarted for that tick.
        if (_genEnergyTimer.RunTimer())
        {
            try
            {
                lockupAgent.TakeDamage(new DamageInfo(RwbpType.R, _damage));
                _tickCount++;
                float amount = this._energy;
                EnergyModel.instance.AddEnergy(amount);
                
                if (lockupAgent == null)
                    return;
                
                int lv = CheckGeneratingLevel(lockupAgent.hp / lockupAgent.maxHp);

                _anim.UpdateGeneratingLevel(lv);
                _anim.PlayGenerateSound();
                _genEnergyTimer.StartTimer(_frequency);
            }
            catch(System.NullReferenceException)
            {
                
            }
        }
    }

    /// <summary>
    /// For example, a ratio of 0.6 gives 1, 0.3 gives 2, and 0.8 gives 0 because it is not below
    /// 0.8.
    /// </summary>
    private int CheckGeneratingLevel(float hpRatio)
    {
        int energyLevel;
        if (hpRatio < _RATIO_HP_LV2)
            energyLevel = 2;
        else if (hpRatio < _RATIO_HP_LV1)
            energyLevel = 1;
        else
            energyLevel = 0;

        return energyLevel;
    }
}
