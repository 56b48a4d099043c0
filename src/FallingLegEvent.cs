/*
 * Runs a falling-leg random event across the opened sefiras. OnInit builds one SefiraManagement
 * per opened sefira, and each loads one hidden ChopLeg per usable passage through LoadLeg.
 * OnEnable activates every management, which shows its legs and enables each after a random delay,
 * and starts disableTimer. When the timer fires, OnFixedUpdate calls DelayedDisable, which
 * deactivates every management, and each management then hides its legs as they reach IDLE. Once
 * all report IsReadyForDisable, the event asks RandomEventManager to disable it. OnInit has to run
 * before OnEnable.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Audio;

public class FallingLegEvent : RandomEventBase
{
    private const string animSrc = "StandingItem/ChopLeg";
    private const string animSrcA = "StandingItem/ChopLegA";
    private const string animSrcB = "StandingItem/ChopLegB";
    private const string animSrcC = "StandingItem/ChopLegC";
    private const long legId = 1002;
    public const float AttackFreq = 3f; //초 단위
    /// <summary>
    /// 2 * 60 gives 120, the value OnEnable passes to disableTimer.StartTimer.
    /// </summary>
    private const float disableTime = 2 * 60f;

    //var
    private bool disableCheck = false;
    //var

    //list
    private List<StandingItemModel> legs = new List<StandingItemModel>();

    /// <summary>
    /// Filled once in OnInit. OnFixedUpdate drives each entry's FixedUpdate and waits on all of
    /// them before ending the event.
    /// </summary>
    public List<SefiraManagement> management = new List<SefiraManagement>();

    public Timer disableTimer = new Timer();

    /// <summary>
    /// Per-sefira state. activated means legs may still drop; isEnabled stays true until every leg
    /// is between attacks (IDLE) after deactivation.
    /// </summary>
    public class SefiraManagement
    {
        public string _sefira;
        public MapNode centerNode;

        public bool activated = false;

        public FallingLegEvent script;

        public List<ChopLeg> Legs = new List<ChopLeg>();

        /// <summary>
        /// Resolved on each access from the stored index string, so Init needs _sefira to be set to
        /// a sefira SefiraManager knows.
        /// </summary>
        public Sefira sefira
        {
            get
            {
               return SefiraManager.instance.GetSefira(_sefira);
            }
        }

        public bool isEnabled = true;

        public List<PassageObjectModel> passages = new List<PassageObjectModel>();

        public void Init(FallingLegEvent script)
        {
            this.script = script;

            //갈 수 있는 길 획득
            int num = 0;

            // Starts from the sefira's own passage and adds each active department passage not yet
            // present, so a passage listed twice still gets only one leg.
            List<PassageObjectModel> checker = new List<PassageObjectModel>();
            checker.Add(sefira.sefiraPassage);

            foreach(PassageObjectModel passage in sefira.departPassageList)
            {
                if (checker.Contains(passage))
                    continue;
                if (passage.isActivate)
                    checker.Add(passage);
            }

            num = checker.Count;
            for(int t = 0; t < num; t++)
            {
                PassageObjectModel passage = checker[t];
                PassageType passageType = passage.GetPassageType();
                // Only main and department passages get a leg; other types in the checker list are
                // dropped.
                if (passageType == PassageType.MAIN || passageType == PassageType.DEPARTMENT)
                {
                    passages.Add(passage);
                }
            }

            num = passages.Count;
            for(int i = 0; i < num; i++)
            {
                PassageObjectModel passage = passages[i];
                ChopLeg leg = null;
                // The leg is loaded by the owning event, so script must be set first, as the start
                // of Init does.
                GameObject go = this.script.LoadLeg(out leg);
                //마다리 세팅
                leg.SetPassage(passage);
                go.SetActive(false);
                Legs.Add(leg);
            }
        }

        public void FixedUpdate()
        {
            // Once deactivated, legs that are between attacks (IDLE) are hidden, and the sefira is
            // marked finished only when all of them are.
            if(!activated && isEnabled)
            {
                // A local flag, separate from the event's disableCheck field. It stays true only
                // if every leg is IDLE, so a sefira with no legs finishes on its first check.
                bool disableCheck = true;
                foreach(ChopLeg leg in Legs)
                {
                    if(leg.phase != ChopLeg.LegPhase.IDLE)
                    {
                        disableCheck = false;
                    }
                    else
                    {
                        // IDLE legs are hidden at once while the others finish their attack, so
                        // the legs vanish one by one rather than together.
                        leg.animScript.unit.gameObject.SetActive(false);
                    }
                }

                if(disableCheck)
                {
                    isEnabled = false;
                }
            }
        }

        public void SetActivate(bool state)
        {
            // Turning off only clears activated, and isEnabled stays true until FixedUpdate sees
            // every leg IDLE. Turning on resets isEnabled and shows every leg again.
            activated = state;
            if(state)
            {
                isEnabled = true;
                foreach (ChopLeg leg in Legs)
                {
                    leg.animScript.unit.gameObject.SetActive(true);
                    // Each leg starts after its own random delay between 1 and 3, so the drops are
                    // staggered.
                    leg.DelayedEnable(UnityEngine.Random.Range(1f, 3f));
                }
            }
        }

        public bool IsReadyForDisable()
        {
            return !activated && !isEnabled;
        }
    }

    public override void OnInit()
    {
        base.OnInit();

        Sefira[] sefiras = PlayerModel.instance.GetOpenedAreaList();
        foreach(Sefira sefira in sefiras)
        {
            SefiraManagement sefiraManagement = new SefiraManagement();
            sefiraManagement._sefira = sefira.indexString;

            sefiraManagement.Init(this);
            
            management.Add(sefiraManagement);
        }

        rootStanding.Model.blockPosition = true;
    }

    /// <summary>
    /// Linear search by index string that returns the first match, or null when no sefira matches.
    /// </summary>
    public SefiraManagement GetSefiraManagement(string sefira)
    {
        SefiraManagement script = null;
        foreach(SefiraManagement management in management)
        {
            if(management._sefira == sefira)
            {
                script = management;
                break;
            }
        }
        return script;
    }

    public override void OnEnable()
    {
        base.OnEnable();

        GenerateTypo(TypoType.START, "RandomEvent/Tentacle_Start");
        rootStanding.Movable.SetDirection(UnitDirection.RIGHT);
        rootGameObject.transform.position = Vector3.zero;

        foreach (SefiraManagement manager in this.management)
        {
            manager.SetActivate(true);
        }

        disableTimer.StartTimer(disableTime);
    }

    public override void OnDisable()
    {
        base.OnDisable();
        GenerateTypo(TypoType.CLEAR, "RandomEvent/Tentacle_Start");
    }

    public GameObject LoadLeg(out ChopLeg leg)
    {

        MapNode spawnNode = rootStanding.Movable.GetCurrentNode();
        StandingItemModel baseModel = new StandingItemModel(rootStanding.Model, spawnNode);
        baseModel.GetMovableNode().SetActive(false);
        ChopLeg.LegType type = GetLegType();
        string src = string.Empty;
        switch(type)
        {
            case ChopLeg.LegType.A:
                src = animSrcA;
                break;
            case ChopLeg.LegType.B:
                src = animSrcB;
                break;
        }
        StandingItemUnit spawnedUnit = StandingItemUnit.LoadnInit(src);
        baseModel.LoadData(legId);
        spawnedUnit.Init(baseModel);
        leg = baseModel.script as ChopLeg;
        leg.SetEvent(this);
        leg.SetType(type);

        spawnedUnit.transform.SetParent(RootTransform);

        spawnedUnit.gameObject.SetActive(false);
        Debug.Log("Loaded");

        return spawnedUnit.gameObject;
    }

    public void EnableLeg(string sefira)
    {
        SefiraManagement manager = GetSefiraManagement(sefira);
    }

    public void DisableLeb(string sefira)
    {
        SefiraManagement manager = GetSefiraManagement(sefira);
    }

    public override void OnFixedUpdate()
    {
        base.OnFixedUpdate();
        // The timer is checked before the managements update, so on the tick it fires they are
        // already deactivated and can start hiding legs in that same tick.
        if(disableTimer.started && disableTimer.RunTimer())
        {
            DelayedDisable();
        }

        int num = management.Count;
        for(int i = 0; i < num; i++)
        {
            management[i].FixedUpdate();
        }

        if(disableCheck)
        {
            // With no managements at all, done stays true and the event is disabled on the first
            // checked tick.
            bool done = true;
            for(int i = 0; i < num; i++)
            {
                if(!management[i].IsReadyForDisable())
                {
                    done = false;
                }
            }

            if(done)
            {
                RandomEventManager.instance.DisableRandomEvent(this);
                Debug.Log("Disable");
            }
        }
    }

    private void DelayedDisable()
    {
        disableCheck = true;
        Debug.Log("Ready for disable");
        foreach (SefiraManagement manager in this.management)
        {
            manager.SetActivate(false);
        }
    }

    public ChopLeg.LegType GetLegType()
    {
        // Random.value lies between 0 and 1, so A and B are each chosen about half the time.
        float rand = UnityEngine.Random.value;
        if(rand < 0.5f)
        {
            return ChopLeg.LegType.A;
        }
        return ChopLeg.LegType.B;
    }
}
