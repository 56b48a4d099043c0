/*
 * Waits until every agent stands in the passage of the sefira chosen by TargetSefira, then
 * completes after Timer more seconds of unscaled time. StartTutorial resolves the passage and
 * copies the agent list, and CheckIfHappening polls that list on each call.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class AgentMoveEndTutorial : Tutorial
{
    public SefiraEnum TargetSefira;
    PassageObjectModel targetPassage;
    List<AgentModel> agents = new List<AgentModel>();
    bool arrived = false;
    public float Timer = 1f;
    // Use this for initialization
    public override void StartTutorial()
    {
        base.StartTutorial();
        Sefira target = SefiraManager.instance.GetSefira(TargetSefira);
        targetPassage = target.sefiraPassage;
        // This is a copy taken at start: agents added later are not checked, and an empty list
        // means the step never arrives.
        agents = new List<AgentModel>(AgentManager.instance.GetAgentList());
    }

    public override void CheckIfHappening()
    {
        base.CheckIfHappening();
        if (arrived)
        {
            float delta = Time.unscaledDeltaTime;
            Timer -= delta;
            if(Timer<0)
                CompleteTutorial();
        }
        else
        {
            if (agents.Count <= 0)
                return;
            bool getout = true;
            foreach(AgentModel agent in agents)
            {
                if(agent.GetMovableNode().currentPassage != targetPassage)
                {
                    getout = false; break;
                }
            }
            if(getout)
                arrived = true;
        }
    }
    
}
