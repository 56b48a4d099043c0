/*
 * Fills an end-of-shift card comparing an agent's stats before and after. The grade area shows old
 * and new grade with an arrow when the level changed, and a single grade otherwise. Slots 0 to 9
 * of oldStatTxt get the four old stat levels, then six old bonus values. Each current value is
 * compared as text against the old one, and only differing slots show their arrow and new value.
 * All three arrays need at least 10 entries, and oldStatLevels needs at least 4.
 */
using UnityEngine;
using UnityEngine.UI;

public class ResultScreenAgentSlot : MonoBehaviour
{
    public WorkerPortraitSetter setter;
    public Image oldGrade;
    public Image newGrade;
    public Image onlyGrade;
    public Text AgentName;
    public Text[] oldStatTxt;
    public Text[] newStatTxt;
    public GameObject levelUpedArrow;
    public GameObject[] statChangedArrows;

    public RectTransform rect => gameObject.GetComponent<RectTransform>();

    public void Init(AgentModel agent, WorkerPrimaryStatBonus oldStat, int[] oldStatLevels, int oldLevel)
    {
        // The else branch only sets onlyGrade's sprite. The old, new and arrow objects keep
        // whatever active state they already had.
        if(oldLevel != agent.level)
        {
            oldGrade.gameObject.SetActive(true);
            newGrade.gameObject.SetActive(true);
            onlyGrade.gameObject.SetActive(false);
            levelUpedArrow.SetActive(true);
            oldGrade.sprite = DeployUI.GetGradeSprite(oldLevel);
            newGrade.sprite = DeployUI.GetAgentGradeSprite(agent);
        }
        else
        {
            onlyGrade.sprite = DeployUI.GetAgentGradeSprite(agent);
        }
        AgentName.text = agent.name;
        setter.SetWorker(agent);

        // Index order is fortitude, prudence, temperance, justice, then maxHP, maxMental,
        // workProb, cubeSpeed, attackSpeed and movementSpeed. The comparisons below use the same
        // order.
        for(int i =0; i < 4; ++i)
        {
            oldStatTxt[i].text = oldStatLevels[i].ToString();
        }
        oldStatTxt[4].text = oldStat.maxHP.ToString();
        oldStatTxt[5].text = oldStat.maxMental.ToString();
        oldStatTxt[6].text = oldStat.workProb.ToString();
        oldStatTxt[7].text = oldStat.cubeSpeed.ToString();
        oldStatTxt[8].text = oldStat.attackSpeed.ToString();
        oldStatTxt[9].text = oldStat.movementSpeed.ToString();

        // Both sides go through ToString, so equal values give equal text. For example, an old
        // level 3 and a current originFortitudeLevel of 4 give "3" != "4": StatChanged(0) shows
        // arrow 0, and newStatTxt[0] becomes "4". Unchanged slots keep their new text hidden and
        // untouched.
        if (oldStatTxt[0].text != agent.originFortitudeLevel.ToString())
        {
            StatChanged(0);
            newStatTxt[0].text = agent.originFortitudeLevel.ToString();
        }
        if (oldStatTxt[1].text != agent.originPrudenceLevel.ToString())
        {
            StatChanged(1);
            newStatTxt[1].text = agent.originPrudenceLevel.ToString();
        }
        if (oldStatTxt[2].text != agent.originTemperanceLevel.ToString())
        {
            StatChanged(2);
            newStatTxt[2].text = agent.originTemperanceLevel.ToString();
        }
        if (oldStatTxt[3].text != agent.originJusticeLevel.ToString())
        {
            StatChanged(3);
            newStatTxt[3].text = agent.originJusticeLevel.ToString();
        }
        if (oldStatTxt[4].text != agent.primaryStat.maxHP.ToString())
        {
            StatChanged(4);
            newStatTxt[4].text = agent.primaryStat.maxHP.ToString();
        }
        if (oldStatTxt[5].text != agent.primaryStat.maxMental.ToString())
        {
            StatChanged(5);
            newStatTxt[5].text = agent.primaryStat.maxMental.ToString();
        }
        if (oldStatTxt[6].text != agent.primaryStat.workProb.ToString())
        {
            StatChanged(6);
            newStatTxt[6].text = agent.primaryStat.workProb.ToString();
        }
        if (oldStatTxt[7].text != agent.primaryStat.cubeSpeed.ToString())
        {
            StatChanged(7);
            newStatTxt[7].text = agent.primaryStat.cubeSpeed.ToString();
        }
        if (oldStatTxt[8].text != agent.primaryStat.attackSpeed.ToString())
        {
            StatChanged(8);
            newStatTxt[8].text = agent.primaryStat.attackSpeed.ToString();
        }
        if (oldStatTxt[9].text != agent.primaryStat.movementSpeed.ToString())
        {
            StatChanged(9);
            newStatTxt[9].text = agent.primaryStat.movementSpeed.ToString();
        }
    }

    /// <summary>
    /// Only ever activates objects. Nothing in Init deactivates them.
    /// </summary>
    public void StatChanged(int i)
    {
        statChangedArrows[i].SetActive(true);
        newStatTxt[i].gameObject.SetActive(true);
    }
}
