/*
 * Completes when the command window is open with targetWork as its selected work, checked on each
 * CheckIfHappening call.
 */
using UnityEngine;

public class WorkTutorial : Tutorial
{
    public int targetWork = 1;

    public override void CheckIfHappening()
    {
        base.CheckIfHappening();

        var window = CommandWindow.CommandWindow.CurrentWindow;
        if (window != null && window.IsEnabled && window.SelectedWork == targetWork)
        {
            CompleteTutorial();
        }
    }
}
