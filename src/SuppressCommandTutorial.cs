/*
 * Completes on the first suppress-command notice. On completion it closes the command window if
 * that window is open, then advances to the next tutorial.
 */
using System.Collections.Generic;
using UnityEngine;

using CommandWindow;

// 시나리오 튜토리얼 - [SuppressClickCommand] 처형명령 - 처형완료 시
public class SuppressCommandTutorial : Tutorial, IObserver
{
    public override void StartTutorial()
    {
        Notice.instance.Observe(NoticeName.OnCommandSuppress, this);
        base.StartTutorial();
    }

    void OnDisable()
    {
        Notice.instance.Remove(NoticeName.OnCommandSuppress, this);
    }

    public override void CompleteTutorial()
    {
        Notice.instance.Remove(NoticeName.OnCommandSuppress, this);
        
        // Closing happens before base.CompleteTutorial, which starts the next step, so the window
        // is already gone when that step's StartTutorial runs.
        CommandWindow.CommandWindow window = CommandWindow.CommandWindow.CurrentWindow;
        if (window != null && window.IsEnabled)
        {
            window.CloseWindow();
        }
        
        base.CompleteTutorial();
    }

    public void OnNotice(string notice, params object[] param)
    {
        if (notice == NoticeName.OnCommandSuppress)
            CompleteTutorial();
    }
}
