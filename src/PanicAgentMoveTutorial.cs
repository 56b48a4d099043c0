/*
 * Stages a panic: it picks the agent with the highest prudenceStat and the first creature's entry
 * node, then shakes the camera. After RecoilTimer seconds it takes control of that agent and walks
 * it to the node. On arrival it gives control back, sets mental to 0 and calls Panic. Once the
 * agent reports panicking, the tutorial completes Timer seconds later.
 */
using System.Collections.Generic;
using UnityEngine;

public class PanicAgentMoveTutorial : Tutorial
{
	public override void StartTutorial()
	{
		base.StartTutorial();
		List<AgentModel> list = new List<AgentModel>(AgentManager.instance.GetAgentList());
		List<CreatureModel> list2 = new List<CreatureModel>(CreatureManager.instance.GetCreatureList());
		CreatureModel creatureModel = null;
		if (list2.Count > 0)
		{
			creatureModel = list2[0];
		}
		using (List<AgentModel>.Enumerator enumerator = list.GetEnumerator())
		{
			while (enumerator.MoveNext())
			{
				AgentModel agentModel = enumerator.Current;
				if (this.target == null)
				{
					this.target = agentModel;
				}
				else if (this.target.prudenceStat < agentModel.prudenceStat)
				{
					this.target = agentModel;
				}
			}
		}
		// If either is missing the step ends. targetNode is then never set, so CheckIfHappening
		// does nothing afterwards.
		if (this.target == null || creatureModel == null)
		{
			Debug.LogError("Agent or creature doesn't exist");
			this.CompleteTutorial();
			return;
		}
		CameraMover.instance.Recoil(1, 1.2f, 6, 0.7f);
		this.targetNode = creatureModel.entryNode;
	}

	public override void CheckIfHappening()
	{
		base.CheckIfHappening();
		float unscaledDeltaTime = Time.unscaledDeltaTime;
		if (this.targetNode != null && this.target != null)
		{
			this.RecoilTimer -= unscaledDeltaTime;
			// Nothing else happens until this real-time delay after the camera shake has run out,
			// 1.5 seconds by default.
			if (this.RecoilTimer < 0f)
			{
				// This block is skipped when the agent can't be controlled or is already
				// panicking.
				if (!this.target.CannotControll() && !this.target.IsPanic())
				{
					this.target.SetWorkerFaceType(WorkerSprite.WorkerFaceType.PANIC);
					this.target.SetPanicAnim(true);
					this.target.GetWorkerUnit().animChanger.ChangeAnimator(WorkerSpine.AnimatorName.AgentPanic, true);
					this.target.workerAnimator.SetInteger("PanicType", 2);
					this.target.GetUnit().spriteSetter.SetPanicShadow(true, RwbpType.B);
					this.target.LoseControl();
					this.target.MoveToNode(this.targetNode);
				}
			}
			else
			{
				return;
			}
			if (!this.target.IsPanic())
			{
				// Control is handed back only at the node, so Panic starts from there. Later
				// checks count Timer down once IsPanic reports true.
				if (this.target.GetCurrentNode() == this.targetNode)
				{
					this.target.GetControl();
					this.target.GetWorkerUnit().animChanger.ChangeAnimator();
					this.target.mental = 0f;
					this.target.Panic();
					return;
				}
			}
			else
			{
				this.Timer -= unscaledDeltaTime;
				if (this.Timer < 0f)
				{
					this.CompleteTutorial();
				}
			}
		}
	}

	private AgentModel target;

	public float Timer = 1f;

	private MapNode targetNode;

	public float RecoilTimer = 1.5f;
}
