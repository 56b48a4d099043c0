/*
 * Completes once after timer seconds of unscaled time. The countdown stops at zero or below, and
 * isCompleted keeps a later frame from completing again.
 */
using UnityEngine;

public class TimerForTutorial : Tutorial
{
    private bool isCompleted = false;
    public float timer = 3f;

    public override void CheckIfHappening()
    {
        base.CheckIfHappening();
        
        if (timer > 0)
        {
            float deltaTime = Time.unscaledDeltaTime;
            timer -= deltaTime;
        }
        else
        {
            if (isCompleted == true)
                return;
            isCompleted = true;
            
            CompleteTutorial();
        }
    }
}
