/*
 * Aims up to ArrowTargets.Length arrows at agents that are not suppressing a creature. The step
 * completes when at least targetNum mouse-selected agents are also not in that state.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

// 시나리오 튜토리얼 - [Tutorial1] 에이전트 대화 시
// 시나리오 튜토리얼 - [Tutorial2] 직원 선택 시
public class SelectAgentsTutorial : Tutorial
{
    public int targetNum = 2;

    public override void StartTutorial()
    {
        // base.StartTutorial runs first, so the targets filled below get their arrow positions on
        // the next CheckIfHappening refresh.
        base.StartTutorial();
        
        List <AgentModel> listAgents = AgentManager.instance.GetAgentList().ToList();

        if (listAgents.Count <= 0)
        {
            Debug.LogError("agent doesn't exist");
            CompleteTutorial();
            return;
        }
        
        // i counts filled slots, so agents in SUPPRESS_CREATURE are skipped without leaving gaps;
        // e.g. with two slots and agents A (suppressing), B and C, the slots become B and C.
        int i = 0;
        foreach (var agent in listAgents)
        {
            if (agent.GetState() != AgentAIState.SUPPRESS_CREATURE && ArrowTargets.Length > i)
            {
                ArrowTargets[i] = agent.GetUnit().bufUI.gameObject;
                i++;
            }
        }
    }

    public override void CheckIfHappening()
    {
        base.CheckIfHappening();
        List<AgentModel> SelectedAgents = new List<AgentModel>(UnitMouseEventManager.instance.GetSelectedAgents());

        int targetCount = 0;
        foreach (var agent in SelectedAgents)
        {
            if (agent.GetState() != AgentAIState.SUPPRESS_CREATURE)
            {
                targetCount++;
            }
        }

        if (targetCount >= targetNum)
        {
            CompleteTutorial();
        }
    }
}
