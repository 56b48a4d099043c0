/*
 * Rewards good work by restoring mental to agents, and forces every work choice to id 6 while the
 * creature with id 100015 has escaped. Ten or more successes heal every agent in the worker's
 * current Sefira by 4; eight or nine heal only that worker. While that escape holds, the command
 * window relabels all four work buttons with the Work_C sprite and "Cwork" text.
 * HasUniqueWorkSelect also swaps any chosen work for id 6, which ForcelySuccess always treats as
 * succeeded. Completing the work goal then notifies the escaped creature's DeathAngel script.
 */
using Assets.Scripts.UI.Utils;
using CommandWindow;
using UnityEngine;
using UnityEngine.UI;
using WhiteNightSpace;

public class OneBadManyGood : CreatureBase
{
    private const float mentalHeal = 4f;
    private const int skillSuccessCube = 8;
    private const int skillBigSuccessCube = 10;

    public override void OnFinishWork(UseSkill skill)
    {
        // The higher threshold is checked first. A successCount of 12 takes the Sefira branch, 9
        // heals the single agent, and 7 heals nobody.
        if (skill.successCount >= skillBigSuccessCube) ActivateSkill(skill.agent.GetCurrentSefira());
        else if (skill.successCount >= skillSuccessCube) ActivateSkill(skill.agent);
    }

    private void ActivateSkill(Sefira sefira)
    {
        foreach (AgentModel agent in sefira.agentList)
            agent.RecoverMental(mentalHeal);
    }

    private void ActivateSkill(AgentModel agent)
        => agent.RecoverMental(mentalHeal);

    public override void OnOpenCommandWindow(Button[] buttons)
    {
        if (CheckDeathAngel())
        {
            // i runs from 1 to 4 but indexes WorkButton as i - 1, so buttons 0 to 3 are rewritten.
            for (int i = 1; i <= 4; i++)
            {
                Button workButton = CommandWindow.CommandWindow.CurrentWindow.WorkButton[i - 1];
                Image workIcon = workButton.transform.Find("Icon").GetComponent<Image>();
                LocalizeTextLoadScript workName = workButton.transform.Find("WorkName").GetComponent<LocalizeTextLoadScript>();
                
                switch (i)
                {
                    case 1:
                        workIcon.sprite = CommandWindow.CommandWindow.CurrentWindow.Work_C;
                        workName.SetText("Cwork");
                        break;
                    case 2:
                        workIcon.sprite = CommandWindow.CommandWindow.CurrentWindow.Work_C;
                        workName.SetText("Cwork");
                        break;
                    case 3:
                        workIcon.sprite = CommandWindow.CommandWindow.CurrentWindow.Work_C;
                        workName.SetText("Cwork");
                        break;
                    case 4:
                        workIcon.sprite = CommandWindow.CommandWindow.CurrentWindow.Work_C;
                        workName.SetText("Cwork");
                        break;
                }
            }
        }
    }

    private bool CheckDeathAngel()
    {
        CreatureModel deathAngel = CreatureManager.instance.FindCreature(100015);
        // Returns false when the creature is not found, so its absence counts as not escaped.
        return deathAngel != null && deathAngel.IsEscapedOnlyEscape();
    }

    public override int HasUniqueWorkSelect(int workId)
    {
        if (CheckDeathAngel())
            return 6;

        return workId;
    }

    public override bool ForcelySuccess(UseSkill skill)
    {
        if (skill.skillTypeInfo.id == 6) return true;
        return base.ForcelySuccess(skill);
    }

    public override void OnSkillGoalComplete(UseSkill skill)
    {
        if (CheckDeathAngel())
            (CreatureManager.instance.FindCreature(100015).script as DeathAngel).OnSuppressedByConfess(this);
    }
}
