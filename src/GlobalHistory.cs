/*
 * Records stage events that arrive through Notice as timestamped History entries, then summarises
 * them as four equal-time Result windows and nine slots of ordeal or emergency events.
 * GlobalHistory is a lazily created singleton that subscribes to seven notices in its constructor,
 * and OnStageStart resets its time base and lists for each stage. Each History reads its timestamp
 * from GlobalHistory.instance, and each Result scans GlobalHistory.instance.GetHistory when it is
 * built, so both depend on the singleton. GetResults must run before GetOrdsAndEmers, because only
 * GetResults sets the _endTime that the slot split uses.
 */
using System.Collections.Generic;
using UnityEngine;

public class GlobalHistory : IObserver
{
    static GlobalHistory _instance;

    /// <summary>
    /// playTime at the last OnStageStart; GetCurrentTime subtracts it so every recorded time is
    /// relative to the stage start.
    /// </summary>
    float _startTime;

    /// <summary>
    /// Quarter boundaries of the stage time, filled in by GetResults.
    /// </summary>
    float _firstQuarter;
    float _secondQuarter;
    float _thirdQuarter;
    float _endTime;

    List<History> _histories;
    /// <summary>
    /// Holds only ORDEAL_ENABLE and EMERGENCY entries, which are also added to _histories.
    /// </summary>
    List<History> _ordsAndEmers;
    /// <summary>
    /// Agents already recorded as dead, so a repeated death notice for the same agent adds no
    /// second entry.
    /// </summary>
    List<AgentModel> _deadAgents;

    public GlobalHistory()
    {
        _startTime = 0;
        _histories = new List<History>();
        _ordsAndEmers = new List<History>();
        _deadAgents = new List<AgentModel>();

        // Subscriptions happen once, when the singleton is first built; OnStageStart does not
        // subscribe again.
        Notice.instance.Observe(NoticeName.OnEscape, this);
        Notice.instance.Observe(NoticeName.OnCreatureSuppressed, this);
        Notice.instance.Observe(NoticeName.OnAgentDead, this);
        Notice.instance.Observe(NoticeName.OnAgentPanic, this);
        Notice.instance.Observe(NoticeName.OnAgentPanicReturn, this);
        Notice.instance.Observe(NoticeName.OnOrdealActivated, this);
        Notice.instance.Observe(NoticeName.OnEmergencyLevelChanged, this);
    }

    public static GlobalHistory instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new GlobalHistory();
            }
            return _instance;
        }
    }

    /// <summary>
    /// Replaces the lists instead of clearing them, so a list returned earlier by GetHistory keeps
    /// the previous stage's entries.
    /// </summary>
    public void OnStageStart()
    {
        _startTime = GlobalGameManager.instance.playTime;
        _histories = new List<History>();
        _ordsAndEmers = new List<History>();
        _deadAgents = new List<AgentModel>();
    }

    public void OnNotice(string notice, params object[] param)
    {
        if (notice == NoticeName.OnCreatureSuppressed)
        {
            // Suppression closes the first still-open entry for that creature instead of adding a
            // new one; e.g. an escape recorded at 30 and a suppression at 50 mark that entry
            // suppressed with suppressedTime 50.
            History hist = _histories.Find(x => x.GetCreature() == (param[0] as CreatureModel) && x.isSuppressed == false);
            if (hist != null)
            {
                hist.isSuppressed = true;
                hist.suppressedTime = GetCurrentTime();
            }
            else
            {
                // The log is wrapped so a parameter that is not a CreatureModel cannot throw out
                // of the notice handler.
                try
                {
                    Debug.Log((param[0] as CreatureModel).metaInfo.name + " is suppressed but not escaped yet");
                }
                catch (System.Exception e)
                {
                    Debug.LogError(e);
                }
            }
        }
        else if (notice == NoticeName.OnAgentPanicReturn)
        {
            // Only open WORKER_PANIC entries of that agent are closed, so the agent's other
            // entries stay untouched.
            History hist = _histories.Find(x => x.GetWorker() == (param[0] as AgentModel) && x.GetHistoryType() == History.HistoryType.WORKER_PANIC && x.isSuppressed == false);
            if (hist != null)
            {
                hist.isSuppressed = true;
                hist.suppressedTime = GetCurrentTime();
            }
            else
            {
                Debug.Log((param[0] as WorkerModel).name + " is suppressed but not paniced yet");
            }
        }
        else
        {
            // A death already recorded for this agent returns before any History is built.
            if (notice == NoticeName.OnAgentDead && _deadAgents.Contains(param[0] as AgentModel))
            {
                return;
            }
            // Escape, panic, death, ordeal and emergency notices each become a new entry stamped
            // with the current stage time.
            History hist = new History(notice, param);
            switch (hist.GetHistoryType())
            {
                case History.HistoryType.ORDEAL_ENABLE:
                case History.HistoryType.EMERGENCY:
                    AddOrdsAndEmers(hist);
                    break;

                case History.HistoryType.WORKER_DIE:
                    _deadAgents.Add(param[0] as AgentModel);
                    break;
            }
            // Ordeal and emergency entries end up in both lists.
            _histories.Add(hist);
        }
    }

    public List<History> GetHistory()
    {
        return _histories;
    }

    public float GetCurrentTime()
    {
        // e.g. playTime 500 with a stage start of 380 gives 120.
        return GlobalGameManager.instance.playTime - _startTime;
    }

    public List<Result> GetResults()
    {
        List<Result> ret = new List<Result>();
        // Freezes the end of the stage at the moment of the call; e.g. an end of 400 gives windows
        // [0,100), [100,200), [200,300) and [300,400).
        _endTime = GetCurrentTime();
        _firstQuarter = _endTime * 0.25f;
        _secondQuarter = _endTime * 0.5f;
        _thirdQuarter = _endTime * 0.75f;

        Result first = new Result(0f, _firstQuarter);
        Result second = new Result(_firstQuarter, _secondQuarter);
        Result third = new Result(_secondQuarter, _thirdQuarter);
        Result fourth = new Result(_thirdQuarter, _endTime);

        ret.Add(first);
        ret.Add(second);
        ret.Add(third);
        ret.Add(fourth);


        return ret;
    }

    /// <summary>
    /// Splits (0, _endTime] into nine equal slots and returns one entry per slot, or null where
    /// none fell; a time t lands in slot step when step*end/9 &lt; t &lt;= (step+1)*end/9, so with
    /// end 900 an event at 250 fills slot 2 and an event at exactly 0 fills none.
    /// </summary>
    public List<History> GetOrdsAndEmers()
    {
        List<History> ret = new List<History>();

        // Pre-filled with nine nulls so each slot can be assigned by index.
        for (int elapsed = 0; elapsed < 9; ++elapsed)
        {
            ret.Add(null);
        }

        for (int step = 0; step < 9; ++step)
        {
            for (int i = 0; i < _ordsAndEmers.Count; ++i)
            {
                if (_ordsAndEmers[i].GetTime() > _endTime * step / 9 && _ordsAndEmers[i].GetTime() <= _endTime * (step + 1f) / 9)
                {
                    // The first entry in insertion order takes the slot, unless it is an emergency
                    // and a later ordeal falls in the same slot.
                    if (ret[step] == null)
                    {
                        ret[step] = _ordsAndEmers[i];
                    }
                    else if (ret[step].GetHistoryType() == History.HistoryType.EMERGENCY
                        && _ordsAndEmers[i].GetHistoryType() == History.HistoryType.ORDEAL_ENABLE)
                    {
                        ret[step] = _ordsAndEmers[i];
                        // An ordeal outranks an emergency, so the scan of this slot stops at the
                        // first ordeal that replaces one.
                        break;
                    }
                }
            }
        }

        return ret;
    }

    public void AddOrdsAndEmers(History history)
    {
        Debug.Log(history.GetHistoryType().ToString() + " " + history.GetTime());
        _ordsAndEmers.Add(history);
    }
}

/// <summary>
/// Counts for one time window [start, end), computed entirely in the constructor from the global
/// history.
/// </summary>
public class Result
{
    /// <summary>
    /// Creatures counted as escaped in this window, including ones carried over from earlier, each
    /// listed once.
    /// </summary>
    public List<CreatureModel> checkedCreatures = new List<CreatureModel>();
    /// <summary>
    /// Workers whose carried-over panic was already counted, so their in-window panics are not
    /// counted again.
    /// </summary>
    public List<WorkerModel> checkedWorkers = new List<WorkerModel>();

    public int workerDie = 0;
    public int workerPanic = 0;
    public int[] creatureEscape = new int[6];
    /// <summary>
    /// End of the window this result covers.
    /// </summary>
    public float time;

    public Result(float start, float end)
    {
        string[] workerRanks = { "Unknown", "ZAYIN", "TETH", "HE", "WAW", "ALEPH" };

        time = end;

        // Scans a copy of the global list rather than iterating it directly.
        List<History> historyCopy = new List<History>(GlobalHistory.instance.GetHistory());

        for (int i = 0; i < historyCopy.Count; ++i)
        {
            History hist = historyCopy[i];

            if (hist.GetTime() < start)
            {
                // An entry from before the window counts only if it was suppressed after the
                // window began; e.g. for [100,200) a panic at 80 ended at 130 counts as a panic
                // here.
                if (hist.isSuppressed && hist.suppressedTime > start)
                {
                    if (hist.GetCreature() != null)
                    {
                        if (checkedCreatures.Contains(hist.GetCreature()))
                        {
                            continue;
                        }
                        checkedCreatures.Add(hist.GetCreature());
                    }
                    else if (hist.GetWorker() != null)
                    {
                        if (checkedWorkers.Contains(hist.GetWorker() as WorkerModel))
                        {
                            continue;
                        }

                        ++workerPanic;
                        checkedWorkers.Add(hist.GetWorker() as WorkerModel);
                    }
                }
            }
            else if(hist.GetTime() < end)
            {
                // Within the window every death counts, a panic counts unless its worker was
                // carried over, and an escape only adds its creature, so the escape total is
                // checkedCreatures.Count.
                switch (hist.GetHistoryType())
                {
                    case History.HistoryType.WORKER_DIE:
                        ++workerDie;
                        break;
                    case History.HistoryType.WORKER_PANIC:
                        // In-window panics do not add the worker to checkedWorkers, so two panics
                        // of one worker inside the window both count.
                        if (checkedWorkers.Contains(hist.GetWorker() as WorkerModel))
                        {
                            break;
                        }

                        ++workerPanic;
                        break;
                    case History.HistoryType.CREATURE_ESCAPE:
                        if (checkedCreatures.Contains(hist.GetCreature()))
                        {
                            break;
                        }
                        checkedCreatures.Add(hist.GetCreature());
                        break;
                }
            }
        }
    }
}

/// <summary>
/// One recorded event: its type, its stage-relative time and the single target that belongs to that
/// type.
/// </summary>
public class History
{
    public enum HistoryType
    {
        WORKER_PANIC,
        WORKER_DIE,
        CREATURE_ESCAPE,
        ORDEAL_ENABLE,
        EMERGENCY,
    }

    /// <summary>
    /// Stage-relative time taken from the singleton when the entry is built.
    /// </summary>
    float _inputTime;
    HistoryType _type;

    RandomEventBase _targetEvent;
    CreatureModel _targetCreature;
    AgentModel _targetWorker;
    EmergencyLevel _targetLevel;

    /// <summary>
    /// Set later by GlobalHistory only for escape and panic entries; other entries keep false and
    /// 0.
    /// </summary>
    public bool isSuppressed;
    public float suppressedTime;

    public History(string notice, params object[] param)
    {
        _targetEvent = null;
        _targetWorker = null;
        _targetCreature = null;
        _targetLevel = EmergencyLevel.NORMAL;
        isSuppressed = false;
        suppressedTime = 0;

        _inputTime = GlobalHistory.instance.GetCurrentTime();
        if (notice == NoticeName.OnAgentPanic)
        {
            _type = HistoryType.WORKER_PANIC;
            _targetWorker = param[0] as AgentModel;
        }
        else if (notice == NoticeName.OnAgentDead)
        {
            _type = HistoryType.WORKER_DIE;
            _targetWorker = param[0] as AgentModel;
        }
        else if (notice == NoticeName.OnEscape)
        {
            _type = HistoryType.CREATURE_ESCAPE;
            _targetCreature = param[0] as CreatureModel;
        }
        else if (notice == NoticeName.OnEmergencyLevelChanged)
        {
            _type = HistoryType.EMERGENCY;
            // The emergency level is unboxed with a direct cast, so param[0] must be an
            // EmergencyLevel, while the other targets use as-casts and become null on a type
            // mismatch.
            _targetLevel = (EmergencyLevel)param[0];
        }
        else if (notice == NoticeName.OnOrdealActivated)
        {
            _type = HistoryType.ORDEAL_ENABLE;
            _targetEvent = param[0] as RandomEventBase;
        }
    }

    public float GetTime()
    {
        return _inputTime;
    }

    public HistoryType GetHistoryType()
    {
        return _type;
    }

    public RandomEventBase GetEvent()
    {
        return _targetEvent;
    }

    public EmergencyLevel GetEmergency()
    {
        return _targetLevel;
    }

    public CreatureModel GetCreature()
    {
        return _targetCreature;
    }

    public AgentModel GetWorker()
    {
        return _targetWorker;
    }
}
