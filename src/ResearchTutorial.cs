/*
 * Completes this step when the research-panel-dropped notice arrives. The observer is added at
 * start and removed either on completion or when the component is disabled, so a disabled step
 * stops listening.
 */
using System.Collections.Generic;
using UnityEngine;

public class ResearchTutorial : Tutorial, IObserver
{
    public override void StartTutorial()
    {
        Notice.instance.Observe(NoticeName.OnResearchPanelDropped, this);
        base.StartTutorial();
    }

    void OnDisable()
    {
        Notice.instance.Remove(NoticeName.OnResearchPanelDropped, this);
    }
    public override void CompleteTutorial()
    {
        Notice.instance.Remove(NoticeName.OnResearchPanelDropped, this);
        base.CompleteTutorial();
    }

    public void OnNotice(string notice, params object[] param)
    {
        if (notice == NoticeName.OnResearchPanelDropped)
            CompleteTutorial();
    }
}
