/*
 * Drives the end-of-day panel from three flags. Setting IsAgentAlldead, IsGameCleared or
 * IsCreatureEscaped runs CheckState, which refreshes the extra note and then picks one of three
 * outcomes: all agents dead shows the panel with the restart button, a cleared stage shows it with
 * the next-day button, and otherwise the panel is hidden. Panel visibility lives in the Animators'
 * "Appear" bools rather than in fields, so the read-backs always match what was last set.
 * OnStageStart must run at each stage start to clear the flags and load the localized labels used
 * later. The buttons hand off to GameManager to clear or restart.
 */
using UnityEngine.UI;
using UnityEngine;
using UnityEngine.EventSystems;
using GameStatusUI;

public class GameSceneController : MonoBehaviour
{
    public GameObject ActiveControl;

    public Animator animator;
    public Button NextDayButton;
    public Text NextDayText;
    public Button RestartButton;
    public Text RestartText;

    [Header("Emergency")]
    public RectTransform EmergecnyController;

    public Text EmergenyText;

    [Header("Addition")]
    public RectTransform Addional;
    public Text AdditionalText;
    public Animator AddionalAnim;

    bool _isAgentAlldead;
    /// <summary>
    /// Each setter reruns CheckState even when the value is unchanged, so reassigning a flag still
    /// refreshes the panel.
    /// </summary>
    public bool IsAgentAlldead
    {
        get
        {
            return _isAgentAlldead;
        }
        set
        {
            _isAgentAlldead = value;

            CheckState();
        }
    }
    bool _isGameCleared;
    public bool IsGameCleared
    {
        get
        {
            return _isGameCleared;
        }
        set
        {
            _isGameCleared = value;

            CheckState();
        }
    }

    bool _isCreatureEscaped;
    public bool IsCreatureEscaped
    {
        get
        {
            return _isCreatureEscaped;
        }
        set
        {
            _isCreatureEscaped = value;

            CheckState();

        }
    }

    /// <summary>
    /// Filled by OnStageStart; until then these are empty, so any note shown before the first stage
    /// start is blank.
    /// </summary>
    string _agentAlldeadText = string.Empty;

    string _creatureEscapedText = string.Empty;


    bool IsEnabled => animator.GetBool("Appear");

    bool IsAdditionalAppeared => AddionalAnim.GetBool("Appear");

    bool IsEmergency => animator.GetBool("Emergecny");

    void Start()
    {
        Disappear();
    }

    public void OnStageStart()
    {
        // The backing fields are written directly, so the reset does not trigger CheckState midway
        // through setup.
        _isAgentAlldead = false;
        _isGameCleared = false;
        _isCreatureEscaped = false;

        int day = PlayerModel.instance.GetDay();
        // Both labels show GetDay()+1. For example, GetDay() of 4 gives "Day 5 " followed by the
        // localized text.
        NextDayText.text = "Day "+(day+1)+" "+LocalizeTextDataModel.instance.GetText("GameState_Finish");
        int previousDay=day;
        RestartText.text="Day "+(previousDay+1)+" "+LocalizeTextDataModel.instance.GetText("GameState_GoBack");
        _creatureEscapedText=LocalizeTextDataModel.instance.GetText("GameState_Emergency");
        _agentAlldeadText=LocalizeTextDataModel.instance.GetText("GameState_AllDead");

        // The note defaults to the all-dead text until UpdateAdditionalText replaces it.
        AdditionalText.text=_agentAlldeadText;
    }

    public void Appear()
    {
        animator.SetBool("Appear", true);
        animator.SetTrigger("Check");
    }

    public void Disappear()
    {
        animator.SetBool("Appear", false);
        animator.SetTrigger("Check");
    }

    public void AdditionalAppear()
    {
        AddionalAnim.SetBool("Appear", true);
    }

    public void AdditionalDisappear()
    {
        AddionalAnim.SetBool("Appear", false);
    }

    public void OnEmergencyEnter()
    {
        animator.SetBool("Emergecny", true);
    }

    public void OnEmergencyRelease()
    {
        animator.SetBool("Emergecny", false);
    }

    void Update()
    {

    }

    /// <summary>
    /// The all-dead branch takes priority, so it wins even when IsGameCleared is also true.
    /// </summary>
    void CheckState()
    {
        UpdateAdditionalText();
        if (IsAgentAlldead)
        {

            // The day used here is GetDay()+1. On 47, 48 or 49, if that day's ending flag is still
            // false, the flag is set and GameOverEnding runs in place of the panel, so each of
            // those endings plays only once. Later all-dead checks on that day fall through to the
            // restart panel.
            int day = PlayerModel.instance.GetDay() + 1;
            if (day == 47 && !(GlobalEtcDataModel.instance.ending1Done))
            {
                GlobalEtcDataModel.instance.ending1Done = true;
                GameManager.currentGameManager.GameOverEnding();
                return;
            }
            if (day == 48 && !(GlobalEtcDataModel.instance.ending2Done))
            {
                GlobalEtcDataModel.instance.ending2Done = true;
                GameManager.currentGameManager.GameOverEnding();
                return;
            }
            if (day == 49 && !(GlobalEtcDataModel.instance.ending3Done))
            {
                GlobalEtcDataModel.instance.ending3Done = true;
                GameManager.currentGameManager.GameOverEnding();
                return;
            }


            if (!IsEnabled)
            {
                Appear();
            }

            if (!IsAdditionalAppeared)
            {
                AdditionalAppear();
            }

            ButtonSelect(false);
        }
        else if (IsGameCleared)
        {
            if (!IsEnabled)
            {
                Appear();
            }

            // After a clear, the note panel should be visible only when a creature escaped. It is
            // hidden if showing without an escape, or shown if hidden with one; the matching cases
            // are left alone.
            if (IsAdditionalAppeared && !IsCreatureEscaped)
            {
                AdditionalDisappear();
            }
            else if (!IsAdditionalAppeared && IsCreatureEscaped)
            {
                AdditionalAppear();
            }

            ButtonSelect(true);

        }
        else
        {
            // With neither flag set, only the main panel is hidden; the note panel's state is not
            // touched here.
            if (IsEnabled)
            {
                Disappear();
            }
        }
    }

    /// <summary>
    /// Exactly one of the two buttons is left active.
    /// </summary>
    public void ButtonSelect(bool isNext)
    {
        if (isNext)
        {
            NextDayButton.gameObject.SetActive(true);
            RestartButton.gameObject.SetActive(false);
        }
        else
        {
            NextDayButton.gameObject.SetActive(false);
            RestartButton.gameObject.SetActive(true);
        }
    }

    public void OnClickNextDay()
    {
        GameManager.currentGameManager.ClearStage();
    }

    public void OnClickRestart()
    {
        GameManager.currentGameManager.RestartGame();
    }


    /// <summary>
    /// The all-dead text takes priority over the escape text. When neither flag is set, the text is
    /// left as it was.
    /// </summary>
    public void UpdateAdditionalText()
    {
        if (IsAgentAlldead)
        {
            AdditionalText.text = _agentAlldeadText;
        }
        else if (IsCreatureEscaped)
        {
            int emergencyLevel = GameManager.currentGameManager.GetPenaltyValueByCreature();
            string emergencyLevelText = string.Empty;
            // Example: a penalty of 30 gives "<escape text> -30LOB". Any penalty of 1000 or more
            // gives "<escape text> All LOB".
            if (emergencyLevel >= 1000)
            {
                emergencyLevelText = "All ";
            }
            else
            {
                emergencyLevelText = "-" + emergencyLevel;
            }
            AdditionalText.text = string.Format("{0} {1}LOB", _creatureEscapedText, emergencyLevelText);
        }
    }
}
