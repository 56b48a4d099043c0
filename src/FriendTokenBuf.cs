/*
 * Token that ties an agent to a GalaxyBoy creature. Every five seconds it restores the agent's HP
 * and mental by an amount scaled from the creature's qliphoth counter. Working on another non-KIT
 * creature costs the agent R and W damage and lowers the counter. Facing an IronMaiden KIT
 * creature halves the healing and doubles its interval for the rest of the buf. While the
 * creature's qliphoth is activated the agent is killed, with retries every 20 seconds, and the
 * agent's death lowers the counter four times.
 */
using UnityEngine;

public class FriendTokenBuf : UnitBuf
{
    private AgentModel agentModel = null;
    private GalaxyBoy baseCreature;

    private const int _deadCounterReduce = 4;
    private const float _recoverFreq = 5f;
    private const float _healthRecoverFactor = 0.65f;
    private const float _mentalRecoverFactor = 0.65f;
    private const float _instantKillCheckFreq = 20f;
    private const float _damageFactor = 4f;

    /// <summary>
    /// Makes the work effects apply once per skill; it is reset when the agent has no current
    /// skill.
    /// </summary>
    private bool _workEnterCheck = false;
    /// <summary>
    /// Once set, it is never cleared by this class.
    /// </summary>
    private bool _recoverDebufActviated = false;

    private Timer _healthRecoverTimer = new Timer();
    private Timer _mentalRecoverTimer = new Timer();
    private Timer _qlipothActivatedEventTimer = new Timer();

    public FriendTokenBuf(GalaxyBoy creature)
    {
        baseCreature = creature;
        type = UnitBufType.FRIEND_TOKEN;
        duplicateType = BufDuplicateType.ONLY_ONE;
    }

    private int CurrentQlipoth => baseCreature.model.qliphothCounter;

    public override void Init(UnitModel model)
    {
        base.Init(model);
        agentModel = model as AgentModel;
        this.agentModel.MakeCreatureEffectHead(baseCreature.model);
        _healthRecoverTimer.StartTimer(_recoverFreq);
        _mentalRecoverTimer.StartTimer(_recoverFreq);
        _workEnterCheck = false;
    }

    public override void FixedUpdate()
    {
        if (baseCreature.QliphothActivated)
        {
            if (!_qlipothActivatedEventTimer.started)
            {
                Debug.Log("Dead");
                agentModel.Die();
                // Die may leave the agent alive; the timer then retries every 20 seconds until the
                // agent dies or the qliphoth deactivates.
                if (!agentModel.IsDead())
                {
                    _qlipothActivatedEventTimer.StartTimer(_instantKillCheckFreq);
                }
            }
            else if (_qlipothActivatedEventTimer.RunTimer())
            {
                agentModel.Die();
                if (!agentModel.IsDead())
                {
                    _qlipothActivatedEventTimer.StartTimer(_instantKillCheckFreq);
                }
            }
        }
        else
        {
            if (_qlipothActivatedEventTimer.started)
                _qlipothActivatedEventTimer.StopTimer();
        }

        if (_healthRecoverTimer.RunTimer())
        {
            // Example: a counter of 3 gives 3 × 0.65 = 1.95 HP every 5 seconds, or 0.975 HP every
            // 10 seconds with the debuff.
            _healthRecoverTimer.StartTimer(_recoverFreq * (_recoverDebufActviated ? 2f : 1f));
            agentModel.RecoverHP((float)CurrentQlipoth * _healthRecoverFactor * (_recoverDebufActviated ? 0.5f : 1f));
        }

        if (_mentalRecoverTimer.RunTimer())
        {
            _mentalRecoverTimer.StartTimer(_recoverFreq * (_recoverDebufActviated ? 2f : 1f));
            agentModel.RecoverMental((float)CurrentQlipoth * _mentalRecoverFactor * (_recoverDebufActviated ? 0.5f : 1f));
        }

        if (agentModel.currentSkill != null)
        {
            if(agentModel.currentSkill.creatureFaced && !_workEnterCheck)
            {
                _workEnterCheck = true;
                CreatureModel creature = agentModel.currentSkill.targetCreature;
                // Work on a KIT creature never causes damage; only IronMaiden sets the debuff.
                if (creature.metaInfo.creatureWorkType == CreatureWorkType.KIT)
                {
                    if (creature.script is IronMaiden)
                    {
                        _recoverDebufActviated = true;
                    }
                }   
                else if(creature.script != baseCreature)
                {
                    // Damage is computed from the counter before it is lowered; work on the linked
                    // creature itself costs nothing.
                    DamageInvoke();
                    baseCreature.model.SubQliphothCounter();
                }
            }
        }
        else
        {
            if (_workEnterCheck)
                _workEnterCheck = false;
        }
    }

    public override void OnUnitDie()
    {
        base.OnUnitDie();
        for(int i = 0; i < _deadCounterReduce; i++)
        {
            baseCreature.model.SubQliphothCounter();
        }
    }

    private void DamageInvoke()
    {
        Debug.Log("Galaxy invoke damage " + CurrentQlipoth);
        // Example: a counter of 2 gives 8 R and 8 W damage.
        DamageInfo infoR = new DamageInfo(RwbpType.R, (float)this.CurrentQlipoth * _damageFactor);
        DamageInfo infoW = new DamageInfo(RwbpType.W, (float)this.CurrentQlipoth * _damageFactor);
        agentModel.TakeDamage(infoR);
        agentModel.TakeDamage(infoW);
    }
}
