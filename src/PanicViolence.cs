/*
 * Drives a violently panicking agent. Each tick it drops a target that can no longer be attacked
 * or is busy with a skill. When idle, it pursues the nearest attackable unit in its passage, and
 * otherwise wanders to random nodes of its own Sefira. Init caches the agent's view unit, posts
 * the panic message and turns on the red panic shadow.
 */
using System;
using UnityEngine;

public class PanicViolence : PanicAction
{
    private AgentModel actor;
    private UnitModel target = null;
    private AgentUnit unit;
    private const int suicideCooltime = 60;

    private Timer suicideTimer = new Timer();

    public PanicViolence( AgentModel actor)
    {
        this.actor = actor;
    }

    public override void Init()
    {
        AgentUnit unit = AgentLayer.currentLayer.GetAgent(actor.instanceId);
        this.unit = unit;
        AngelaConversation.instance.MakeDefaultMessage(AngelaMessageState.D, true, false, actor);
        suicideTimer.StartTimer(60);
        unit.spriteSetter.SetPanicShadow(true, RwbpType.R);
    }

    public override void Execute()
    {
        // While the unique death flag is set, the panic logic pauses completely.
        if (actor.workerAnimator.GetBool("UniqueDead"))
        {
            return;
        }
        actor.CheckNearWorkerEncounting();
        int suicideRnd = UnityEngine.Random.Range(0, 3000);
      
        if (target != null)
        {
            if(!target.IsAttackTargetable())
            {
                actor.StopAction();
                target = null;
            }
            if(target != null && target is AgentModel)
            {
                AgentModel agent = target as AgentModel;
                // An agent with a current skill is treated as busy and is not chased. The same
                // test filters the candidates below.
                if (agent.currentSkill != null)
                {
                    actor.StopAction();
                    target = null;
                }
            }
            
        }
        // A new target is searched for only while waiting and not already running a pursue
        // command, so an ongoing chase is not restarted every tick.
        if (actor.GetMovableNode().GetState() == MovableState.WAIT
            && !(actor.GetCurrentCommand() is PanicPursueWorkerCommand)
            )
        {
            PassageObjectModel passage = actor.GetMovableNode().GetPassage();
            if (passage != null)
            {
                UnitModel minTarget = null;
                // Starts far above any passage distance, so the first candidate wins. Later
                // candidates replace it only when strictly closer: with distances 3, 1.5 and 1.5,
                // the first unit at 1.5 is chosen.
                float minDist = 100000;
                foreach (MovableObjectNode node in passage.GetEnteredTargets())
                {
                    UnitModel t = node.GetUnit();
                    if (t == actor) continue;
                    if (!t.IsAttackTargetable()) continue;
                    AgentModel tm;
                    if (t is AgentModel)
                    {
                        tm = t as AgentModel;
                        if (tm.currentSkill != null) continue;
                    }
                    float d = MovableObjectNode.GetDistance(t.GetMovableNode(), actor.GetMovableNode());
                    if (minDist > d)
                    {
                        minDist = d;
                        minTarget = t;
                    }
                }
                if(minTarget != null)
                {
                    actor.PursueAgent(minTarget);
                    target = minTarget;
                }
            }
        }
        // If no pursuit started, an idle agent walks to a random node of its Sefira and keeps
        // roaming until someone enters its passage.
        if(!actor.GetMovableNode().IsMoving() && actor.GetMovableNode().GetState() == MovableState.WAIT)
        {
            actor.MoveToNode(MapGraph.instance.GetSepiraNodeByRandom(actor.currentSefira));
        }
    }

    public override float GetAttackSpeedMultiplier()
    {
        // Panic speeds attacks by 10% per level, so level 3 gives 1 + 0.3 = 1.3.
        return 1 + actor.level * 0.1f;
    }
}
