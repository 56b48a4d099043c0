/// <summary>
/// Walks an agent back to the workspace node of its borrowed kit creature and releases it there; if
/// nothing is carried, it finishes at once. OnInit notifies the creature's kit event first. Execute
/// releases the creature on arrival, or re-issues the move whenever the agent stands still.
/// OnDestroy always reports the return as finished.
/// </summary>
public class ReturnKitCreatureCommand : WorkerCommand
{
    public ReturnKitCreatureCommand()
    {
    }

    public override void OnInit(WorkerModel worker)
    {
        base.OnInit(worker);
        if(this.actor.Equipment.kitCreature == null)
        {
            Finish();
            return;
        }

        this.actor.Equipment.kitCreature.script.kitEvent.OnCommandReleaseKitEquip((AgentModel)this.actor);
    }

    public override void Execute()
    {
        base.Execute();

        if (this.actor.Equipment.kitCreature == null)
        {
            Finish();
            return;
        }

        MovableObjectNode node = this.actor.GetMovableNode();
        if(node.GetCurrentNode() == this.actor.Equipment.kitCreature.GetWorkspaceNode())
        {
            this.actor.ReleaseKitCreature(false);
            Finish();
        }
        else if(!node.IsMoving())
        {
            node.MoveToNode(this.actor.Equipment.kitCreature.GetWorkspaceNode(), false);
        }

    }

    public override void OnDestroy()
    {
        base.OnDestroy();
        AgentModel agent = (AgentModel)this.actor;
        agent.FinishReturnKitCreature();
    }
}
