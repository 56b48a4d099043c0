/*
 * Tutorial step that points its first arrow at the top frame of the CHOKHMAH recovery gauge and
 * completes on the first agent move command notice. The subscription is dropped on completion or
 * when the component is disabled.
 */
using System.Collections.Generic;
using UnityEngine;

class AgentMoveCommandTutorial : Tutorial, IObserver {
    public override void StartTutorial()
    {
        Notice.instance.Observe(NoticeName.OnAgentMoveCommand, this);
        List<SefiraRecoverGaugeUI> uiList
            = new List<SefiraRecoverGaugeUI>(
                Object.FindObjectsOfType<SefiraRecoverGaugeUI>()
            );
        foreach(SefiraRecoverGaugeUI ui in uiList)
        {
            // Only the CHOKHMAH gauge is used. If none is found, ArrowTargets[0] keeps its
            // previous value and the step still starts.
            if(ui.sefiraEnum == SefiraEnum.CHOKHMAH)
            {
                if(ui == null || ui.buttonCanvas == null)
                {
                    Debug.LogError("no sefira?");
                    CompleteTutorial();
                    return;
                }
                this.ArrowTargets[0] = ui.frameTop.gameObject;
                break;
            }
        }
        base.StartTutorial();
    }

    public void OnNotice(string notice, params object[] param)
    {
        if (notice == NoticeName.OnAgentMoveCommand)
        {
            CompleteTutorial();
        }
    }

    private void OnDisable()
    {
        Notice.instance.Remove(NoticeName.OnAgentMoveCommand, this);
    }

    public override void CompleteTutorial()
    {
        Notice.instance.Remove(NoticeName.OnAgentMoveCommand, this);
        base.CompleteTutorial();
    }
}
