/*
 * The deployment window shown before the day's management: the spare agents on one side
 * (agentList), the department panels on the other (sefiraList). Agents are dragged into a
 * department panel to deploy them; the start button begins the day. The window fills itself when
 * the GameManager has set up the day (OnInitGameManager). The window also holds the
 * shared colours of the deployment screens, the grade sprites of agents and the colours of the
 * creature risk levels.
 */
using System.Collections.Generic;
using UnityEngine;

public class DeployUI : MonoBehaviour, IObserver
{
    private static DeployUI _instance;

    public static DeployUI instance
    {
        get { return _instance; }
    }

    public Canvas canvas;
    public DeployAgentList agentList;
    public DeploySefiraList sefiraList;
    public ResearchWindow researchWindow;

    public Color UIDefaultBlack = Color.black;
    public Color UIDefaultFill = Color.white;
    public Color UIOverlayColor = Color.gray;

    /// <summary>
    /// The deployment colour of each floor, in SefiraLevel order.
    /// </summary>
    public Color[] DeployColorSet = { Color.white, Color.white, Color.white };

    /// <summary>
    /// Grade sprites by agent level, level 1 first.
    /// </summary>
    public Sprite[] gradeSprites;

    /// <summary>
    /// Colours of the risk levels, ZAYIN first.
    /// </summary>
    public Color[] riskLevelColors;

    private SefiraLevel _currentLevel = SefiraLevel.UP;
    private bool _isGameStarted = false;
    private List<IDeployResetCalled> _resetTargets = new List<IDeployResetCalled>();

    public SefiraLevel CurrentLevel
    {
        get { return _currentLevel; }
    }

    public Color CurrentDeployColor
    {
        get
        {
            int index = (int)_currentLevel;
            return index < DeployColorSet.Length ? DeployColorSet[index] : Color.white;
        }
    }

    public bool IsGameStarted
    {
        get { return _isGameStarted; }
        set { _isGameStarted = value; }
    }

    void Awake()
    {
        _instance = this;
        GameManager.deployByWindow = true;
        Notice.instance.Observe(NoticeName.OnInitGameManager, this);
    }

    void OnDestroy()
    {
        Notice.instance.Remove(NoticeName.OnInitGameManager, this);
        if (_instance == this)
        {
            _instance = null;
            GameManager.deployByWindow = false;
        }
    }

    public void OnNotice(string notice, params object[] param)
    {
        if (notice == NoticeName.OnInitGameManager)
        {
            Init();
        }
    }

    /// <summary>
    /// Fills the window for the day: the agents without a department and every department panel.
    /// </summary>
    public void Init()
    {
        _isGameStarted = false;
        canvas.gameObject.SetActive(true);
        List<AgentModel> spare = new List<AgentModel>();
        foreach (AgentModel agent in AgentManager.instance.GetAgentList())
        {
            if (agent.GetCurrentSefira() == null)
            {
                spare.Add(agent);
            }
        }
        agentList.Init(spare);
        sefiraList.Init();
    }

    public void RegistDeployReset(IDeployResetCalled target)
    {
        if (!_resetTargets.Contains(target))
        {
            _resetTargets.Add(target);
        }
    }

    /// <summary>
    /// The hire button's label, black while the pointer is on it, else in the floor's colour.
    /// </summary>
    public string GetHireText(bool highlighted)
    {
        Color color = highlighted ? UIDefaultBlack : CurrentDeployColor;
        return "<color=#" + ColorUtility.ToHtmlStringRGB(color) + ">" + LocalizeTextDataModel.instance.GetText("DeployUI_Hire") + "</color>";
    }

    /// <summary>
    /// The start button: the deployment is done and the day begins.
    /// </summary>
    public void OnClickStartGame()
    {
        if (_isGameStarted)
        {
            return;
        }
        Notice.instance.Send(NoticeName.OnClickStartGame);
        canvas.gameObject.SetActive(false);
        OnManagementStart();
        _isGameStarted = true;
    }

    /// <summary>
    /// The day's management begins with the agents as deployed (the tutorial starts it itself).
    /// </summary>
    public void OnManagementStart()
    {
        sefiraList.OnManageStart();
        GameManager.currentGameManager.StartGame();
    }

    public static Sprite GetGradeSprite(int level)
    {
        if (_instance == null || _instance.gradeSprites == null || _instance.gradeSprites.Length == 0)
        {
            return null;
        }
        return _instance.gradeSprites[Mathf.Clamp(level - 1, 0, _instance.gradeSprites.Length - 1)];
    }

    public static Sprite GetAgentGradeSprite(AgentModel agent)
    {
        return GetGradeSprite(agent.level);
    }

    public static Color GetCreatureRiskLevelColor(RiskLevel risk)
    {
        int index = (int)risk;
        if (_instance == null || _instance.riskLevelColors == null || index >= _instance.riskLevelColors.Length)
        {
            return Color.white;
        }
        return _instance.riskLevelColors[index];
    }
}
