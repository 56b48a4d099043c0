/*
 * Fills one agent slot with that agent's grade, name and portrait, and colors groups of graphics
 * with a normal color and an inverse color. SetUI writes the agent's data, shows the portrait and
 * then applies the normal color, while the inverse color is always read from DeployUI's default
 * black. InitNotice and DestroyNotice add and remove the slot as an InitAgent observer, and
 * OnNotice runs SetUI again when a notice carries the slot's current agent.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;



[System.Serializable]
public class AgentSlotUI : IObserver {
    /// <summary>
    /// Kept out of Unity serialization. SetUI sets it, and OnNotice compares notices against it by
    /// reference.
    /// </summary>
    [System.NonSerialized]
    AgentModel _currentAgent;

    public Image Grade;
    public Text GradeText;
    
    public Text AgentName;

    public WorkerPortraitSetter setter;

    /// <summary>
    /// SetColor and SetNormalColor paint the graphics list, and SetNormalColor gives standalone the
    /// normal color. InverseColor and SetColor() swap the colors of the normal and inverse lists.
    /// </summary>
    public List<MaskableGraphic> graphics;
    public List<MaskableGraphic> standalone;
    public List<MaskableGraphic> normal;
    public List<MaskableGraphic> inverse;

    public Outline outline;

    public MaskableGraphic OutLineImage
    {
        get
        {
            return outline.GetComponent<MaskableGraphic>();
        }
    }

    /// <summary>
    /// White means no color has been chosen yet. SetUI then uses DeployUI's current deploy color in
    /// its place, so a slot that was once set to white gets the deploy color on its next SetUI.
    /// </summary>
    Color _normalColor = Color.white;
    Color _inverseColor
    {
        get
        {
            return DeployUI.instance.UIDefaultBlack;
        }
    }

    public void SetUI(AgentModel agent)
    {
        _currentAgent = agent;
        if (Grade != null)
            Grade.sprite = DeployUI.GetAgentGradeSprite(agent);
        if (GradeText != null)
            GradeText.text = AgentModel.GetLevelGradeText(agent);
        AgentName.text = agent.GetUnitName();
        setter.SetWorker(agent);
        // SetNormalColor below calls SetColor again, so the graphics list ends up with the normal
        // color and not this fill.
        SetColor(DeployUI.instance.UIDefaultFill);
        SetPortrait(true);

        // On the first call the slot takes CurrentDeployColor. Later calls reuse the stored color,
        // so a slot keeps its color when it is refreshed.
        if (_normalColor == Color.white)
        {
            SetNormalColor(DeployUI.instance.CurrentDeployColor);
        }
        else
        {
            SetNormalColor(_normalColor);
        }
        
    }

    public void SetColor(Color c)
    {
        foreach (MaskableGraphic mg in graphics)
        {
            mg.color = c;
        }
    }

    /// <summary>
    /// The graphics list is painted without null checks. Null entries in standalone, normal and
    /// inverse are skipped.
    /// </summary>
    public void SetNormalColor(Color normal)
    {
        SetColor(normal);
        _normalColor = normal;
        SettingColor(normal, _inverseColor);
        foreach(MaskableGraphic g in standalone)
        {
            if(g != null)
            {
                g.color = _normalColor;
            }
        }
    }
    /// <summary>
    /// Each list's count is read once, before its loop runs.
    /// </summary>
    public void SettingColor(Color normal, Color inverse)
    {
        int length = this.normal.Count;
        for (int i =0; i< length;i++)
        {
            if (this.normal[i] != null)
            {
                this.normal[i].color = normal;
            }
        }
        length = this.inverse.Count;

        for (int i = 0; i < length; i++)
        {
            if (this.inverse[i] != null)
            {
                this.inverse[i].color = inverse;
            }
        }
    }

    public void UpdateData(AgentModel agent)
    {
    }

    public void EquipmentData(AgentModel agent)
    {

    }

    public void SetPortrait(bool state)
    {
        if (state)
        {
            setter.CanvasGroup.alpha = 1;
        }
        else
        {
            setter.CanvasGroup.alpha = 0;
        }
    }
    /// <summary>
    /// Swaps the two colors between the normal and inverse lists. The parameterless SetColor sets
    /// them back.
    /// </summary>
    public void InverseColor()
    {
        SettingColor(_inverseColor, _normalColor);
    }

    public void SetColor()
    {
        SettingColor(_normalColor, _inverseColor);
    }

    public void SetOutline(bool state)
    {
    }

    /// <summary>
    /// Makes sure Observe and Remove run only once for each subscribe and unsubscribe pair, even if
    /// InitNotice or DestroyNotice is called twice.
    /// </summary>
    bool observeNotice = false;
    public void OnNotice(string notice, params object[] param)
    {
        // The check with == compares object references. A matching notice must have at least one
        // parameter, or param[0] fails.
        if(_currentAgent!=null && notice == NoticeName.InitAgent && param[0] == _currentAgent)
        {
            SetUI(_currentAgent);
        }
    }

    public void InitNotice()
    {
        if (observeNotice)
            return;

        observeNotice = true;
        Notice.instance.Observe(NoticeName.InitAgent, this);
    }

    public void DestroyNotice()
    {
        if (!observeNotice)
            return;
        observeNotice = false;
        Notice.instance.Remove(NoticeName.InitAgent, this);
    }
}
