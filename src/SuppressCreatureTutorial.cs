/*
 * Waits for a creature-suppressed notice, then keeps the step open for Timer more seconds before
 * completing. The notice only sets a flag, and the countdown runs in the per-frame check. The
 * first arrow goes to the first creature's head unless it is already set, and an empty creature
 * list completes the step at once.
 */
using System.Collections.Generic;
using UnityEngine;

// 시나리오 튜토리얼 - [Tutorial2] 처형명령 시, 처형하기 직전
// 여기에서는 처형하는 것 자체는 안 일어난다
public class SuppressCreatureTutorial : Tutorial, IObserver
{
    bool suppressed = false;
    public float Timer = 1.0f; 

    public override void StartTutorial()
    {
        Notice.instance.Observe(NoticeName.OnCreatureSuppressed, this);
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
        Notice.instance.Remove(NoticeName.OnCreatureSuppressed, this);
    }

    public override void CompleteTutorial()
    {
        Notice.instance.Remove(NoticeName.OnCreatureSuppressed, this);
        base.CompleteTutorial();
    }

    public void OnNotice(string notice, params object[] param)
    {
        if (notice == NoticeName.OnCreatureSuppressed)
        {
            suppressed = true;
        }
    }
    public override void CheckIfHappening()
    {
        base.CheckIfHappening();
        if (suppressed)
        {
            // Unscaled time keeps counting while the game is paused. With Timer at 1.0, completion
            // comes on the first frame after a full second, since the test is strictly below zero.
            float deltaTime = Time.unscaledDeltaTime;
            Timer -= deltaTime;
            if (Timer < 0)
            {
                CompleteTutorial();
            }
        }
    }
}
