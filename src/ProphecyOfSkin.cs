/*
 * Each time an agent enters the creature's room, it gives the agent a ProphecyOfSkinBuf whose
 * amountPrudence grows by 15 per read up to 100, and raises the agent's W additionalDef by more on
 * each repeat read. _readAgentList keeps the per-agent read counts, and both stage start and stage
 * end reset each listed agent's W to 1 and clear the list. After work is released, the agent loses
 * control until a two-second timer in OnFixedUpdate returns it. While the stage runs, a panic
 * notice kills any listed agent with a special death animation and sound.
 */
using System.Collections.Generic;

public class ProphecyOfSkin : CreatureBase, IObserver
{
    /// <summary>
    /// Pairs an agent with how many times it has read, matched by agent equality in OnEnterRoom and
    /// OnNotice.
    /// </summary>
    class ReadAgent
    {
        public ReadAgent(AgentModel a, int c)
        {
            agent = a;
            readCount = c;
        }
        public AgentModel agent;
        public int readCount;
    }
    public class ProphecyOfSkinBuf : UnitStatBuf
    {
        public ProphecyOfSkinBuf(int a) : base(0f, UnitBufType.PROPHECY_OF_SKIN)
        {
            amountPrudence = a;
        }
        public override void Init(UnitModel model)
        {
            base.Init(model);
            // Sets the mental primary stat to the whole accumulated amount, not an increment; the
            // W stat effect is shown only for a worker that has a unit view.
            primaryStat.mental = amountPrudence;
            if (model is WorkerModel)
            {
                WorkerModel model2 = model as WorkerModel;
                var workerUnit = model2.GetWorkerUnit();
                if (workerUnit != null)
                {
                    StatAdditionEffect.MakeEffect(RwbpType.W, workerUnit.animRoot);
                }
            }
        }
        public override void FixedUpdate()
        {
        }
        public int amountPrudence;
    }
    const string _SOUND_AGENT_DEAD = "creature/ProphecyOfSkin/BOOK_DeadScene";
    const string _SOUND_AGENT_READ = "creature/ProphecyOfSkin/BOOK_Use";

    /// <summary>
    /// Most recent agent to enter the room; OnReleaseWork and OnFixedUpdate act on it, and stage
    /// start and end set it back to null.
    /// </summary>
    AgentModel _readingAgent;
    const int _AMOUNT_PRUDENCE = 15;
    const int _LIMIT_PRUDENCE = 100;
    const float _AMOUNT_DECREASE_W = 0.05f;
    const float _AMOUNT_DECREASE_W_BASE = 0.2f;
    const float _LIMIT_DECREASE_W = 2f;
    Timer _readingTimer = new Timer();
    List<AgentModel> _readAgents = new List<AgentModel>();
    List<ReadAgent> _readAgentList = new List<ReadAgent>();
    public override void OnViewInit(CreatureUnit unit)
    {
        base.OnViewInit(unit);
    }
    public override
    void OnStageStart()
    {
        base.OnStageStart();
        // Panic notices reach OnNotice only between this Observe and the Remove in OnStageEnd.
        Notice.instance.Observe(NoticeName.OnAgentPanic, this);
        if (_readAgentList.Count > 0)
        {
            foreach (var _agent in _readAgentList)
            {
                // W goes back to 1 rather than down by the amounts added, so all reads this
                // creature added are undone at once.
                _agent.agent.additionalDef.W = 1f;
            }
            _readAgentList.Clear();
        }
        _readingAgent = null;
    }
    public override
    void OnStageEnd()
    {
        base.OnStageEnd();
        Notice.instance.Remove(NoticeName.OnAgentPanic, this);
        if (_readAgentList.Count > 0)
        {
            foreach (var _agent in _readAgentList)
            {
                _agent.agent.additionalDef.W = 1f;
            }
            _readAgentList.Clear();
        }
        _readingAgent = null;
    }
    public override
    void OnEnterRoom(UseSkill skill)
    {
        base.OnEnterRoom(skill);
        // A first visit adds an entry with a count of 1, and later visits raise the stored count,
        // so _readAgentCount is 1 on the first read and 2 on the second.
        var _readAgent = _readAgentList.Find(x => x.agent.Equals(skill.agent));
        int _readAgentCount = 0;
        if (_readAgent == null)
        {
            _readingAgent = skill.agent;
            ReadAgent _newAgent = new ReadAgent(_readingAgent, 0);
            _newAgent.readCount++;
            _readAgentCount = _newAgent.readCount;
            _readAgentList.Add(_newAgent);
        }
        else
        {
            _readingAgent = _readAgent.agent;
            _readAgent.readCount++;
            _readAgentCount = _readAgent.readCount;
        }
        // Stores mental as a fraction of maxMental before the buff is added, so that the agent
        // keeps the same proportion once the buff is in place.
        var mentalPer = _readingAgent.mental / _readingAgent.maxMental;
        int _amountPrudence = _AMOUNT_PRUDENCE;
        // With an existing buff, the new amount is the old amount plus 15, capped at 100: old 50
        // gives 65, old 90 gives 10 + 90 = 100, and old 100 gives 0 + 100 = 100.
        if (_readingAgent.HasUnitBuf(UnitBufType.PROPHECY_OF_SKIN))
        {
            // current labor stat
            var _bufModel = _readingAgent.GetUnitBufByType(UnitBufType.PROPHECY_OF_SKIN) as ProphecyOfSkinBuf;
            // limit to 100
            if (_bufModel.amountPrudence + 15 > _LIMIT_PRUDENCE)
            {
                _amountPrudence = _LIMIT_PRUDENCE - _bufModel.amountPrudence;
            }
            _amountPrudence += _bufModel.amountPrudence;
        }
        _readingAgent.AddUnitBuf(new ProphecyOfSkinBuf(_amountPrudence));

        // Adds 0.2 + 0.05 × count, so 0.25 on the first read and 0.30 on the second; the check
        // runs before adding, so one increment can carry W past 2.
        if (_readingAgent.additionalDef.W < 2f)
        {
            _readingAgent.additionalDef.W += _AMOUNT_DECREASE_W_BASE + (_AMOUNT_DECREASE_W * _readAgentCount);
        }
        _readingAgent.mental = _readingAgent.maxMental * mentalPer;
        SoundEffectPlayer.PlayOnce(_SOUND_AGENT_READ, this.Unit.transform.position);
    }
    public override 
    void OnReleaseWork(UseSkill skill)
    {
        base.OnReleaseWork(skill);
        // Control returns only through the timer check in OnFixedUpdate.
        _readingAgent.LoseControl();
        _readingTimer.StartTimer(2f);
        return;
    }

    public override void OnFixedUpdate(CreatureModel creature)
    {
        base.OnFixedUpdate(creature);
        if (_readingTimer.RunTimer())
        {
            // An agent that died or panicked during the two seconds is left without control.
            if (!_readingAgent.IsDead())
            {
                if (!_readingAgent.IsPanic())
                {
                    _readingAgent.GetControl();
                }
            }
        }
        return;
    }
    public void OnNotice(string notice, params object[] param)
    {
        if (notice == NoticeName.OnAgentPanic)
        {
            // A parameter that is not an AgentModel becomes null and matches no entry, so nothing
            // happens.
            var _panicAgent = param[0] as AgentModel;
            var _found = _readAgentList.Find(x => x.agent.Equals(_panicAgent));
            if (_found != null)
            {
                // play dead animation
                var _agentUnit = _found.agent.GetUnit();
                _agentUnit.animChanger.ChangeAnimatorWithUniqueFace(WorkerSpine.AnimatorName.ProphecyOfSkinDead, false);

                // set scene after dead animation
                _agentUnit.animEventHandler.SetAnimEvent(OnAgentDeadAnimEvent);
                SoundEffectPlayer.PlayOnce(_SOUND_AGENT_DEAD, _agentUnit.transform.position);
                _panicAgent.Die();
                // A removed agent is no longer reset to W 1 at the next stage start or end.
                _readAgentList.Remove(_found);
            }
        }
        return;
    }

    void OnAgentDeadAnimEvent(int i)
    {
        if (i == 0)
        {
        }
    }
}
