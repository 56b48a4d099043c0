/*
 * Marks a unit with an effect object that follows it and lasts until something ends the buff. Init
 * loads the prefab once and parents it to the unit's view, choosing the view by model type.
 * FixedUpdate and OnUnitDie end the buff, and OnDestroy deletes the effect.
 */
using UnityEngine;

public class FixerClawTargetBuf : UnitBuf
{
	private const float _remainTime = float.PositiveInfinity;
	private const string src = "Effect/Creature/FixerClaw/FixerClawMark";
	private GameObject effect;

	public FixerClawTargetBuf()
	{
		type = UnitBufType.FIXERCLAW_TARGET;
		duplicateType = BufDuplicateType.ONLY_ONE;
	}

	public override void Init(UnitModel model)
	{
		base.Init(model);
		// An infinite remaining time means only the Destroy calls in this class end the buff.
		remainTime = _remainTime;
		// The null check keeps a repeated Init from loading a second mark.
		if (effect == null)
		{
			WorkerModel workerModel = model as WorkerModel;
			CreatureModel creatureModel = model as CreatureModel;
			ChildCreatureModel childCreatureModel = model as ChildCreatureModel;
			RabbitModel rabbitModel = model as RabbitModel;
			effect = Prefab.LoadPrefab(src);
			if (effect == null)
			{
				return;
			}
			if (workerModel != null)
			{
				effect.transform.SetParent(workerModel.GetWorkerUnit().gameObject.transform);
			}
			else if (creatureModel != null)
			{
				effect.transform.SetParent(creatureModel.Unit.gameObject.transform);
			}
			else if (childCreatureModel != null)
			{
				effect.transform.SetParent(childCreatureModel.Unit.gameObject.transform);
			}
			else if (rabbitModel != null)
			{
				effect.transform.SetParent(rabbitModel.Unit.gameObject.transform);
			}
			else
			{
				// A model of none of the four types has no view to carry the mark, so the buff
				// ends at once.
				Destroy();
				return;
			}
			effect.transform.localPosition = Vector3.zero;
			effect.transform.localScale = Vector3.one;
			effect.transform.localRotation = Quaternion.Euler(Vector3.zero);
		}
	}

	public override void OnUnitDie()
	{
		base.OnUnitDie();
		Destroy();
	}

	public override void OnDestroy()
	{
		base.OnDestroy();
		RemoveEffect();
	}

	public override void FixedUpdate()
	{
		base.FixedUpdate();
		if (model != null)
		{
			MovableObjectNode movableNode = model.GetMovableNode();
			if (movableNode != null)
			{
				PassageObjectModel currentPassage = movableNode.currentPassage;
				// A unit in an isolated passage loses the mark, and the return skips the agent
				// check below.
				if (currentPassage != null && currentPassage.IsIsolate())
				{
					Destroy();
					return;
				}
			}
		}
		AgentModel agentModel = model as AgentModel;
		if (agentModel != null && agentModel.currentSkill != null)
		{
			Destroy();
		}
	}

	private void RemoveEffect()
	{
		// Unity's bool conversion is false for a null or already destroyed object, so this also
		// covers a prefab that failed to load.
		if ((bool)effect)
		{
			Object.Destroy(effect);
		}
	}
}
