/*
 * Completes when the OnWorkCoolTimeEnd notice arrives, pointing its first arrow at a gauge frame
 * until then. StartTutorial subscribes before anything else, and CompleteTutorial and OnDisable
 * both unsubscribe. Completing also clears the unit selection and unpins the agent shown in the
 * info window.
 */
using System.Collections.Generic;
using UnityEngine;

public class WorkCoolEndTutorial : Tutorial, IObserver
{
    public override void StartTutorial()
    {
        Notice.instance.Observe(NoticeName.OnWorkCoolTimeEnd, this);

        // An empty first arrow target is filled from the SefiraRecoverGaugeUI whose sefira is
        // DUMMY_ASIAH. If that gauge has no buttonCanvas, the tutorial completes without
        // base.StartTutorial running.
        if (ArrowTargets.Length > 0 && ArrowTargets[0] == null)
        {
            var sefiraUIlist = new List<SefiraRecoverGaugeUI>(FindObjectsOfType<SefiraRecoverGaugeUI>());
            foreach (var ui in sefiraUIlist)
            {
                if (ui.sefiraEnum == SefiraEnum.DUMMY_ASIAH)
                {
                    if (ui == null || ui.buttonCanvas == null)
                    {
                        Debug.LogError("no sefira?");
                        CompleteTutorial();
                        return;
                    }

                    ArrowTargets[0] = ui.frame.gameObject;
                    break;
                }
            }
        }

        base.StartTutorial();
    }


    public void OnNotice(string notice, params object[] param)
    {
        if (notice == NoticeName.OnWorkCoolTimeEnd)
        {
            CompleteTutorial();
        }
    }

    private void OnDisable()
    {
        Notice.instance.Remove(NoticeName.OnWorkCoolTimeEnd, this);
    }


    public override void CompleteTutorial()
    {
        Notice.instance.Remove(NoticeName.OnWorkCoolTimeEnd, this);
        UnitMouseEventManager.instance.UnselectAll();
        if (AgentInfoWindow.currentWindow != null && AgentInfoWindow.currentWindow.IsEnabled)
        {
            AgentInfoWindow.currentWindow.UnPinCurrentAgent();
        }

        base.CompleteTutorial();
    }
}
