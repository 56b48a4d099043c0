/*
 * Keeps a worker's puppet in step with its model. Init fills the agent UI and sprite set once.
 * After that, Update runs every frame: it mirrors the puppet to the facing direction, copies
 * position and scale from the model, refreshes agent UI values and starts a death animation once
 * the model is dead.
 */
using UnityEngine;
using WorkerSprite;

public class NothingWorker : MonoBehaviour, IOverlapOnclick
{
	public WorkerModel model;

	public Animator puppetNode;

	public WorkerSpriteSetter setter;

	[Header("UI========")]
	public InGameUI.AgentUI agentUI;

	public AgentContinueUI continueUI;

	public AgentUnitUI agentUnitUI;

	public float zValue;

	private bool visible = true;

	public void Init(WorkerModel worker)
	{
		model = worker;
		if (model is AgentModel)
		{
			AgentModel agent = model as AgentModel;
			agentUnitUI.Name.text = model.name;
			agentUnitUI.title.text = agent.GetTitle();
			agentUI.Init(agent);
			SefiraBase sefira = SefiraManager.instance.GetSefira(SefiraEnum.YESOD);
			// Agent UI is activated only when the YESOD sefira's ability level is above 0;
			// otherwise it is put in its initial state.
			if (sefira.GetCurrentAbilityLevel() > 0)
			{
				agentUnitUI.activateUI(model as AgentModel);
			}
			else
			{
				agentUnitUI.initUI();
			}
			continueUI.SetAgent(model as AgentModel);
		}
		else
		{
			agentUnitUI.DeactivateAllUI();
		}
		if (setter != null)
		{
			setter.Init(model);
			setter.UpdateBasicSpriteSet();
			setter.Reskin();
		}
	}

	private void UpdateDirection()
	{
		MovableObjectNode movableNode = model.GetMovableNode();
		UnitDirection direction = movableNode.GetDirection();
		Transform parent = ((Component)puppetNode).transform.parent;
		Vector3 localScale = parent.localScale;
		if (direction == UnitDirection.RIGHT)
		{
			// Only the sign of the parent's x scale changes. Facing right forces it negative and
			// any other direction forces it positive, so 1.5 becomes -1.5 when the worker turns
			// right.
			if (localScale.x > 0f)
			{
				localScale.x = 0f - localScale.x;
			}
		}
		else if (localScale.x < 0f)
		{
			localScale.x = 0f - localScale.x;
		}
		((Component)puppetNode).transform.parent.localScale = localScale;
	}

	private void UpdateViewPosition()
	{
		transform.localScale = new Vector3(model.GetMovableNode().currentScale, model.GetMovableNode().currentScale, transform.localScale.z);
		MapEdge currentEdge = model.GetCurrentEdge();
		if (currentEdge != null && currentEdge.type == "door")
		{
			if (visible)
			{
				visible = false;
			}
			Vector3 currentViewPosition = model.GetCurrentViewPosition();
			// On a door edge the view moves to z 100000; elsewhere it uses zValue.
			currentViewPosition.z = 100000f;
			transform.localPosition = currentViewPosition;
		}
		else
		{
			if (!visible)
			{
				visible = true;
			}
			Vector3 currentViewPosition2 = model.GetCurrentViewPosition();
			currentViewPosition2.z = zValue;
			transform.localPosition = currentViewPosition2;
		}
	}

	private void Update()
	{
		UpdateDirection();
		UpdateViewPosition();
		if (model is AgentModel)
		{
			agentUnitUI.setUIValue(model as AgentModel);
		}
		// DeadType 0 marks that no death animation has started. Setting it to 1, 2 or 3 (the int
		// range excludes 4) stops the trigger from firing again on later frames.
		if (model.IsDead() && puppetNode.GetInteger("DeadType") == 0)
		{
			puppetNode.SetInteger("DeadType", Random.Range(1, 4));
			puppetNode.SetTrigger("Dead");
		}
	}

	public void OnClick()
	{
	}

	public void OnEnter()
	{
	}

	public void OnExit()
	{
	}
}
