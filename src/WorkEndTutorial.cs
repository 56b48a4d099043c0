/*
 * Completes a set time after a work is released. The OnReleaseWork notice sets a flag, and
 * CheckIfHappening then counts Timer down in unscaled seconds, completing once it drops below
 * zero, so a Timer of 2 gives about two seconds. StartTutorial subscribes first and, when there
 * are no creatures, logs an error and completes at once.
 */
using System.Collections.Generic;
using UnityEngine;

public class WorkEndTutorial : Tutorial, IObserver
{
    public float Timer;
    private bool completed = false;
    public bool isWorkTickTutorial = true;

    public override void StartTutorial()
    {
        Notice.instance.Observe(NoticeName.OnReleaseWork, this);

        var creatures = CreatureManager.instance.GetCreatureList();
        if (creatures.Length <= 0)
        {
            Debug.LogError("Creature doesn't exist");
            CompleteTutorial();
            return;
        }

        var creature = creatures[0];
        var room = creature.Unit.room;

        // Only an empty first arrow target is filled, and only when isWorkTickTutorial is set. It
        // points to the first fail marker on the first creature's room progress bar.
        if (ArrowTargets.Length > 0 && ArrowTargets[0] == null && isWorkTickTutorial)
        {
            ArrowTargets[0] = room.ProgressBar.FailObject[0];
        }

        base.StartTutorial();
    }


    public void OnNotice(string notice, params object[] param)
    {
        if (notice == NoticeName.OnReleaseWork)
        {
            completed = true;
        }
    }


    public override void CheckIfHappening()
    {
        base.CheckIfHappening();

        if (completed)
        {
            var deltaTime = Time.unscaledDeltaTime;
            Timer -= deltaTime;
            if (Timer < 0)
            {
                CompleteTutorial();
            }
        }
    }

    private void OnDisable()
    {
        Notice.instance.Remove(NoticeName.OnReleaseWork, this);
    }

    public override void CompleteTutorial()
    {
        Notice.instance.Remove(NoticeName.OnReleaseWork, this);
        base.CompleteTutorial();
    }
}
