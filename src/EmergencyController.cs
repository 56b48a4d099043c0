/*
 * The facility's emergency score (PlayerModel.emergencyController). An escape adds the score of
 * the creature's risk level, and so do events through AddScore; the level rises as the score
 * passes each threshold and falls again as the score drains away while nothing is escaped. Each
 * change of level is sent as OnEmergencyLevelChanged with the new level, and shown by the HUD
 * (GameStatusUI.EmergencyActivate).
 */
using UnityEngine;

public class EmergencyController : IObserver
{
    /// <summary>
    /// Scores at which LEVEL1, LEVEL2 and LEVEL3 begin.
    /// </summary>
    private static readonly float[] levelThresholds = { 20f, 50f, 90f };

    /// <summary>
    /// Score lost per second while no creature is escaped.
    /// </summary>
    private const float decayPerSecond = 1f;

    private float _score = 0f;

    public EmergencyLevel currentLevel = EmergencyLevel.NORMAL;

    public EmergencyController()
    {
        Notice.instance.Observe(NoticeName.OnEscape, this);
    }

    /// <summary>
    /// The score an escape (or event) of the given risk level adds.
    /// </summary>
    public float GetLevelScore(RiskLevel risk)
    {
        switch (risk)
        {
            case RiskLevel.ZAYIN: return 2f;
            case RiskLevel.TETH: return 5f;
            case RiskLevel.HE: return 10f;
            case RiskLevel.WAW: return 20f;
            case RiskLevel.ALEPH: return 40f;
        }
        return 0f;
    }

    public void AddScore(float value)
    {
        _score = Mathf.Max(0f, _score + value);
        UpdateLevel();
    }

    /// <summary>
    /// A new day starts calm.
    /// </summary>
    public void OnStageStart()
    {
        _score = 0f;
        SetLevel(EmergencyLevel.NORMAL);
    }

    /// <summary>
    /// Drains the score while no creature is escaped.
    /// </summary>
    public void OnFixedUpdate(bool anyEscaped)
    {
        if (!anyEscaped && _score > 0f)
        {
            AddScore(-decayPerSecond * Time.deltaTime);
        }
    }

    private void UpdateLevel()
    {
        // CHAOS comes from events only: the score never lowers it.
        if (currentLevel == EmergencyLevel.CHAOS)
        {
            return;
        }
        EmergencyLevel level = EmergencyLevel.NORMAL;
        for (int i = 0; i < levelThresholds.Length; i++)
        {
            if (_score >= levelThresholds[i])
            {
                level = (EmergencyLevel)(i + 1);
            }
        }
        SetLevel(level);
    }

    public void SetLevel(EmergencyLevel level)
    {
        if (level == currentLevel)
        {
            return;
        }
        currentLevel = level;
        Notice.instance.Send(NoticeName.OnEmergencyLevelChanged, level);
        if (GameStatusUI.GameStatusUI.Window != null)
        {
            GameStatusUI.GameStatusUI.Window.EmergencyActivate((int)level);
        }
    }

    public void OnNotice(string notice, params object[] param)
    {
        if (notice == NoticeName.OnEscape && param.Length > 0)
        {
            CreatureModel creature = param[0] as CreatureModel;
            if (creature != null)
            {
                AddScore(GetLevelScore(creature.metaInfo.GetRiskLevel()));
            }
        }
    }
}
