/*
 * Completes once any agent has a work that can be cancelled. Each CheckIfHappening call checks the
 * agent list copied when the tutorial started. With no agents, it logs an error and completes at
 * once.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class WorkAllocateTutorial : Tutorial
{
    List<AgentModel> agents = new List<AgentModel>();

    public override void StartTutorial()
    {
        base.StartTutorial();
        agents = new List<AgentModel>(AgentManager.instance.GetAgentList());
    }

    public override void CheckIfHappening()
    {
        base.CheckIfHappening();

        if (agents.Count <= 0)
        {
            Debug.LogError("agent doesn't exist");
            CompleteTutorial();
            return;
        }

        bool worked = false;
        foreach (var agent in agents)
        {
            if (agent.canCancelCurrentWork)
            {
                worked = true;
            }
        }

        if (worked)
        {
            CompleteTutorial();
        }
    }
}
