/*
 * Tracks five brothers, indexed 0 to 4, each transformed at most once by its own trigger. Five
 * non-execution worker deaths trigger 0, five panics trigger 1, and three escapes by non-child
 * creatures trigger 2. Released work at BAD feeling triggers 3, and at NORM triggers 4. A trigger
 * stores its index in transformTarget and lowers the qliphoth counter. ReducedQliphothCounter then
 * transforms that brother, or a random untransformed one when no target is set. When the counter
 * activates, a sister child appears on a random horizontal passage and the swan escapes.
 * Suppressing the child suppresses the swan, and OnReturn destroys the sister and resets
 * everything through ParamInit.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class BlackSwan : CreatureBase, IObserver
{
	private const int workerDieCondition = 5;

	private const int workerPanicCondition = 5;

	private const int creatureEscapeCondition = 3;

	private int workerDieCurrent;

	private int workerPanicCurrent;

	private int creatureEscapeCurrent;

	/// <summary>
	/// Brother indices; brothersCurrent is a copy holding the ones still available for a random
	/// draw.
	/// </summary>
	private static int[] brothersDefault = new int[]
	{
		0,
		1,
		2,
		3,
		4
	};

	private List<int> brothersCurrent = new List<int>(BlackSwan.brothersDefault);

	public ChildCreatureModel sister;

	private BlackSwanAnim _animScript;

	/// <summary>
	/// -1 means no trigger has named a brother, so the next reduction picks one at random.
	/// </summary>
	private int transformTarget = -1;

	public const string sound_trans = "trans";

	public BlackSwanAnim animScript
	{
		get
		{
			if (this._animScript == null)
			{
				this._animScript = (this.Unit.animTarget as BlackSwanAnim);
			}
			return this._animScript;
		}
	}

	public override void OnViewInit(CreatureUnit unit)
	{
		base.OnViewInit(unit);
		this.animScript.SetScript(this);
		this.ParamInit();
	}

	public override void ParamInit()
	{
		base.ParamInit();
		// The reset restores all five brothers and all trigger counts, and it resets the model's
		// qliphoth counter.
		this.brothersCurrent = new List<int>(BlackSwan.brothersDefault);
		this.sister = null;
		this.transformTarget = -1;
		this.workerDieCurrent = 0;
		this.workerPanicCurrent = 0;
		this.creatureEscapeCurrent = 0;
		this.animScript.Init();
		this.model.ResetQliphothCounter();
	}

	public override void OnStageStart()
	{
		base.OnStageStart();
		// Subscriptions last from stage start to stage end, so the counts only react to events
		// during a stage.
		Notice.instance.Observe(NoticeName.OnAgentDead, this);
		Notice.instance.Observe(NoticeName.OnOfficerDie, this);
		Notice.instance.Observe(NoticeName.OnAgentPanic, this);
		Notice.instance.Observe(NoticeName.OnOfficerPanic, this);
		Notice.instance.Observe(NoticeName.OnEscape, this);
		this.ParamInit();
	}

	public override void OnStageEnd()
	{
		base.OnStageEnd();
		Notice.instance.Remove(NoticeName.OnAgentDead, this);
		Notice.instance.Remove(NoticeName.OnOfficerDie, this);
		Notice.instance.Remove(NoticeName.OnAgentPanic, this);
		Notice.instance.Remove(NoticeName.OnOfficerPanic, this);
		Notice.instance.Remove(NoticeName.OnEscape, this);
	}

	public override void OnReleaseWork(UseSkill skill)
	{
		base.OnReleaseWork(skill);
		// NORM targets brother 4 and BAD targets brother 3; other feeling states do nothing.
		if (this.model.feelingState == CreatureFeelingState.NORM)
		{
			if (this.animScript.IsTransformed(4))
			{
				return;
			}
			this.SubQliphothCounter(4);
		}
		else if (this.model.feelingState == CreatureFeelingState.BAD)
		{
			if (this.animScript.IsTransformed(3))
			{
				return;
			}
			this.SubQliphothCounter(3);
		}
	}

	public override bool OnAfterSuppressed()
	{
		return true;
	}

	public override bool HasRoomCounter()
	{
		return true;
	}

	public override void ActivateQliphothCounter()
	{
		base.ActivateQliphothCounter();
		this.sister = this.MakeChildCreature(this.model);
		this.model.Escape();
	}

	public override void OnChildSuppressed(ChildCreatureModel child)
	{
		base.OnChildSuppressed(child);
		this.model.Suppressed();
	}

	public override void OnReturn()
	{
		base.OnReturn();
		try
		{
			if (this.sister != null)
			{
				if (this.sister.Unit.gameObject.activeInHierarchy)
				{
					UnityEngine.Object.Destroy(this.sister.Unit.gameObject);
				}
			}
			this.ParamInit();
		}
		catch (Exception ex)
		{
			Debug.LogError(ex);
		}
	}

	/// <summary>
	/// An explicit target is used as is. Otherwise indices are drawn and removed until one is found
	/// that is not yet transformed. For example, with [1, 3] left and 1 already transformed, 1 is
	/// drawn and dropped, then 3 is chosen.
	/// </summary>
	public override void ReducedQliphothCounter()
	{
		base.ReducedQliphothCounter();
		if (this.brothersCurrent.Count <= 0)
		{
			return;
		}
		int num = 0;
		if (this.transformTarget != -1)
		{
			num = this.transformTarget;
		}
		else
		{
			do
			{
				num = this.brothersCurrent[UnityEngine.Random.Range(0, this.brothersCurrent.Count)];
				this.brothersCurrent.Remove(num);
			}
			while (this.animScript.IsTransformed(num));
		}
		this.transformTarget = -1;
		// Also drops an explicit target from the pool so a later random draw cannot pick it.
		// Remove does nothing if the index is absent.
		this.brothersCurrent.Remove(num);
		this.TransformBrother(num);
	}

	private void SubQliphothCounter(int i)
	{
		if (this.animScript.IsTransformed(i))
		{
			return;
		}
		// Storing the index before lowering the counter lets ReducedQliphothCounter transform
		// exactly this brother instead of drawing one.
		this.transformTarget = i;
		this.model.SubQliphothCounter();
	}

	private void TransformBrother(int i)
	{
		this.MakeSound("trans");
		this.animScript.TransformBrother(i);
	}

	public void OnNotice(string notice, params object[] param)
	{
		if (notice == NoticeName.OnAgentDead || notice == NoticeName.OnOfficerDie)
		{
			if (this.animScript.IsTransformed(0))
			{
				return;
			}
			if (param == null || param.Length <= 0)
			{
				return;
			}
			WorkerModel workerModel = param[0] as WorkerModel;
			if (workerModel == null)
			{
				return;
			}
			// Executions are not counted toward the death trigger.
			if (workerModel.DeadType == DeadType.EXECUTION)
			{
				return;
			}
			this.workerDieCurrent++;
			// The count is not reset. Later deaths call SubQliphothCounter(0) again, and it
			// returns once brother 0 is transformed.
			if (this.workerDieCurrent >= 5)
			{
				this.SubQliphothCounter(0);
			}
		}
		else if (notice == NoticeName.OnAgentPanic || notice == NoticeName.OnOfficerPanic)
		{
			if (this.animScript.IsTransformed(1))
			{
				return;
			}
			this.workerPanicCurrent++;
			if (this.workerPanicCurrent >= 5)
			{
				this.SubQliphothCounter(1);
			}
		}
		else if (notice == NoticeName.OnEscape)
		{
			// Escapes by child creatures, the sister among them, do not count.
			if (param[0] is ChildCreatureModel)
			{
				return;
			}
			if (this.animScript.IsTransformed(2))
			{
				return;
			}
			this.creatureEscapeCurrent++;
			if (this.creatureEscapeCurrent >= 3)
			{
				this.SubQliphothCounter(2);
			}
		}
	}

	public override bool HasEscapeUI()
	{
		return false;
	}

	/// <summary>
	/// The swan itself can never be damaged or targeted; it is suppressed through OnChildSuppressed
	/// when its child is suppressed.
	/// </summary>
	public override bool CanTakeDamage(UnitModel attacker, DamageInfo dmg)
	{
		return false;
	}

	public override bool IsAttackTargetable()
	{
		return false;
	}

	public override bool IsAutoSuppressable()
	{
		return false;
	}

	/// <summary>
	/// Picks a random node on a random active horizontal passage in the opened areas, leaving out
	/// passages whose map object is missing or HUBSHORT. The child copies the parent's movable
	/// node, faces left, and is deactivated while it is placed. Placing it moves the swan's sefira
	/// to the node's sefira. With no candidate passage, the child uses the model's custom node and
	/// the sefira is left unchanged.
	/// </summary>
	public override ChildCreatureModel MakeChildCreature(UnitModel origin)
	{
		Sefira[] openedAreaList = PlayerModel.instance.GetOpenedAreaList();
		List<PassageObjectModel> list = new List<PassageObjectModel>();
		PassageObjectModel passageObjectModel = null;
		MapNode mapNode = null;
		for (int i = 0; i < openedAreaList.Length; i++)
		{
			foreach (PassageObjectModel passageObjectModel2 in openedAreaList[i].passageList)
			{
				if (passageObjectModel2.isActivate)
				{
					if (passageObjectModel2.GetPassageType() == PassageType.HORIZONTAL)
					{
						if (SefiraMapLayer.instance.GetPassageObject(passageObjectModel2) != null)
						{
							if (SefiraMapLayer.instance.GetPassageObject(passageObjectModel2).type != SpaceObjectType.HUBSHORT)
							{
								list.Add(passageObjectModel2);
							}
						}
					}
				}
			}
		}
		if (list.Count > 0)
		{
			passageObjectModel = list[UnityEngine.Random.Range(0, list.Count)];
		}
		else
		{
			Debug.Log("NodeSelction fail");
		}
		if (passageObjectModel != null)
		{
			MapNode[] nodeList = passageObjectModel.GetNodeList();
			mapNode = nodeList[UnityEngine.Random.Range(0, nodeList.Length)];
		}
		long num = this.model.AddChildCreatureModel();
		ChildCreatureModel childCreatureModel = this.model.GetChildCreatureModel(num);
		childCreatureModel.GetMovableNode().Assign(this.model.GetMovableNode());
		childCreatureModel.Unit.init = true;
		childCreatureModel.GetMovableNode().SetDirection(UnitDirection.LEFT);
		childCreatureModel.SetActivatedState(false);
		if (mapNode != null)
		{
			childCreatureModel.SetCurrentNode(mapNode);
			Sefira sefira = SefiraManager.instance.GetSefira(mapNode.GetAttachedPassage().GetSefiraName());
			this.model.sefira = sefira;
			this.model.sefiraNum = sefira.indexString;
		}
		else
		{
			childCreatureModel.SetCurrentNode(this.model.GetCustomNode());
		}
		childCreatureModel.SetActivatedState(true);
		childCreatureModel.Escape();
		return childCreatureModel;
	}

	public string GetSoundSrc(string key)
	{
		string empty = string.Empty;
		// Whether the lookup succeeds or not, the out value is returned as is.
		if (this.model.metaInfo.soundTable.TryGetValue(key, out empty))
		{
		}
		return empty;
	}

	public override SoundEffectPlayer MakeSound(string src)
	{
		string soundSrc = this.GetSoundSrc(src);
		// When the table has no sound for the key, nothing plays and the caller gets null.
		if (string.IsNullOrEmpty(soundSrc))
		{
			return null;
		}
		return SoundEffectPlayer.PlayOnce(soundSrc, this.model.Unit.transform.position);
	}
}
