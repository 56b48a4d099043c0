/*
 * The management day of the Main scene. Start prepares the stage: the day's creatures in their
 * rooms, the agents in their departments (a new game hires its first agents). Once the map layer
 * has loaded, the loading ends and the day begins: at once when no deployment window is open,
 * else when the deployment window starts it. While the day runs, each fixed update moves the
 * units and sends the FixedUpdate notice that the timers listen to, and watches the day's end:
 * the energy quota filled, every agent dead, creatures escaped. Each frame sends the Update
 * notice. The day ends by ClearStage (the next day is saved and loaded), RestartGame (the day's
 * saved start is loaded again), ReturnToTitle, MoveToCredit or GameOverEnding.
 */
using System.Collections.Generic;
using UnityEngine;

public class GameManager : MonoBehaviour
{
    public static GameManager currentGameManager;

    public GameState state = GameState.STOP;

    private bool _stageInited = false;
    private bool _manageStarted = false;
    private bool _energyFilled = false;
    private bool _loadingEnded = false;

    /// <summary>
    /// The agents a new game starts with.
    /// </summary>
    private const int startingAgentCount = 5;

    /// <summary>
    /// Set while a deployment window is in the scene: the player deploys the agents there and the
    /// window starts the day; else both happen on their own.
    /// </summary>
    public static bool deployByWindow = false;

    private GameSceneController _sceneController;
    private PAUSECALL _pauseCaller = PAUSECALL.NONE;
    private float _timeScaleBeforePause = 1f;

    /// <summary>
    /// True from the start of the day's management until the stage is released.
    /// </summary>
    public bool ManageStarted
    {
        get { return _manageStarted; }
    }

    void Awake()
    {
        currentGameManager = this;
    }

    void Start()
    {
        InitStage();
    }

    void OnDestroy()
    {
        if (currentGameManager == this)
        {
            ReleaseStage();
            currentGameManager = null;
        }
    }

    void Update()
    {
        if (_stageInited && !_loadingEnded && !IsMapLoading())
        {
            _loadingEnded = true;
            Notice.instance.Send(NoticeName.OnLoadingEnd);
            if (!deployByWindow)
            {
                StartGame();
            }
        }
        Notice.instance.Send(NoticeName.Update);
    }

    void FixedUpdate()
    {
        if (state != GameState.PLAYING)
        {
            return;
        }
        foreach (AgentModel agent in new List<AgentModel>(AgentManager.instance.GetAgentList()))
        {
            if (agent.activated)
            {
                agent.OnFixedUpdate();
            }
        }
        foreach (OfficerModel officer in new List<OfficerModel>(OfficerManager.instance.GetOfficerList()))
        {
            officer.OnFixedUpdate();
        }
        foreach (CreatureModel creature in new List<CreatureModel>(CreatureManager.instance.GetCreatureList()))
        {
            creature.OnFixedUpdate();
        }
        OrdealManager.instance.OnFixedUpdate();
        SpecialEventManager.instance.OnFixedUpdate();
        RandomEventManager.instance.OnFixedUpdate();
        RabbitManager.instance.OnFixedUpdate();
        PlayerModel.emergencyController.OnFixedUpdate(IsAnyCreatureEscaped());
        Notice.instance.Send(NoticeName.FixedUpdate);
        CheckStageState();
    }

    private bool IsMapLoading()
    {
        return SefiraMapLayer.instance != null && SefiraMapLayer.instance.nowLoading;
    }

    /// <summary>
    /// Sets up the day before management: the departments PlayerModel opened, the day's creatures
    /// in their rooms and the agents in their departments.
    /// </summary>
    public void InitStage()
    {
        state = GameState.STOP;
        _manageStarted = false;
        _energyFilled = false;
        _loadingEnded = false;
        Time.timeScale = 1f;

        EnergyModel.instance.Init();
        // A department's passages are in use once PlayerModel has opened it; the map layer shows
        // only those.
        List<Sefira> opened = new List<Sefira>(PlayerModel.instance.GetOpenedAreaList());
        foreach (Sefira sefira in SefiraManager.instance.sefiraList)
        {
            foreach (PassageObjectModel passage in sefira.passageList)
            {
                passage.isActivate = opened.Contains(sefira);
            }
        }
        CreatureManager.instance.OnStageInit();
        if (AgentManager.instance.GetAgentList().Count == 0 && GlobalGameManager.instance.gameMode != GameMode.TUTORIAL)
        {
            HireAgents(startingAgentCount);
        }
        AgentManager.instance.OnStageInit();
        SefiraBossManager.Instance.OnStageInit();
        DeployAgents();
        GlobalGameManager.instance.SaveData();

        _stageInited = true;
        Notice.instance.Send(NoticeName.OnInitGameManager);
        ShowCheckPoint();
        Debug.Log("[GameManager] day " + (PlayerModel.instance.GetDay() + 1) + " ready");
    }

    private void HireAgents(int count)
    {
        for (int i = 0; i < count; i++)
        {
            AgentManager.instance.AddSpareAgentModel();
        }
    }

    /// <summary>
    /// A story day that starts at a checkpoint shows the checkpoint banner.
    /// </summary>
    private void ShowCheckPoint()
    {
        int day = PlayerModel.instance.GetDay();
        if (day == 0 || GlobalGameManager.instance.gameMode != GameMode.STORY_MODE || !GlobalGameManager.IsCheckPointDay(day))
        {
            return;
        }
        CheckPointUI checkPoint = FindObjectOfType<CheckPointUI>();
        if (checkPoint != null)
        {
            checkPoint.OnCheckpointUpdate(day + 1);
        }
    }

    /// <summary>
    /// With no deployment window, the agents without a department are deployed to the opened
    /// departments in turn.
    /// </summary>
    private void DeployAgents()
    {
        if (deployByWindow)
        {
            return;
        }
        Sefira[] opened = PlayerModel.instance.GetOpenedAreaList();
        if (opened.Length == 0)
        {
            return;
        }
        int next = 0;
        foreach (AgentModel agent in new List<AgentModel>(AgentManager.instance.GetAgentList()))
        {
            if (agent.GetCurrentSefira() != null)
            {
                continue;
            }
            Sefira sefira = opened[next++ % opened.Length];
            DeployAgent(agent, sefira);
        }
    }

    /// <summary>
    /// Puts an agent in a department: it joins the department's agents and stands at one of its
    /// nodes.
    /// </summary>
    public static void DeployAgent(AgentModel agent, Sefira sefira)
    {
        sefira.AddAgent(agent);
        agent.SetCurrentSefira(sefira.indexString);
        agent.GetMovableNode().SetCurrentNode(MapGraph.instance.GetSepiraNodeByRandom(sefira.indexString));
    }

    /// <summary>
    /// Starts the day's management: the clock runs from here.
    /// </summary>
    public void StartGame()
    {
        if (_manageStarted)
        {
            return;
        }
        _manageStarted = true;
        state = GameState.PLAYING;
        _sceneController = FindObjectOfType<GameSceneController>();

        GlobalHistory.instance.OnStageStart();
        PlayerModel.emergencyController.OnStageStart();
        CreatureManager.instance.OnStageStart();
        AgentManager.instance.OnStageStart();
        OrdealManager.instance.OnStageStart();
        SpecialEventManager.instance.OnStageStart();
        RabbitManager.instance.OnStageStart();
        RandomEventDataLoader.Load();
        RandomEventManager.instance.UpdateDay();
        if (RandomEventLayer.currentLayer != null)
        {
            RandomEventManager.instance.OnStageStart();
        }
        Notice.instance.Send(NoticeName.OnStageStart);
        Debug.Log("[GameManager] day " + (PlayerModel.instance.GetDay() + 1) + " started");
    }

    /// <summary>
    /// Watches for the day's end conditions: the energy quota filled, every agent dead, creatures
    /// escaped; the end-of-day panel shows them.
    /// </summary>
    private void CheckStageState()
    {
        GameSceneController scene = _sceneController;
        if (!_energyFilled && EnergyModel.instance.GetEnergy() >= StageTypeInfo.instnace.GetEnergyNeed(PlayerModel.instance.GetDay()))
        {
            _energyFilled = true;
            Debug.Log("[GameManager] energy quota filled");
            if (scene != null)
            {
                scene.IsGameCleared = true;
            }
        }
        if (scene != null)
        {
            bool escaped = IsAnyCreatureEscaped();
            if (escaped != scene.IsCreatureEscaped)
            {
                scene.IsCreatureEscaped = escaped;
            }
            bool allDead = IsAllAgentDead();
            if (allDead != scene.IsAgentAlldead)
            {
                scene.IsAgentAlldead = allDead;
            }
        }
    }

    public bool IsAnyCreatureEscaped()
    {
        foreach (CreatureModel creature in CreatureManager.instance.GetCreatureList())
        {
            if (creature.IsEscaped())
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Every agent deployed for the day is dead (false when none was deployed).
    /// </summary>
    public bool IsAllAgentDead()
    {
        bool any = false;
        foreach (AgentModel agent in AgentManager.instance.GetAgentList())
        {
            if (agent.GetCurrentSefira() == null)
            {
                continue;
            }
            any = true;
            if (!agent.IsDead())
            {
                return false;
            }
        }
        return any;
    }

    /// <summary>
    /// The LOB taken from the day's reward for the creatures still escaped: by risk level, 1000
    /// (everything) for an ALEPH.
    /// </summary>
    public int GetPenaltyValueByCreature()
    {
        int penalty = 0;
        foreach (CreatureModel creature in CreatureManager.instance.GetCreatureList())
        {
            if (!creature.IsEscaped())
            {
                continue;
            }
            switch (creature.metaInfo.GetRiskLevel())
            {
                case RiskLevel.ZAYIN: penalty += 1; break;
                case RiskLevel.TETH: penalty += 2; break;
                case RiskLevel.HE: penalty += 3; break;
                case RiskLevel.WAW: penalty += 5; break;
                case RiskLevel.ALEPH: penalty += 1000; break;
            }
        }
        return penalty;
    }

    public void Pause(PAUSECALL caller)
    {
        if (state != GameState.PLAYING)
        {
            return;
        }
        state = GameState.PAUSE;
        _pauseCaller = caller;
        _timeScaleBeforePause = Time.timeScale;
        Time.timeScale = 0f;
    }

    /// <summary>
    /// Only the caller that paused the game resumes it.
    /// </summary>
    public void Resume(PAUSECALL caller)
    {
        if (state != GameState.PAUSE || caller != _pauseCaller)
        {
            return;
        }
        state = GameState.PLAYING;
        _pauseCaller = PAUSECALL.NONE;
        // The day goes on at the speed the control shows, which may have changed during the pause.
        Time.timeScale = PlaySpeedSettingUI.instance != null ? PlaySpeedSettingUI.instance.CurrentSpeed : _timeScaleBeforePause;
    }

    public PAUSECALL GetCurrentPauseCaller()
    {
        return state == GameState.PAUSE ? _pauseCaller : PAUSECALL.NONE;
    }

    /// <summary>
    /// Stops the day: the clock stops and the units and events of the stage are let go.
    /// </summary>
    private void ReleaseStage()
    {
        if (!_stageInited)
        {
            return;
        }
        _stageInited = false;
        _manageStarted = false;
        state = GameState.STOP;
        _pauseCaller = PAUSECALL.NONE;
        Time.timeScale = 1f;
        OrdealManager.instance.OnStageEnd();
        SpecialEventManager.instance.OnStageEnd();
        RabbitManager.instance.OnStageRelease();
        if (RandomEventLayer.currentLayer != null)
        {
            RandomEventManager.instance.OnStageEnd();
        }
        CreatureManager.instance.OnStageRelease();
        AgentManager.instance.OnStageRelease();
        Notice.instance.Send(NoticeName.OnReleaseGameManager);
    }

    /// <summary>
    /// The day is done: its reward (LOB less the escape penalty, and new agents; the reward table
    /// counts days from 1) is given, the next
    /// day is saved and the story scene (in story mode) or the Main scene loads it.
    /// </summary>
    public void ClearStage()
    {
        int day = PlayerModel.instance.GetDay();
        StageRewardTypeInfo reward = StageRewardTypeList.instance.GetData(day + 1);
        int money = reward.money - GetPenaltyValueByCreature();
        if (money > 0)
        {
            MoneyModel.instance.Add(money);
        }
        MissionManager.instance.OnClearStage();
        ReleaseStage();
        HireAgents(reward.agentList.Count);

        if (day == 0)
        {
            GlobalEtcDataModel.instance.day1clearCount++;
        }
        PlayerModel.instance.SetDay(day + 1);
        GlobalEtcDataModel.instance.UpdateUnlockedMaxDay(day + 1);
        GlobalGameManager.instance.SaveData();
        GlobalGameManager.instance.SaveGlobalData();
        Debug.Log("[GameManager] day " + (day + 1) + " cleared");

        // The next day opens with its story and the expansion, which then load Main.
        LoadScene("DayEndScene", GlobalGameManager.instance.gameMode == GameMode.STORY_MODE ? "StoryV2" : "Main");
    }

    /// <summary>
    /// The day starts over from its saved start.
    /// </summary>
    public void RestartGame()
    {
        ReleaseStage();
        GlobalGameManager.instance.LoadData();
        LoadScene("DayEndScene", "Main");
    }

    public void ReturnToTitle()
    {
        ReleaseStage();
        GlobalGameManager.instance.ReleaseGame();
        GlobalGameManager.instance.loadingScene = "TitleEndScene";
        GlobalGameManager.instance.loadingScreen.LoadTitleScene();
    }

    public void MoveToCredit()
    {
        ReleaseStage();
        GlobalGameManager.instance.SaveGlobalData();
        LoadScene("CreditLoadingScene", "Credit");
    }

    /// <summary>
    /// Every agent died on one of the last days: the ending plays instead of a retry.
    /// </summary>
    public void GameOverEnding()
    {
        ReleaseStage();
        GlobalGameManager.instance.SaveGlobalData();
        LoadScene("EndingLoadingScene", "Credit");
    }

    private void LoadScene(string loadingScene, string scene)
    {
        GlobalGameManager.instance.loadingScene = loadingScene;
        GlobalGameManager.instance.loadingScreen.LoadScene(scene);
    }
}
