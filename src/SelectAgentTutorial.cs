/*
 * Points the first arrow at the first listed agent's buffer UI object, replacing any inspector
 * target. The step completes once the agent info window is open and either some agent is
 * mouse-selected or the window has a pinned agent.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

// 시나리오 튜토리얼 - [Tutorial1] 에이전트 대화 시
public class SelectAgentTutorial : Tutorial
{
    public override void StartTutorial()
    {
        List <AgentModel> listAgents = AgentManager.instance.GetAgentList().ToList();
        
        // 개발 auto editor는 에이전트 값 안주기 때문에 null값이 발생함
        if (listAgents.Count <= 0)
        {
            Debug.LogError("agent doesn't exist");
            CompleteTutorial();
            return;
        }

        AgentModel agent = listAgents[0];
        if (ArrowTargets.Length > 0)
        {
            ArrowTargets[0] = agent.GetUnit().bufUI.gameObject;
        }
        
        base.StartTutorial();
    }

    public override void CheckIfHappening()
    {
        base.CheckIfHappening();

        // 에이전트 창이 열리면
        if (AgentInfoWindow.currentWindow != null && AgentInfoWindow.currentWindow.IsEnabled == true)
        {
            if (UnitMouseEventManager.instance.GetSelectedAgents().Count > 0)
            {
                CompleteTutorial();
            }
            else if (AgentInfoWindow.currentWindow.PinnedAgent != null)
            {
                CompleteTutorial();
            }
        }
    }
}
