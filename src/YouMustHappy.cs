/*
 * Runs a work session in which a yes/no state flips on a timer that keeps speeding up. At release,
 * the time spent becomes a stat buff whose sign follows the state at that moment. Visits are
 * counted per agent, and the sixth visit makes the agent lose control instead of getting a buff. A
 * buff whose four changes sum to 200 or more puts the agent on a list, and those agents die at
 * stage end. A game paused during a session cancels it through the Update notice.
 */
using System.Collections.Generic;
using UnityEngine;

public class YouMustHappy : CreatureBase, IObserver
{
    private const float _DEFAULT_CHANGE_FREQ = 1.0f;
    /// <summary>
    /// Each flip shortens the interval by 0.04 s from 1.0 s, clamped to at least 0.04 s. After
    /// about 24 flips it stays at 0.04 s.
    /// </summary>
    private const float _AMOUNT_CHANGE_TIME = 0.04f;
    private const int _LIMIT_USING_COUNT = 6;
    private const int _MULTIPLIER_BUF = 6;
    /// <summary>
    /// Session time is capped at 30 s, which caps the raw buff at 30*30/6 = 150 before per-stat
    /// clamping.
    /// </summary>
    private const float _LIMIT_USING_TIME = 30.0f;
    private const int _MAX_STAT = 100;
    private const int _MIN_STAT = 15;
    private const int _LIMIT_SUM_STAT = 200;

    private class UsedAgent
    {
        public int usedCount;
        public AgentModel usedAgent;
        public UsedAgent(AgentModel am)
        {
            usedAgent = am;
            usedCount = 0;
        }
    }

    private Timer _changeTimer = new Timer();
    private List<UsedAgent> _usedAgentList = new List<UsedAgent>();
    /// <summary>
    /// Agents whose clamped stat changes reached the sum limit. OnStageEnd calls Die on each of
    /// them.
    /// </summary>
    private List<AgentModel> _extinctAgentList = new List<AgentModel>();
    private UsedAgent _curUsingAgent = null;
    private YouMustHappyAnim _anim;
    private bool _succeedUsing = false;
    private float _changeFreq;
    private float _elapsedUsingTime = 0.0f;

    /// <summary>
    /// 일정 상쇠, 경감 직원에게 주어지는 효과 등식
    /// t = 사용한 시간(초), s = 성공여부(성공 = 양수, 실패 = 음수)
    /// 
    /// f(t) = (t * t) / 상수 * (성공이면 1, 실패면 -1)
    /// </summary>
    private int BufEquation
    {
      get
        {
            int success = (_succeedUsing) ? 1 : -1;
            // Twelve seconds ending on success gives 144/6 = 24; ending on failure gives -24. The
            // int cast truncates toward zero.
            int stateWeight = (int)((_elapsedUsingTime * _elapsedUsingTime / _MULTIPLIER_BUF) * success);
            return stateWeight;
        }
    }

    public override void OnViewInit(CreatureUnit unit)
    {
        base.OnViewInit(unit);
        _anim = (YouMustHappyAnim)model.Unit.animTarget;
    }

    public override void OnStageStart()
    {
        base.OnStageStart();
        Notice.instance.Observe(NoticeName.Update, this);
        _changeFreq = _DEFAULT_CHANGE_FREQ;
        _usedAgentList.Clear();
        _extinctAgentList.Clear();
        _anim.SetAnimation("Default");
    }

    public override void OnStageEnd()
    {
        base.OnStageEnd();
        Notice.instance.Remove(NoticeName.Update, this);
        _changeFreq = _DEFAULT_CHANGE_FREQ;
        _usedAgentList.Clear();

        foreach (var em in _extinctAgentList)
        {
            em.Die();
        }
    }

    public override void OnEnterRoom(UseSkill skill)
    {
        base.OnEnterRoom(skill);
        // Agents are matched by reference, so each agent keeps one record with its visit count
        // until the list is cleared at stage start or end.
        _curUsingAgent = _usedAgentList.Find(x => x.usedAgent == skill.agent);
        if (_curUsingAgent == null)
        {
            var us = new UsedAgent(skill.agent);
            _usedAgentList.Add(us);
            _curUsingAgent = us;
        }
        _curUsingAgent.usedCount++;
        // The first state is a 50% roll. The timer then starts at the current interval, which
        // release always sets back to 1 s.
        _succeedUsing = Prob(50);
        _anim.SetYesNo(_succeedUsing);
        _changeTimer.StartTimer(_changeFreq);
        _elapsedUsingTime = 0.0f;
        _anim.SetAnimation("Start");
    }

    public override void OnReleaseWork(UseSkill skill)
    {
        base.OnReleaseWork(skill);
        _changeTimer.StopTimer();

        // Counts are incremented on entry, so the sixth visit reaches this branch. No buff is
        // given; the agent loses control and the kill animation plays.
        if (_curUsingAgent.usedCount >= _LIMIT_USING_COUNT)
        {
            _curUsingAgent.usedAgent.LoseControl();
            _anim.SetAnimation("Dead");
            _anim.SetKillAgent(_curUsingAgent.usedAgent);
        }
        else
        {
            WorkerPrimaryStat stat = new WorkerPrimaryStat();
            // HP and mental are saved as ratios of their maxima. They are restored as the same
            // ratios once the new buff is added.
            float field3 = _curUsingAgent.usedAgent.hp / _curUsingAgent.usedAgent.maxHp;
            float field2 = _curUsingAgent.usedAgent.mental / _curUsingAgent.usedAgent.maxMental;

            // Removing any earlier buff first means only the latest session's buff applies.
            if(_curUsingAgent.usedAgent.HasUnitBuf(UnitBufType.YOU_MUST_HAPPY))
            {
                _curUsingAgent.usedAgent.RemoveUnitBuf(
                    _curUsingAgent.usedAgent.GetUnitBufByType(UnitBufType.YOU_MUST_HAPPY));
            }

            stat.hp = CalculateBufAMount(_curUsingAgent.usedAgent.fortitudeStat);
            stat.mental = CalculateBufAMount(_curUsingAgent.usedAgent.prudenceStat);
            stat.battle = CalculateBufAMount(_curUsingAgent.usedAgent.justiceStat);
            stat.work = CalculateBufAMount(_curUsingAgent.usedAgent.temperanceStat);

            // 만약 스탯을 합친 값이 기준치 이상이면
            if (stat.hp + stat.mental + stat.battle + stat.work >= _LIMIT_SUM_STAT)
            {
                // With all four stats at 50 and 30 s of success, each change clamps from 150 to
                // 50, giving a sum of 200, so the agent is listed.
                _extinctAgentList.Add(_curUsingAgent.usedAgent);
            }

            _curUsingAgent.usedAgent.AddUnitBuf(new YouMustHappyBuf(stat));
            _curUsingAgent.usedAgent.hp = (_curUsingAgent.usedAgent.maxHp * field3);
            _curUsingAgent.usedAgent.mental = (_curUsingAgent.usedAgent.maxMental * field2);

            if (_succeedUsing)
            {
                _anim.SetAnimation("Success");
            }
            else
            {
                _anim.SetAnimation("Fail");
            }
        }

        // The next session starts again at a 1 s interval with zero elapsed time.
        _changeFreq = _DEFAULT_CHANGE_FREQ;
        _elapsedUsingTime = 0.0f;
    }

    public override void OnFixedUpdateInSkill(UseSkill skill)
    {
        base.OnFixedUpdateInSkill(skill);
        if (_changeTimer.RunTimer())
        {
            _changeFreq -= _AMOUNT_CHANGE_TIME;
            _changeFreq = Mathf.Clamp(_changeFreq, _AMOUNT_CHANGE_TIME, _DEFAULT_CHANGE_FREQ);
            _changeTimer.StartTimer(_changeFreq);
            // Each expiry flips the state, so the state at release decides the buff's sign.
            _succeedUsing = !_succeedUsing;
            _anim.SetYesNo(_succeedUsing);
            _anim.SetAnimSpeed(_DEFAULT_CHANGE_FREQ, _changeFreq);
        }
        // Accumulates every in-skill frame, flip or not, up to the 30 s cap.
        _elapsedUsingTime += Time.deltaTime;
        _elapsedUsingTime = Mathf.Clamp(_elapsedUsingTime, 0.0f, _LIMIT_USING_TIME);
    }

    public void OnNotice(string notice, params object[] param)
    {
        // A notice does nothing unless a work session is running while the game is paused.
        if (notice == NoticeName.Update && model.currentSkill != null)
            if (GameManager.currentGameManager.state == GameState.PAUSE)
                model.currentSkill.CancelWork();
    }

    private int CalculateBufAMount(int stat)
    {
        // The limits keep the result between 15 and 100. For a stat of 40, the change is clamped
        // to -25..60. A stat at 100 or more cannot rise, and one at 15 or less cannot fall.
        int max = stat < _MAX_STAT ? _MAX_STAT - stat : 0;
        int min = stat > _MIN_STAT ? _MIN_STAT - stat : 0;
        return Mathf.Clamp(BufEquation, min, max);
    }

    private class YouMustHappyBuf : UnitStatBuf
    {
        private WorkerPrimaryStat stat;

        public YouMustHappyBuf(WorkerPrimaryStat s) : base(0.0f, UnitBufType.YOU_MUST_HAPPY)
        {
            stat = s;
        }

        /// <summary>
        /// Copies the four precomputed changes into the buff's primary stats when it attaches to a
        /// unit.
        /// </summary>
        public override void Init(UnitModel model)
        {
            base.Init(model);
            primaryStat.hp = stat.hp;
            primaryStat.mental = stat.mental;
            primaryStat.battle = stat.battle;
            primaryStat.work = stat.work;

            if (model is WorkerModel)
            {
                var source = model as WorkerModel;
                var workerUnit = source.GetWorkerUnit();

                if (workerUnit != null)
                {
                    // Only the sign of the hp change picks the effect for all four colours. A zero
                    // hp change, such as fortitude at 100 with a positive result, shows no effect.
                    if (stat.hp > 0)
                    {
                        StatAdditionEffect.MakeEffect(RwbpType.R, workerUnit.animRoot);
                        StatAdditionEffect.MakeEffect(RwbpType.W, workerUnit.animRoot);
                        StatAdditionEffect.MakeEffect(RwbpType.B, workerUnit.animRoot);
                        StatAdditionEffect.MakeEffect(RwbpType.P, workerUnit.animRoot);
                    }
                    else if (stat.hp < 0)
                    {
                        StatSubtractionEffect.MakeEffect(RwbpType.R, workerUnit.animRoot);
                        StatSubtractionEffect.MakeEffect(RwbpType.W, workerUnit.animRoot);
                        StatSubtractionEffect.MakeEffect(RwbpType.B, workerUnit.animRoot);
                        StatSubtractionEffect.MakeEffect(RwbpType.P, workerUnit.animRoot);
                    }
                }
            }

        }

        public override void OnDestroy()
        {
            base.OnDestroy();
        }

        public override void FixedUpdate()
        {
        }
    }
}
