/*
 * Snapshots the agent list at start and completes once every snapshotted agent is either panicking
 * or in SUPPRESS_WORKER. Before advancing, it closes the command window if that window is open.
 */
using System.Collections.Generic;
using UnityEngine;

using CommandWindow;

// 시나리오 튜토리얼 - [Tutorial2] 처형명령 시, 소란종료!
public class SuppressPanicCommandTutorial : Tutorial
{
    List<AgentModel> agents = new List<AgentModel>();

    public override void StartTutorial()
    {
        base.StartTutorial();
        // Agents added after start are not in the snapshot and do not affect the check.
        agents = new List<AgentModel>(AgentManager.instance.GetAgentList());
    }

    public override void CheckIfHappening()
    {
        base.CheckIfHappening();
        
        // An empty snapshot never completes, since the check returns before testing any agent.
        if (agents.Count <= 0)
            return;
        
        bool agentsPanicIsOver = true;
        foreach (var agent in agents)
        {
            if (!agent.IsPanic() && agent.GetState() != AgentAIState.SUPPRESS_WORKER)
                agentsPanicIsOver = false;
        }

        if (agentsPanicIsOver)
            CompleteTutorial();
    }

    public override void CompleteTutorial()
    {
        CommandWindow.CommandWindow window = CommandWindow.CommandWindow.CurrentWindow;
        if (window != null && window.IsEnabled)
        {
            window.CloseWindow();
        }
        
        base.CompleteTutorial();
    }
}
