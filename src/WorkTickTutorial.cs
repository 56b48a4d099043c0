/*
 * Completes on the first OnProcessWorkTick notice. StartTutorial subscribes, then needs at least
 * one creature and one agent, logging an error and completing at once when either list is empty.
 * CompleteTutorial and OnDisable both unsubscribe.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class WorkTickTutorial : Tutorial, IObserver
{
    public bool isFirst = true;


    public override void StartTutorial()
    {
        Notice.instance.Observe(NoticeName.OnProcessWorkTick, this);
        var agents = AgentManager.instance.GetAgentList().ToList();
        var creatures = CreatureManager.instance.GetCreatureList();
        if (creatures.Length <= 0)
        {
            Debug.LogError("Creature doesn't exist");
            CompleteTutorial();
            return;
        }

        var creature = creatures[0];
        var room = creature.Unit.room;

        if (agents.Count <= 0)
        {
            Debug.LogError("agent doesn't exist");
            CompleteTutorial();
            return;
        }

        var agent = agents[0];

        // This always overwrites the first arrow target. It points to the first agent's encounter
        // control when isFirst is set, and otherwise to the first success marker of the first
        // creature's room progress bar.
        if (ArrowTargets.Length > 0)
        {
            if (isFirst)
            {
                ArrowTargets[0] = agent.GetUnit().agentUI.EncounterActiveControl;
            }
            else
            {
                ArrowTargets[0] = room.ProgressBar.SuccessObject[0];
            }
        }

        base.StartTutorial();
    }


    public void OnNotice(string notice, params object[] param)
    {
        if (notice == NoticeName.OnProcessWorkTick)
        {
            CompleteTutorial();
        }
    }

    private void OnDisable()
    {
        Notice.instance.Remove(NoticeName.OnProcessWorkTick, this);
    }

    public override void CompleteTutorial()
    {
        Notice.instance.Remove(NoticeName.OnProcessWorkTick, this);
        base.CompleteTutorial();
    }
}
