/*
 * Completes after SuppressNum suppress-command notices, counting down in place; with the default
 * 2, the second notice completes the step. The first arrow goes to the first creature's head
 * unless the inspector already set one.
 */
using System.Collections.Generic;
using UnityEngine;

// 시나리오 튜토리얼 - [Tutorial2] 처형명령 시, 처형하기 위해 클릭 시
public class SuppressClickCommandTutorial : Tutorial, IObserver
{
    public int SuppressNum = 2;

    public override void StartTutorial()
    {
        // The observer is added before the empty check because the early CompleteTutorial removes
        // it again.
        Notice.instance.Observe(NoticeName.OnCommandSuppress, this);
        CreatureModel[] creatures = CreatureManager.instance.GetCreatureList();
        
        if (creatures.Length <= 0)
        {
            Debug.LogError("Creature doesn't exist");
            CompleteTutorial();
            return;
        }
        
        CreatureModel creature = creatures[0];
        if (ArrowTargets.Length > 0 && ArrowTargets[0] == null)
        {
            ArrowTargets[0] = creature.GetAnimScript().head;
        }
        base.StartTutorial();
    }

    void OnDisable()
    {
        Notice.instance.Remove(NoticeName.OnCommandSuppress, this);
    }

    public override void CompleteTutorial()
    {
        Notice.instance.Remove(NoticeName.OnCommandSuppress, this);
        base.CompleteTutorial();
    }

    public void OnNotice(string notice, params object[] param)
    {
        if (notice == NoticeName.OnCommandSuppress)
        {
            SuppressNum--;
            if (SuppressNum <= 0)
            {
                CompleteTutorial();
            }
        }
    }
}
