/*
 * An uncontrollable action that pulls a worker toward Sakura's workspace node and lets the player
 * break the pull by clicking. Execute calls script.OnArrive once the worker stands on that node,
 * and otherwise waits 0.5 seconds at the start. After that, it re-issues the move whenever the
 * worker stops. Each click during play slows the worker to 0.2 speed for 1 second. The fifth click
 * sets wakeUp, which freezes movement, and 2 seconds later restores speed and calls CancelAttract.
 */
using UnityEngine;

public class Uncontrollable_Sakura : UncontrollableAction
{
	private const int _neededClicked = 5;

	private WorkerModel model;

	private Sakura script;

	private bool wakeUp;

	private float slowTimer;

	private float waitTimer = 0.5f;

	private int remainClicked = 5;

	private float wakeUpTimer = 2f;

	public Uncontrollable_Sakura(WorkerModel model, Sakura script)
	{
		this.model = model;
		this.script = script;
		remainClicked = 5;
	}

	public override void Init()
	{
		model.MakeCreatureEffectHead(script.model);
	}

	public override void Execute()
	{
		MapNode workspaceNode = script.model.GetWorkspaceNode();
		if (model.GetCurrentNode() == workspaceNode)
		{
			script.OnArrive(model);
			return;
		}
		if (waitTimer > 0f)
		{
			waitTimer -= Time.deltaTime;
			return;
		}
		if (wakeUp)
		{
			wakeUpTimer -= Time.deltaTime;
			if (wakeUpTimer <= 0f)
			{
				model.movementMul = 1f;
				script.CancelAttract(model);
			}
			// While awake, StopAction runs every tick so the worker makes no further progress
			// toward the workspace.
			model.StopAction();
			return;
		}
		if (slowTimer > 0f)
		{
			slowTimer -= Time.deltaTime;
		}
		else
		{
			model.movementMul = 1f;
		}
		if (!model.GetMovableNode().IsMoving())
		{
			model.StopAction();
			model.MoveToNode(workspaceNode);
		}
	}

	public override void OnDie()
	{
		script.CancelAttract(model);
	}

	public override void OnDestroy()
	{
		model.ClearEffect();
		script.CancelAttract(model);
		model.movementMul = 1f;
	}

	public override void OnClick()
	{
		if (!wakeUp && GameManager.currentGameManager.state == GameState.PLAY)
		{
			remainClicked--;
			// A click while remainClicked is 3, for example, leaves 2 clicks to go and slows the
			// worker for the next second.
			model.movementMul = 0.2f;
			slowTimer = 1f;
			if (remainClicked <= 0)
			{
				WakeUp();
			}
			else if (model is AgentModel)
			{
				AgentUnit agent = AgentLayer.currentLayer.GetAgent(model.instanceId);
				agent.CharRecoilInput(1);
			}
		}
	}

	private void WakeUp()
	{
		wakeUp = true;
		model.movementMul = 0f;
	}
}
