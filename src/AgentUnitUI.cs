/*
 * The name panel over an agent: its name and title, and, once activated, its HP and mental
 * gauges. initUI shows the name panel alone; activateUI shows everything; DeactivateAllUI hides
 * it all.
 */
using UnityEngine;
using UnityEngine.UI;

public class AgentUnitUI : MonoBehaviour
{
    public bool Activated;
    public Text Name;
    public Text title;
    public Image hpGauge;
    public Image mentalGauge;

    public void initUI()
    {
        Activated = false;
        Name.gameObject.SetActive(true);
        title.gameObject.SetActive(true);
        hpGauge.gameObject.SetActive(false);
        mentalGauge.gameObject.SetActive(false);
    }

    public void activateUI(AgentModel agent)
    {
        Activated = true;
        Name.gameObject.SetActive(true);
        title.gameObject.SetActive(true);
        hpGauge.gameObject.SetActive(true);
        mentalGauge.gameObject.SetActive(true);
        Name.text = agent.name;
        title.text = agent.GetTitle();
        setUIValue(agent);
    }

    public void DeactivateAllUI()
    {
        Activated = false;
        Name.gameObject.SetActive(false);
        title.gameObject.SetActive(false);
        hpGauge.gameObject.SetActive(false);
        mentalGauge.gameObject.SetActive(false);
    }

    /// <summary>
    /// Fills the gauges with the agent's HP and mental, each against its maximum.
    /// </summary>
    public void setUIValue(AgentModel agent)
    {
        if (!Activated)
        {
            return;
        }
        hpGauge.fillAmount = agent.maxHp > 0 ? agent.hp / agent.maxHp : 0f;
        mentalGauge.fillAmount = agent.maxMental > 0 ? agent.mental / agent.maxMental : 0f;
    }
}
