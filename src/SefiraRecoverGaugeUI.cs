/*
 * A department's panel on the game screen, with the button that recalls its employees: every
 * living agent of the department that is free (not at work, not suppressing, under control) walks
 * back to a node of the department, each so sent an agent move command (OnAgentMoveCommand). The
 * tutorials point their arrows at its frame and button.
 */
using UnityEngine;
using UnityEngine.UI;

public class SefiraRecoverGaugeUI : MonoBehaviour
{
    public SefiraEnum sefiraEnum;
    public Image frame;
    public Image frameTop;
    /// <summary>
    /// The canvas of the recall button.
    /// </summary>
    public Canvas buttonCanvas;

    public void OnClickRecall()
    {
        Sefira sefira = SefiraManager.instance.GetSefira(sefiraEnum);
        if (sefira != null)
        {
            foreach (AgentModel agent in sefira.agentList)
            {
                if (!agent.IsDead() && agent.GetState() == AgentAIState.IDLE)
                {
                    agent.MoveToNode(MapGraph.instance.GetSepiraNodeByRandom(sefira.indexString));
                    Notice.instance.Send(NoticeName.OnAgentMoveCommand, agent, sefiraEnum);
                }
            }
        }
        Notice.instance.Send(NoticeName.OnClickRecallButton, sefiraEnum);
    }
}
