/*
 * Shows the scroll hint image while it runs and hides it on completion. It completes on the first
 * CheckIfHappening call that sees the mouse wheel scrolled up, meaning a positive y scroll delta.
 */
using UnityEngine;

public class ZoomTutorial : Tutorial
{
    public override void StartTutorial()
    {
        TutorialManager.instance.ScrollTutorialImage.SetActive(true);
        base.StartTutorial();
    }

    public override void CompleteTutorial()
    {
        TutorialManager.instance.ScrollTutorialImage.SetActive(false);
        base.CompleteTutorial();
    }

    public override void CheckIfHappening()
    {
        base.CheckIfHappening();

        if (Input.mouseScrollDelta.y > 0)
        {
            CompleteTutorial();
        }
    }
}
