/*
 * Runs an attack tutorial step: it points the first arrow target, if there is one, at the first
 * agent's encounter control, listens for WorkerAttackEnd notices, and completes after AttackNum
 * agent attacks have ended. Until blockTime runs out in unscaled time, mouse releases are ignored.
 * After that, each release resets the pause timer and reinitialises the arrow manager.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

public class AgentAttackTutorial : Tutorial, IObserver
{
    /// <summary>
    /// Attacks still required. Each qualifying notice lowers it, and completion fires at zero or
    /// below, so the default of 2 needs two attack-end notices.
    /// </summary>
    public int AttackNum = 2;
    public float blockTime = 1f;
    public override void StartTutorial()
    {
        // This subscribes first, so every exit path, including the early CompleteTutorial calls
        // below, goes through the Remove in CompleteTutorial.
        Notice.instance.Observe(NoticeName.WorkerAttackEnd, this);

        List<AgentModel> list
            = AgentManager.instance.GetAgentList().ToList();
        CreatureModel[] creatures = CreatureManager.instance.GetCreatureList();

        if (creatures.Length <= 0)
        {
            Debug.LogError("Creature doesn't exist");
            CompleteTutorial();
            return;
        }
        CreatureModel creature = creatures[0];
        IsolateRoom room = creature.Unit.room;
        if (list.Count <= 0)
        {
            Debug.LogError("agent doesn't exist");
            CompleteTutorial();
            return;
        }
        AgentModel targetAgent = list[0];
        if (ArrowTargets.Length > 0)
        {
            ArrowTargets[0] = targetAgent.GetUnit().agentUI.EncounterActiveControl;
        }

        base.StartTutorial();
    }

    public override void CheckIfHappening()
    {
        base.CheckIfHappening();
        // The countdown uses unscaled time, so the block still expires while the game is paused or
        // slowed.
        if (blockTime > 0.0f)
        {
            float delta = Time.unscaledDeltaTime;
            blockTime -= delta;
        }
        else if (Input.GetMouseButtonUp(0))
        {
            //pause timer stop
            pauseTimer = 0;
            TutorialManager.instance.ArrowManager.Init();
        }
    }

    private void OnDisable()
    {
        Notice.instance.Remove(NoticeName.WorkerAttackEnd, this);
    }

    public override void CompleteTutorial()
    {
        Notice.instance.Remove(NoticeName.WorkerAttackEnd, this);
        base.CompleteTutorial();
    }

    public void OnNotice(string notice, params object[] param)
    {
        if (notice == NoticeName.WorkerAttackEnd && param != null && param.Length > 0)
        {
            // Only notices whose first argument is an agent count; other payloads are ignored.
            if (param[0] is AgentModel)
            {
                AttackNum--;
                if (AttackNum <= 0)
                    CompleteTutorial();
            }
        }
    }
}
