/*
 * Schedules and runs daily random events. InfoInit loads the event table and sorts it by rank.
 * UpdateDay, called once per day, opens the dawn, noon and dusk time slots according to the day
 * number and records the day's top rank. During a stage, rising energy opens the slots one by one;
 * each opened slot is announced through MakeTimeTypo and starts a check timer, and
 * CheckEnableEvent rolls that slot's chance whenever its timer runs out. Events move from
 * generated to enabled to disabled, and the lists checkRemove and removedFromEnabled hold each
 * pending change until EnabledRemoveFromCheck or DisabledRemoveFromExecute applies it.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using LitJson;

public class RandomEventManager : IObserver
{
    private static RandomEventManager _instance;
    /// <summary>
    /// Created on first read, so every caller shares one set of event lists and slot states.
    /// </summary>
    public static RandomEventManager instance
    {
        get
        {
            if (_instance == null)
                _instance = new RandomEventManager();
            return _instance;
        }
    }

    public const string descPatch = "Desc";

    bool GameStarted;

    // MetaDataTable
    private Dictionary<long, RandomEventInfo> infoTable;

    // BaseLogic
    List<RandomEventBase> enabledEvents = new List<RandomEventBase>();
    /// <summary>
    /// Holds every event made by GenerateRandomEvent this stage, enabled or not;
    /// GetScriptInGenerated and CheckDuplicatable search it.
    /// </summary>
    List<RandomEventBase> generatedEvents = new List<RandomEventBase>();
    /// <summary>
    /// Holds events waiting to leave enabledEvents. DisableRandomEvent only queues an event here,
    /// and DisabledRemoveFromExecute does the removal and calls OnDisable, so a disable made during
    /// the OnUpdate loop does not change enabledEvents while that loop is iterating it.
    /// </summary>
    List<RandomEventBase> removedFromEnabled = new List<RandomEventBase>();
    /// <summary>
    /// Holds events that were just enabled and are still in checkEvents; EnabledRemoveFromCheck
    /// removes them from checkEvents and calls their OnEnable.
    /// </summary>
    List<RandomEventBase> checkRemove = new List<RandomEventBase>();
    List<RandomEventBase> checkEvents = new List<RandomEventBase>();

    private float todayMaxEnergy;

    /// <summary>
    /// First day on which any time slot can open; before this day UpdateDay leaves every slot off.
    /// </summary>
    const int enableDay = 20;

    /// <summary>
    /// The last midnight-rank event generated; MakeTimeTypo("Midnight") enables it and OnFailStage
    /// disables it.
    /// </summary>
    RandomEventBase midnight;
    Dictionary<RandomEventRank, List<RandomEventInfo>> table = new Dictionary<RandomEventRank, List<RandomEventInfo>>();

    bool _isLoadedInfo = false;
    /// <summary>
    /// Dawn, noon and dusk slots, indexed by the rank's int value. Midnight has no entry here and
    /// goes through the midnight field instead.
    /// </summary>
    public RandomEventTime[] randomEventTime = new RandomEventTime[]
            {
                new RandomEventTime(){ rank = RandomEventRank.DAWN, enableValue = 0.25f, state = false, timeName = "Dawn", enabled = false },
                new RandomEventTime(){ rank = RandomEventRank.NOON, enableValue = 0.5f, state = false, timeName = "Noon", enabled = false },
                new RandomEventTime(){ rank = RandomEventRank.DUSK, enableValue = 0.75f, state = false, timeName = "Dusk", enabled = false }
            };
    /// <summary>
    /// The lowest slot CheckEnergy may still open, and the highest slot CheckEnableEvent polls; it
    /// stays within 0..2.
    /// </summary>
    private int currentTimeIndex = 0;

    private RandomEventRank _todayMax;
    public RandomEventRank TodayMax { get { return _todayMax; } }
    Timer timer = new Timer();

    public float Timer_Elapsed { get { return timer.elapsed; } }

    public bool IsLoadedInfo { get { return _isLoadedInfo; } }

    // Limit : 9,223,372,036,854,775,807
    long currentInst = 1000;

    /// <summary>
    /// RandomEventTime is a struct, so the getter returns a copy; a change only lasts when it is
    /// written back through the setter or into the array.
    /// </summary>
    RandomEventTime CurrentRandomEventTime
    {
        get { return randomEventTime[currentTimeIndex]; }
        set
        {
            randomEventTime[currentTimeIndex] = value;
        }
    }

    /// <summary>
    /// Must run once before UpdateDay or any stage. It fills infoTable and table, and gives each
    /// slot the condition and Timer that CheckEnergy and CheckEnableEvent use without null checks.
    /// A second call throws on table.Add, because the rank keys already exist.
    /// </summary>
    public void InfoInit(Dictionary<long, RandomEventInfo> data)
    {
        this.infoTable = data;
        _isLoadedInfo = true;
        var tempTable = new List<RandomEventInfo>[4]
        {
            new List<RandomEventInfo>(),
            new List<RandomEventInfo>(),
            new List<RandomEventInfo>(),
            new List<RandomEventInfo>()
        };

        // Sorts entries into buckets by rank; the bucket index relies on the ranks casting to 0..3
        // in the order ConvertRankToInt lists. An unknown rank string falls into the dawn bucket.
        foreach (var temp in data.Values)
        {
            var rank = ConvertRank(temp.rank);
            int index = (int)rank;
            tempTable[index].Add(temp);
        }

        for (int i = 0; i < tempTable.Length; i++)
        {
            var rank = RandomEventRank.DAWN;
            switch (i)
            {
                case 0:
                    rank = RandomEventRank.DAWN;
                    break;
                case 1:
                    rank = RandomEventRank.NOON;
                    break;
                case 2:
                    rank = RandomEventRank.DUSK;
                    break;
                case 3:
                    rank = RandomEventRank.MIDNIGHT;
                    break;
            }
            table.Add(rank, tempTable[i]);
        }

        // Each open slot rolls once per 60 seconds of its timer, with a 5% chance at dawn and 4%
        // at noon and dusk.
        randomEventTime[(int)RandomEventRank.DAWN].condition = new RandomEventTime.CommonCondition()
        {
            ProbCheckFreq = 60.0f,
            Prob = 0.05f
        };

        randomEventTime[(int)RandomEventRank.NOON].condition = new RandomEventTime.CommonCondition()
        {
            ProbCheckFreq = 60.0f,
            Prob = 0.04f
        };

        randomEventTime[(int)RandomEventRank.DUSK].condition = new RandomEventTime.CommonCondition()
        {
            ProbCheckFreq = 60.0f,
            Prob = 0.04f
        };

        randomEventTime[(int)RandomEventRank.DAWN].timer = new Timer();
        randomEventTime[(int)RandomEventRank.NOON].timer = new Timer();
        randomEventTime[(int)RandomEventRank.DUSK].timer = new Timer();
    }

    /// <summary>
    /// Returns a new list, so a caller may change it without touching infoTable.
    /// </summary>
    public List<RandomEventInfo> GetAllEventInfo()
    {
        List<RandomEventInfo> list = new List<RandomEventInfo>();

        foreach (var model in infoTable.Values)
            list.Add(model);

        return list;
    }

    
    /// <summary>
    /// The energy target is read before the timers start, because CheckEnergy divides by it. The
    /// OnFailStage subscription lets a failed stage switch off the midnight event. The day's events
    /// are made here, after UpdateDay has opened the slots.
    /// </summary>
    public void OnStageStart()
    {
        SetTodayMaxEnergy();
        GameStarted = true;
        timer.StartTimer();
        Notice.instance.Observe(NoticeName.OnFailStage, this);

        GenerateDayEvents();
        RandomEventLayer.currentLayer.StartMidnightTimer();
    }

    /// <summary>
    /// Enabled events get OnEnd and then OnDestroy. The temp list then keeps the pass over
    /// generated events from destroying any of them a second time, so an event in both lists is
    /// destroyed once.
    /// </summary>
    public void OnStageEnd()
    {
        GameStarted = false;
        timer.StopTimer();

        List<RandomEventBase> temp = new List<RandomEventBase>();

        foreach (var evnt in enabledEvents)
        {
            evnt.OnEnd();
            evnt.OnDestroy();
            temp.Add(evnt);
        }

        foreach (var evnt in generatedEvents)
        {
            if (temp.Contains(evnt))
                continue;
            else
                evnt.OnDestroy();
        }

        temp.Clear();
        enabledEvents.Clear();
        removedFromEnabled.Clear();
        generatedEvents.Clear();
        checkEvents.Clear();
        checkRemove.Clear();

        Notice.instance.Remove(NoticeName.OnFailStage, this);
        RandomEventLayer.currentLayer.midnightEnabled = false;
    }

    /// <summary>
    /// Resets every slot, then opens slots by day number. From day 20 on, day % 5 picks the top
    /// rank: 0 opens dawn only, 1 opens dawn and noon, 2 or 3 opens all three with dusk on top, and
    /// 4 opens all three with midnight on top. For example, day 24 gives 24 % 5 = 4, which means
    /// midnight.
    /// </summary>
    public void UpdateDay()
    {
        var day = PlayerModel.instance.GetDay();

        var remainder = day % 5;
        int quoritent = day / 5;

        currentTimeIndex = 0;

        for (int i = 0; i < randomEventTime.Length; i++)
        {
            randomEventTime[i].enabled = false;
            randomEventTime[i].state = false;
            randomEventTime[i].script = null;
            randomEventTime[i].checkEnable = false;
        }

        if (day < enableDay)
        {
            SetAllocateUIText();
            return;
        }

        randomEventTime[(int)RandomEventRank.DAWN].enabled = true;
        if (remainder < 1)
        {
            SetDayEventRank(RandomEventRank.DAWN);
            return;
        }

        randomEventTime[(int)RandomEventRank.NOON].enabled = true;
        if (remainder < 2)
        {
            SetDayEventRank(RandomEventRank.NOON);
            return;
        }
            
        randomEventTime[(int)RandomEventRank.DUSK].enabled = true;
        if (remainder < 4)
        {
            SetDayEventRank(RandomEventRank.DUSK);
            return;
        }
       
        SetDayEventRank(RandomEventRank.MIDNIGHT);
    }

    /// <summary>
    /// Fails on an unknown id, on a non-duplicatable event that was already generated, or on a
    /// script type name that can't be found or built: Type.GetType returns null and CreateInstance
    /// then throws, which the catch below handles. On success the event is registered in
    /// generatedEvents and checkEvents but is not yet enabled.
    /// </summary>
    public bool GenerateRandomEvent(long eventId, ref RandomEventBase output, ref long instId)
    {
        RandomEventBase randomEvent = null;
        RandomEventInfo metaInfo = null;

        if (!GetRandomEventInfo(eventId, out metaInfo))
        {
            Debug.Log("Error getting info");
            return false;
        }

        if (!CheckDuplicatable(eventId))
        {
            Debug.Log("Error in duple");
            return false;
        }
    
        try
        {
            randomEvent = (RandomEventBase)Activator.CreateInstance(Type.GetType(metaInfo.script));
        }
        catch (Exception ex)
        {
            Debug.LogError("Error in Make RandomEventBase " + ex);
            return false;
        }

        randomEvent.rank = ConvertRank(metaInfo.rank);
        randomEvent.metaInfo = metaInfo;
        // Instance ids count up from 1000; nothing here resets them.
        randomEvent.instanceId = currentInst++;
        Debug.Log("generated id : " + randomEvent.instanceId + " " +randomEvent.rank);
        randomEvent.OnInit();

        generatedEvents.Add(randomEvent);

        checkEvents.Add(randomEvent);

        output = randomEvent;
        instId = randomEvent.instanceId;
        if (randomEvent.rank == RandomEventRank.MIDNIGHT)
            midnight = randomEvent;

        return true;
    }

    public bool EnableRandomEvent(long instId)
    {
        RandomEventBase script = GetScriptInGenerated(instId);
        if (script == null)
            return false;

        return EnableRandomEvent(script);
    }

    /// <summary>
    /// Rejects an event that is already enabled, and a non-duplicatable event whose script matches
    /// one already enabled. OnOrdealActivated is sent right away, but OnEnable runs later, through
    /// checkRemove.
    /// </summary>
    public bool EnableRandomEvent(RandomEventBase script)
    {
        if (enabledEvents.Contains(script))
            return false;

        if (CheckEnabledDuplicate(script))
        {
            Notice.instance.Send(NoticeName.OnOrdealActivated, script);
            enabledEvents.Add(script);
            checkRemove.Add(script);
            return true;
        }

        return false;
    }

    public bool DisableRandomEvent(long instId)
    {
        RandomEventBase script = GetScriptInEnabled(instId);
        if (script == null)
            return false;

        return DisableRandomEvent(script);
    }

    /// <summary>
    /// Only queues the event; it stays in enabledEvents, and keeps receiving OnUpdate, until
    /// DisabledRemoveFromExecute runs.
    /// </summary>
    public bool DisableRandomEvent(RandomEventBase script)
    {
        if (enabledEvents.Contains(script))
        {
            removedFromEnabled.Add(script);
            return true;
        }
        else
            return false;
    }

    public RandomEventBase GetScriptInGenerated(long instId)
    {
        RandomEventBase output = null;
        foreach (var evnt in generatedEvents)
        {
            if (evnt.instanceId == instId)
            {
                output = evnt;
                break;
            }
        }
        return output;
    }

    public RandomEventBase GetScriptInEnabled(long instId)
    {
        RandomEventBase output = null;
        foreach (var evnt in enabledEvents)
        {
            if (evnt.instanceId == instId)
            {
                output = evnt;
                break;
            }
        }
        return output;
    }

    /// <summary>
    /// The first generated event with the same meta id decides the result; when there is no such
    /// event, generation is allowed.
    /// </summary>
    bool CheckDuplicatable(long metaId)
    {
        foreach (var evnt in generatedEvents)
        {
            if (evnt.MetaDataId == metaId)
                return evnt.IsDuplicatable();
        }

        return true;
    }

    public bool GetRandomEventInfo(long eventId, out RandomEventInfo info)
    {
        if (infoTable.TryGetValue(eventId, out info))
            return true;
        else
            return false;
    }

    /// <summary>
    /// A duplicatable event always passes; any other event fails when some enabled event reports
    /// that it is equivalent to this event's script name.
    /// </summary>
    bool CheckEnabledDuplicate(RandomEventBase script)
    {
        if (!script.IsDuplicatable())
        {
            foreach (var evnt in enabledEvents)
            {
                if (evnt.CheckEquivalent(script.metaInfo.script))
                    return false;
            }
        }

        return true;
    }

    /// <summary>
    /// Matching ignores case, and an unknown name maps to DAWN; a null string throws on ToLower.
    /// </summary>
    public static RandomEventRank ConvertRank(string rank)
    {
        switch(rank.ToLower())
        {
            case "dawn":
                return RandomEventRank.DAWN;
            case "noon":
                return RandomEventRank.NOON;
            case "dusk":
                return RandomEventRank.DUSK;
            case "midnight":
                return RandomEventRank.MIDNIGHT;
        }
        return RandomEventRank.DAWN;
    }

    /// <summary>
    /// The inverse of ConvertRankFromInt; returns -1 only for a value outside the four ranks.
    /// </summary>
    public static int ConvertRankToInt(RandomEventRank rank)
    {
        switch(rank)
        {
            case RandomEventRank.DAWN:
                return 0;
            case RandomEventRank.NOON:
                return 1;
            case RandomEventRank.DUSK:
                return 2;
            case RandomEventRank.MIDNIGHT:
                return 3;
        }
        return -1;
    }

    public static RandomEventRank ConvertRankFromInt(int index)
    {
        switch(index)
        {
            case 0:
                return RandomEventRank.DAWN;
            case 1:
                return RandomEventRank.NOON;
            case 2:
                return RandomEventRank.DUSK;
            case 3:
                return RandomEventRank.MIDNIGHT;
        }
        return RandomEventRank.DAWN;
    }

    /// <summary>
    /// Returns the capitalized name that MakeTimeTypo uses as a localization key and as an effect
    /// path suffix; an unknown rank gives an empty string.
    /// </summary>
    public static string ConvertRank(RandomEventRank rank)
    {
        switch(rank)
        {
            case RandomEventRank.DAWN:
                return "Dawn";
            case RandomEventRank.NOON:
                return "Noon";
            case RandomEventRank.DUSK:
                return "Dusk";
            case RandomEventRank.MIDNIGHT:
                return "Midnight";
        }
        return String.Empty;
    }


    #region MakeTimer
    void SetTodayMaxEnergy()
    {
        todayMaxEnergy = StageTypeInfo.instnace.GetEnergyNeed(PlayerModel.instance.GetDay());
    }

    /// <summary>
    /// Maps energy progress to a slot with index = (int)(energy / target / 0.25) - 1, capped at 2.
    /// For example, 60% gives (int)2.4 - 1 = 1, which is noon, and anything below 25% gives -1, so
    /// nothing opens. If the reached slot is enabled and not yet started, it is announced and its
    /// timer starts; enabled slots below it that were skipped are started as well. Returns early
    /// while the current slot has already started or an effect is playing.
    /// </summary>
    void CheckEnergy()
    {
        var currentEnergy = EnergyModel.instance.GetEnergy();
        if (randomEventTime[currentTimeIndex].state || RandomEventLayer.currentLayer.IsPlayingEffect)
            return;

        float gotValue = (currentEnergy / todayMaxEnergy);
        int index = (int)(gotValue / 0.25f) - 1;
       
        if (index >= 3)
            index = 2;

        if (index >= currentTimeIndex && index > -1)
        {
            bool flag = false;
            var temp = randomEventTime[index];

            // 시간 텍스트 출력
            if (!temp.state && temp.enabled)
            {
                temp.state = true;
                flag = true;
                temp.checkEnable = true;
                // Needs the write-back because temp is a struct copy.
                randomEventTime[index] = temp;

                MakeTimeTypo(temp.timeName);

                temp.timer.StartTimer(temp.condition.ProbCheckFreq);
                Debug.Log(temp.rank + " timerStarted");

                // Raises the floor, so a later drop in energy can't reopen an earlier slot.
                if (index < 2)
                    currentTimeIndex = index + 1;
                else
                    currentTimeIndex = 2;
            }

            // 텍스트 들어가기 전에 체크되어있는 시간 체크
            int midStartIndex = 0;
            List<RandomEventTime> midTempList = new List<RandomEventTime>();
            for (int i = 0; i < index; i++)
            {
                var target = randomEventTime[i];
                if (!target.state && target.enabled)
                {
                    target.checkEnable = true;
                    target.state = true;
                    target.timer.StartTimer(target.condition.ProbCheckFreq);
                    Debug.Log(target.rank + " after Timer started");

                    randomEventTime[i] = target;
                    midStartIndex = i;
                    midTempList.Add(target);
                }
            }

            for (int i = 0; midTempList.Count > 0 && i <= midStartIndex; i++)
            {
                var timeInfo = randomEventTime[i];
                if (i == midStartIndex && !flag)
                {
                    MakeTimeTypo(timeInfo.timeName);
                }
            }


        }
    }

    /// <summary>
    /// Each fixed step of the day: the day's clock runs, rising energy opens the slots, open slots
    /// roll their chance, events with conditions of their own check them, newly enabled events start,
    /// the enabled events run, and the ones disabled meanwhile stop.
    /// </summary>
    public void OnFixedUpdate()
    {
        if (!GameStarted)
            return;
        if (timer.started)
            timer.elapsed += Time.deltaTime;

        CheckEnergy();
        CheckEnableEvent();
        foreach (var evnt in new List<RandomEventBase>(checkEvents))
        {
            if (!enabledEvents.Contains(evnt))
                evnt.CheckCondition();
        }
        EnabledRemoveFromCheck();
        foreach (var evnt in new List<RandomEventBase>(enabledEvents))
        {
            evnt.OnFixedUpdate();
        }
        DisabledRemoveFromExecute();
    }

    /// <summary>
    /// One event of its rank waits in each open slot; on a midnight day a midnight event waits for
    /// the midnight time. A slot for which no event can be made stays shut.
    /// </summary>
    void GenerateDayEvents()
    {
        midnight = null;
        for (int i = 0; i < randomEventTime.Length; i++)
        {
            if (!randomEventTime[i].enabled)
                continue;
            randomEventTime[i].script = GenerateRandomEvent(randomEventTime[i].rank);
            if (randomEventTime[i].script == null)
                randomEventTime[i].enabled = false;
        }
        // UpdateDay leaves the last rank in place before the event days, so the day is asked too.
        if (PlayerModel.instance.GetDay() >= enableDay && _todayMax == RandomEventRank.MIDNIGHT)
            GenerateRandomEvent(RandomEventRank.MIDNIGHT);
    }

    /// <summary>
    /// An event of rank drawn from the table, trying the others of the rank when one can't be made;
    /// null when none can.
    /// </summary>
    RandomEventBase GenerateRandomEvent(RandomEventRank rank)
    {
        List<RandomEventInfo> list = new List<RandomEventInfo>(table[rank]);
        while (list.Count > 0)
        {
            RandomEventInfo info = list[UnityEngine.Random.Range(0, list.Count)];
            list.Remove(info);
            RandomEventBase output = null;
            long instId = 0;
            if (GenerateRandomEvent(info.id, ref output, ref instId))
                return output;
        }
        return null;
    }

   

    /// <summary>
    /// Polls slots 0 through currentTimeIndex. When a slot's timer runs out, it rolls Prob: success
    /// enables the slot's script, and failure restarts the wait for that slot's check interval.
    /// </summary>
    public void CheckEnableEvent()
    {
        for (int i = 0; i <= currentTimeIndex; i++)
        {
            var target = randomEventTime[i];
            if (target.checkEnable && target.timer.RunTimer())
            {
                if (Prob(target.condition.Prob))
                {
                    target.checkEnable = false;
                    randomEventTime[i] = target;
                    EnableRandomEvent(target.script);
                }
                else
                    target.timer.StartTimer(target.condition.ProbCheckFreq);

                Debug.Log("Check : " + target.rank + " " + !target.checkEnable);
            }
        }
    }

    /// <summary>
    /// Random.value lies in [0, 1], so Prob(0.05) succeeds about 5% of the time, and Prob(0)
    /// succeeds only on a roll of exactly 0.
    /// </summary>
    public bool Prob(float val)
    {
        if (UnityEngine.Random.value <= val)
            return true;
        return false;
    }

    void Execute()
    {

    }

    /// <summary>
    /// Calls OnUpdate on every enabled event, including events queued for disabling, until
    /// DisabledRemoveFromExecute runs.
    /// </summary>
    public void OnUpdate()
    {
        foreach (var evnt in enabledEvents)
        {
            evnt.OnUpdate();
        }
    }

    void DisabledRemoveFromExecute()
    {
        if (removedFromEnabled.Count > 0)
        {
            foreach (var evnt in removedFromEnabled)
            {
                enabledEvents.Remove(evnt);
                evnt.OnDisable();
            }
            removedFromEnabled.Clear();
        }
    }

    void EnabledRemoveFromCheck()
    {
        if (checkRemove.Count > 0)
        {
            foreach (var evnt in checkRemove)
            {
                checkEvents.Remove(evnt);
                evnt.OnEnable();
            }
            checkRemove.Clear();
        }
    }
    #endregion

    /// <summary>
    /// Returns 60 × (12 + ((day - 24) / 5) × 2) using integer division. Day 24 gives 720 and day 29
    /// gives 840; day 20 gives -4 / 5, which truncates to 0, so 720.
    /// </summary>
    public float GetMidnightTime()
    {
        int day = PlayerModel.instance.GetDay();

        int midTime = 12;

        int plusTime = ((day - 24) / 5) * 2;

        midTime = midTime + plusTime;

        float minute = 60f * midTime;

        return minute;
    }

    public void UpdatedEvents()
    {

    }

    /// <summary>
    /// OnEventTimeReached carries a rank, a time name and a flag, and the announcement is shown
    /// only when the flag is set. On stage failure, an enabled midnight event is switched off
    /// manually.
    /// </summary>
    public void OnNotice(string notice, params object[] param)
    {
        if(notice == NoticeName.OnEventTimeReached)
        {
            var rank = (RandomEventRank)param[0];
            var timeName = (string)param[1];
            var pushedFlag = (bool)param[2];

            if (pushedFlag)
                MakeTimeTypo(timeName);
        }

        if(notice == NoticeName.OnFailStage)
        {
            if (midnight != null && midnight.IsEnabled)
                midnight.ManualDisable();

        }
    }

    /// <summary>
    /// Looks up the "RandomEvent" text for the time and its Desc variant and shows both. A
    /// non-midnight time plays the matching effect; midnight instead enables the stored midnight
    /// event, if there is one.
    /// </summary>
    public void MakeTimeTypo(string time)
    {
        var timeText = LocalizeTextDataModel.instance.GetTextAppend(new string[] { "RandomEvent", time });
        var timeDesc = LocalizeTextDataModel.instance.GetTextAppend(new string[] { "RandomEvent", time + descPatch });

        RandomEventLayer.currentLayer.MakeTime(RandomEventLayer.currentLayer.MakeDefaultTypoSession(timeText, timeDesc));

        if (time != "Midnight")
            RandomEventLayer.currentLayer.PlayeEffect("RandomEvent/" + time);
        else
        {
            if (midnight != null)
                EnableRandomEvent(midnight);
        }
    }

    /// <summary>
    /// Stores the day's top rank, which TodayMax reads back.
    /// </summary>
    public void SetDayEventRank(RandomEventRank maxRank)
    {
        string result = string.Empty;
        result += LocalizeTextDataModel.instance.GetTextAppend(new string[] { "RandomEvent", "UIPre" });
        result += " ";
        result += LocalizeTextDataModel.instance.GetTextAppend(new string[] { "RandomEvent", ConvertRank(maxRank) });
        result += LocalizeTextDataModel.instance.GetTextAppend(new string[] { "RandomEvent", "UIPost" });

        _todayMax = maxRank;
    }

    public void SetAllocateUIText()
    {

    }


    /// <summary>
    /// A value type: a copy taken from randomEventTime has to be assigned back for changes to
    /// state, checkEnable or enabled to last.
    /// </summary>
    public struct RandomEventTime
    {
        public string timeName;

        public RandomEventRank rank;
        public bool state;

        public bool enabled;

        public bool checkEnable;

        public float enableValue;
        public RandomEventBase script;

        public CommonCondition condition;

        public Timer timer;
        
        /// <summary>
        /// Per-slot roll settings: ProbCheckFreq is the seconds between rolls and Prob is the
        /// chance of success.
        /// </summary>
        public struct CommonCondition
        {
            public float ProbCheckFreq;
            public float Prob;
        }
    }
}
