/*
 * Base class for random events. OnInit builds the enable conditions from metaInfo and creates a
 * hidden root object at the middle Malkut node, and subclasses hang their own objects under that
 * root. CheckCondition requires every top-level Condition to pass before asking RandomEventManager
 * to enable the event. OnEnable shows the root and adds emergency score chosen by rank, and
 * OnDisable hides it. The GenerateTypo overloads turn metaInfo text into typo messages on the
 * event layer.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class RandomEventBase
{

    public const string rootObjectSrc = "StandingItem/RandomEventRoot";
    public const long rootObjectId = 1000;
    public RandomEventType type;
    public RandomEventRank rank;
    public RandomEventInfo metaInfo;
    public GameObject rootGameObject;
    public RandomEventRoot rootStanding;
    public long instanceId;

    /// <summary>
    /// Set by OnEnable and cleared by OnDisable; subclass overrides also set it directly.
    /// </summary>
    protected bool _isEnabled;

    public List<Condition> enableCheckConditions = new List<Condition>();

    public Transform RootTransform
    {
        get { return rootGameObject.transform; }
    }

    public bool HasRootObject
    {
        get { return rootGameObject != null; }
    }

    public virtual long MetaDataId
    {
        get { return metaInfo.id; }
    }

    public bool IsEnabled
    {
        get { return _isEnabled; }
    }

    public virtual void OnInit()
    {
        // When independentCondition is false, a default Manual entry is appended to metaInfo but
        // enableCheckConditions stays empty. If independentCondition is true but the list is
        // empty, enableCheckConditions also stays empty, so CheckCondition finds nothing failing
        // and asks to enable the event on its first call.
        if (metaInfo.conditions.Count == 0 || !metaInfo.independentCondition)
        {

            metaInfo.DefaultCondition();
        }
        else
        {
            GenerateCondition();
        }
        // Runs last, so subclass OnInit code that calls the base first can use the root object.
        MakeRootObject();
    }
    /// <summary>
    /// Walks conditions from last to first and skips indexes already taken in as nested children,
    /// so those appear only under their parent. For three conditions where #2 nests [0], the result
    /// is #2 (with child #0) followed by #1, and #0 is skipped.
    /// </summary>
    public virtual void GenerateCondition()
    {
        int count = metaInfo.conditions.Count;
        var cont = new List<int>();
        for (int i = count - 1; i >= 0; i--)
        {
            if (cont.Contains(i))
                continue;

            var temp = metaInfo.conditions[i];
            var check = GenerateCondition(temp, ref cont);

            enableCheckConditions.Add(check);
        }
    }

    /// <summary>
    /// Builds the condition, then recursively builds each nested index as a prerequisite. A child's
    /// index goes into cont only after its own subtree is built. An index already in cont is logged
    /// and skipped.
    /// </summary>
    public Condition GenerateCondition(RandomEventInfo.ConditionInfo info, ref List<int> cont)
    {
        var ev = new Condition();

        ev.Init(info);

        if(info.nested.Count != 0)
        {
            foreach(var temp in info.nested)
            {
                if(cont.Contains(temp))
                {
                    Debug.Log("Duplicated Generation of Condition");
                    continue;
                }

                var newInfo = metaInfo.conditions[temp];
                var newCon = GenerateCondition(newInfo, ref cont);
                cont.Add(temp);
                ev.prevCheck.Add(newCon);
            }
        }
        return ev;

    }

    public enum TypoType
    {
        START,
        CLEAR,
        MESSAGE
    }

    public virtual void OnDestroy()
    {

    }

    public virtual void OnEnable()
    {
        _isEnabled = true;
        if (rootGameObject != null)
            rootGameObject.SetActive(true);
        else
            return;

        // DUSK and MIDNIGHT both map to WAW, and every other rank keeps ZAYIN.
        RiskLevel eventRisk = RiskLevel.ZAYIN;

        switch (rank)
        {
            case RandomEventRank.DUSK:
                eventRisk = RiskLevel.WAW;
                break;
            case RandomEventRank.MIDNIGHT:
                eventRisk = RiskLevel.WAW;
                break;
        }

        var emergency = PlayerModel.emergencyController;
        emergency.AddScore(emergency.GetLevelScore(eventRisk));


    }

    /// <summary>
    /// Dereferences rootGameObject without a null check, so it relies on MakeRootObject having run.
    /// </summary>
    public virtual void OnDisable()
    {
        _isEnabled = false;
        rootGameObject.SetActive(false);
    }

    public virtual void OnEnd()
    {

    }

    public bool IsDuplicatable()
    {
        return false;
    }

    public bool CheckEquivalent(string script)
    {
        return metaInfo.script == script;
    }

    /// <summary>
    /// Events without independentCondition never enable themselves here. Conditions are checked in
    /// order and evaluation stops at the first failure, so later conditions, including their PROB
    /// timers, are not advanced on that call.
    /// </summary>
    public virtual void CheckCondition()
    {
        if (!metaInfo.independentCondition)
            return;

        foreach(var temp in enableCheckConditions)
        {
            if(!temp.Check())
            {
                return;
            }
        }

        if (RandomEventManager.instance.EnableRandomEvent(this))
        {
        }
    }

    public virtual void ManualDisable()
    {
        GenerateTypo(TypoType.CLEAR);
    }

    public virtual void ManualDisable(string sound)
    {
        GenerateTypo(TypoType.CLEAR, sound);
    }

    /// <summary>
    /// START uses name, type and description text, and CLEAR uses name, end title and clear
    /// message. Any other type leaves all three strings empty. The overload without sound does the
    /// same without passing a sound.
    /// </summary>
    public virtual void GenerateTypo(TypoType type, string sound)
    {
        string title = string.Empty;
        string message = string.Empty;
        string playerMessage = string.Empty;
        if (type == TypoType.START)
        {
            message = metaInfo.GetName();
            title = metaInfo.GetTypeString();
            playerMessage = metaInfo.GetDesc();
        }
        else if(type == TypoType.CLEAR)
        {
            message = metaInfo.GetName();
            title = metaInfo.GetEndTitle();
            playerMessage = metaInfo.GetClearMessage();
        }
        RandomEventLayer.currentLayer.AddTypo(RandomEventLayer.currentLayer.MakeDefaultTypoSession(title, message, playerMessage), metaInfo.color, sound);
    }

    public virtual void GenerateTypo(TypoType type)
    {
        string title = string.Empty;
        string message = string.Empty;
        string playerMessage = string.Empty;
        if (type == TypoType.START)
        {
            message = metaInfo.GetName();
            title = metaInfo.GetTypeString();
            playerMessage = metaInfo.GetDesc();
            
        }
        else if (type == TypoType.CLEAR)
        {
            message = metaInfo.GetName();
            title = metaInfo.GetEndTitle();
            playerMessage = metaInfo.GetClearMessage();
        }
        RandomEventLayer.currentLayer.AddTypo(RandomEventLayer.currentLayer.MakeDefaultTypoSession(title, message, playerMessage), metaInfo.color);
    }

    /// <summary>
    /// Shows one free-form message in the event's color.
    /// </summary>
    public virtual void GenerateTypo(string message)
    {
        TypoType type = TypoType.MESSAGE;
        RandomEventLayer.currentLayer.AddTypo(RandomEventLayer.currentLayer.MakeDefaultTypoSession(message), metaInfo.color);
    }

    public virtual void OnFixedUpdate()
    {

    }

    public virtual void OnUpdate()
    {

    }

    /// <summary>
    /// Matching ignores case. Any other string, including an empty one, maps to MANUAL, so
    /// AFTERTIMER is never produced here.
    /// </summary>
    public static EnableCondition GetCondition(string condition)
    {
        switch (condition.ToLower())
        {
            case "manual":
                return EnableCondition.MANUAL;
            case "timer":
                return EnableCondition.TIMER;
            case "energy":
                return EnableCondition.ENERGY;
            case "prob":
                return EnableCondition.PROB;
        }
        return EnableCondition.MANUAL;
    }

    /// <summary>
    /// Places the root model at the middle Malkut node (for 7 nodes, index 3) and loads
    /// rootObjectId data. The object starts inactive under the event layer until OnEnable shows it.
    /// </summary>
    public void MakeRootObject()
    {
        MapNode[] nodes = MapGraph.instance.GetSefiraNodes(SefiraManager.instance.GetSefira("Malkut"));
        MapNode current = nodes[nodes.Length / 2];
        StandingItemModel model = new StandingItemModel(null, current);

        StandingItemUnit item = StandingItemUnit.LoadnInit(rootObjectSrc);

        model.GetMovableNode().SetActive(false);
        model.LoadData(rootObjectId);
        item.Init(model);
        rootGameObject = item.gameObject;
        rootGameObject.SetActive(false);
        rootStanding = model.script as RandomEventRoot;
        rootGameObject.transform.SetParent(RandomEventLayer.currentLayer.gameObject.transform);
    }

    /// <summary>
    /// Returns only the first top-level TIMER condition; nested prerequisites are not searched.
    /// Returns null if there is none.
    /// </summary>
    public Condition GetTimerCondition()
    {
        Condition result = null;
        foreach(var temp in enableCheckConditions)
        {
            if(temp.condition == EnableCondition.TIMER)
            {
                result = temp;
                break;
            }
        }

        return result;
    }

    public void SetTimerConditionTime(float value)
    {
        var result = GetTimerCondition();

        if (result != null)
            result.SetTimer(value);
    }

    /// <summary>
    /// One enable rule. Check latches satisfied after a success unless isIterative is set, and
    /// evaluates prevCheck prerequisites first.
    /// </summary>
    public class Condition
    {
        public EnableCondition condition;
        public bool satisfied;
        public bool isIterative;

        /// <summary>
        /// These defaults keep a condition from passing until Init sets it: time is unreachable, a
        /// prob of -1 is below any Random.value, and an energy ratio of 100 is out of reach.
        /// </summary>
        public float time = float.MaxValue;
        public float prob = -1;
        public float probFreq = float.MaxValue;
        public float energy = 1e2f;

        private bool afterTimerRun;
        private int day;
        private Timer ProbCheckTimer = new Timer();
        public Timer afterTimer = new Timer();
        public List<Condition> prevCheck = new List<Condition>();

        /// <summary>
        /// Divisor in EnergyCheck; for ENERGY conditions it is replaced by the current day's energy
        /// need.
        /// </summary>
        private float energyTotal = 1;

        public Condition()
        {

        }

        /// <summary>
        /// TIMER and AFTERTIMER read param[0], PROB reads param[0] as chance and param[1] as check
        /// period, and ENERGY reads param[0] as the required ratio. Shorter arrays throw. MANUAL
        /// reads nothing.
        /// </summary>
        public void Init(EnableCondition condition, params float[] param)
        {
            this.condition = condition;
            this.day = PlayerModel.instance.GetDay();

            switch (condition)
            {
                case EnableCondition.TIMER:
                    {
                        float min = param[0];
                        this.time = min;
                        break;
                    }
                case EnableCondition.PROB:
                    {
                        this.prob = param[0];
                        this.probFreq = param[1];
                        break;
                    }
                case EnableCondition.ENERGY:
                    {
                        energy = param[0];
                        energyTotal = StageTypeInfo.instnace.GetEnergyNeed(day);
                        break;
                    }
                case EnableCondition.AFTERTIMER:
                    {
                        float min = param[0];
                        this.time = min;
                        break;
                    }
            }
        }

        public void Init(RandomEventInfo.ConditionInfo info)
        {
            var condition = RandomEventBase.GetCondition(info.condition);


            Init(condition, info.parameters.ToArray());

            this.isIterative = info.isIterative;
        }

        /// <summary>
        /// Compares the manager's elapsed time against time. A non-iterative condition latches
        /// satisfied; an iterative one is rechecked on every call.
        /// </summary>
        bool TimeCheck()
        {
            float elapsed = RandomEventManager.instance.Timer_Elapsed;

            if (elapsed >= time)
            {
                if (!isIterative)
                    satisfied = true;
                return true;
            }
            return false;
        }

        /// <summary>
        /// With prob 0.3, a roll of 0.25 passes and 0.4 fails. Every failure and every iterative
        /// success restarts ProbCheckTimer, so the next roll waits a full probFreq.
        /// </summary>
        bool ProbCheck()
        {
            float value = UnityEngine.Random.value;

            if (prob >= value)
            {
                if (!isIterative)
                {
                    satisfied = true;
                }
                else
                {
                    ProbCheckTimer.StartTimer(probFreq);
                }

                return true;
            }
            else
            {
                ProbCheckTimer.StartTimer(probFreq);
                return false;
            }
        }

        /// <summary>
        /// Compares current energy as a fraction of the day's need; with need 200, current 120 and
        /// energy 0.5, the ratio 0.6 passes.
        /// </summary>
        bool EnergyCheck()
        {
            float currentEnergy = EnergyModel.instance.GetEnergy();
            float result = currentEnergy / energyTotal;

            if (result >= energy)
            {
                if (!isIterative)
                    satisfied = true;
                return true;
            }
            return false;
        }

        /// <summary>
        /// A satisfied condition returns true at once, without checking its prerequisites again.
        /// Every prerequisite is evaluated even after one fails, so all their timers and latches
        /// keep advancing. For PROB, the first call only starts the timer, and later calls roll
        /// only when RunTimer reports the period is over.
        /// </summary>
        public bool Check()
        {
            if (!satisfied)
            {
                if(prevCheck.Count != 0)
                {
                    bool res = true;

                    foreach(var temp in prevCheck)
                    {
                        if(!temp.Check())
                        {
                            res = false;
                        }
                    }

                    if (!res)
                        return false;
                }

                switch (condition)
                {
                    case EnableCondition.PROB:
                        {
                            if (!ProbCheckTimer.started)
                            {
                                ProbCheckTimer.StartTimer(probFreq);
                                return false;
                            }
                            return ProbCheckTimer.RunTimer() && ConditionCheck();
                        }
                    default:
                        {
                            return ConditionCheck();
                        }
                }
            }
            return true;
        }

        bool AfterTimerCheck()
        {
            if(afterTimer.RunTimer())
            {
                afterTimerRun = true;
                return true;
            }                       
            return false;
        }

        bool ConditionCheck()
        {
            switch (condition)
            {
                case EnableCondition.ENERGY:
                    {
                        return EnergyCheck();
                    }
                case EnableCondition.PROB:
                    {
                        return ProbCheck();
                    }
                case EnableCondition.TIMER:
                    {
                        return TimeCheck();
                    }
                // MANUAL and AFTERTIMER land here, so Check never passes them.
                default:
                    return false;
            }
        }

        public void SetTimer(float value)
        {
            Debug.Log("Setted time :  " + value);
            time = value;
        }
    }
}
