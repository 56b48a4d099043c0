using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

// Token: 0x02000540 RID: 1344
public class TastyBug : StandingItemScriptBase
{
	// Token: 0x06002ED1 RID: 11985 RVA: 0x002FAC77 File Offset: 0x002F8E77
	public void SetEvent(BugsForFoodEvent bff)
	{
		this.randomEvent = bff;
		this.animScript = (this.model.unit.anim as TastyBugAnim);
		this.animScript.SetScript(this);
		// The second child of the canvas must have a Text component.
		this.textUI = this.model.unit.canvas.transform.GetChild(1).GetComponent<Text>();
	}

	// Token: 0x06002ED2 RID: 11986 RVA: 0x002FACB7 File Offset: 0x002F8EB7
	public override bool CanTakePhsyicalDamage(UnitModel target)
	{
		return this.model.hp > 0f;
	}

	// Token: 0x06002ED3 RID: 11987 RVA: 0x00046C99 File Offset: 0x00044E99
	public override bool IsAttackable()
	{
		return false;
	}

	// Token: 0x06002ED4 RID: 11988 RVA: 0x002FACCA File Offset: 0x002F8ECA
	public bool IsActive()
	{
		return this._bugState == TastyBug.BugState.ACTIVED;
	}

	// Token: 0x06002ED5 RID: 11989 RVA: 0x002FACD5 File Offset: 0x002F8ED5
	public override void Init()
	{
		this.model.SetSpeedMult(0.2f);
		base.Init();
	}

	// Token: 0x06002ED6 RID: 11990 RVA: 0x002FACED File Offset: 0x002F8EED
	public void SetActive(bool state)
	{
		if (state)
		{
			this._bugState = TastyBug.BugState.ACTIVED;
			return;
		}
		this._bugState = TastyBug.BugState.DEACTIVATED;
	}

	// Token: 0x06002ED7 RID: 11991 RVA: 0x002FAD07 File Offset: 0x002F8F07
	public override void OnFixedUpdate(StandingItemModel model)
	{
		// Once the delay ends, the bug turns on; until then it, and any dead bug, does nothing.
		if (this.enableDelay.started && this.enableDelay.RunTimer())
		{
			this.AppearEffect();
			this.appearEffectMake = false;
			this.OnEnable();
		}
		if (this._bugState != TastyBug.BugState.ACTIVED)
		{
			return;
		}
		if (model.hp <= 0f)
		{
			return;
		}
		// Touching any valid target within 0.4 costs the bug 10 R damage every fixed step.
		if (this.CheckInRange())
		{
			model.TakeDamage(new DamageInfo(RwbpType.R, 10f));
		}
		this.moveTimer.RunTimer();
	}

	// Token: 0x06002ED8 RID: 11992 RVA: 0x002FAD48 File Offset: 0x002F8F48
	public void DelayedEnable(float delay)
	{
		this.appearEffectMake = true;
		this.model.Reset();
		this.enableDelay.StartTimer(delay);
		// The node list is added to on every call and never cleared, so repeat calls pile up
		// duplicates; nodes far to the right or left are then picked more often.
		this.nodeList.AddRange(Passage.GetNodeList());
		this.nodeList.Sort(new Comparison<MapNode>(MapNode.CompareByX));
	}

	// Token: 0x06002ED9 RID: 11993 RVA: 0x002FAD98 File Offset: 0x002F8F98
	public void ReadyToMove()
	{
		this.moveTimer.SetEndCmd(new Timer.OnTimerRunningEnd(this.MoveAround));
		this.moveTimer.StartTimer(UnityEngine.Random.Range(0.2f, 0.5f));
	}

	// Token: 0x06002EDA RID: 11994 RVA: 0x002FADC8 File Offset: 0x002F8FC8
	public void MoveAround()
	{
		MapNode mapNode = base.Movable.GetCurrentNode();
		// The current node is read and then replaced at once; the target is a random node of the
		// whole map.
		mapNode = this.nodeList[UnityEngine.Random.Range(0, this.nodeList.Count)];
		this.model.MoveToNode(mapNode, new StandingCommand.OnCommandEnd(this.ReadyToMove));
	}

	// Token: 0x06002EDB RID: 11995 RVA: 0x002FAE15 File Offset: 0x002F9015
	public override void OnBreakDown()
	{
		// The guard makes the death effects run only once, even if breakdown is reported again.
		if (this._alive == TastyBug.BugAlive.DEAD)
		{
			return;
		}
		this._alive = TastyBug.BugAlive.DEAD;
		// Heals before the unit is torn down, while its position is still valid.
		this.HealInRange();
		base.OnBreakDown();
		if (this.animScript != null && this.animScript.click != null)
		{
			this.animScript.click.SetActive(false);
		}
		if (this.defaultSound != null && this.defaultSound.src.isPlaying)
		{
			this.defaultSound.Stop();
		}
		this.model.StopCommand();
		this.animScript.Dead();
		this.model.unit.canvas.gameObject.SetActive(false);
		this.randomEvent.DisableBugs(this);
	}

	// Token: 0x06002EDC RID: 11996 RVA: 0x00002FF8 File Offset: 0x000011F8
	private void AppearEffect()
	{
	}

	// Token: 0x06002EDD RID: 11997 RVA: 0x002FAE54 File Offset: 0x002F9054
	public void OnEnable()
	{
		this.SetActive(true);
		this.animScript.center.gameObject.SetActive(true);
		this._state = StandingItemScriptBase.StandingItemState.DEFAULT;
		this.defaultSound = SoundEffectPlayer.Play(TastyBug.sound_default, this.model.unit.gameObject.transform, 0.5f);
		if (UnityEngine.Random.value < 0.5f)
		{
			base.Movable.SetDirection(UnitDirection.LEFT);
		}
		else
		{
			base.Movable.SetDirection(UnitDirection.RIGHT);
		}
		this.ReadyToMove();
	}

	// Token: 0x06002EDE RID: 11998 RVA: 0x002FAEDE File Offset: 0x002F90DE
	public TastyBug.BugType Type()
	{
		return this._type;
	}

	// Token: 0x06002EDF RID: 11999 RVA: 0x002FAEE6 File Offset: 0x002F90E6
	public void SetType(TastyBug.BugType type)
	{
		this._type = type;
	}

	// Token: 0x06002EE0 RID: 12000 RVA: 0x002FAEF0 File Offset: 0x002F90F0
	public bool CanRangeInCamera()
	{
		Vector3 position = Camera.main.gameObject.transform.position;
		Vector3 currentViewPosition = base.Movable.GetCurrentViewPosition();
		float dx = position.x - currentViewPosition.x;
		float dy = position.y - currentViewPosition.y;
		// Compares squared distance, so bugs within √30 ≈ 5.48 units of the camera are heard.
		return dx * dx + dy * dy <= 30f;
	}

	// Token: 0x06002EE1 RID: 12001 RVA: 0x002FAF48 File Offset: 0x002F9148
	public void HealInRange()
	{
		List<MovableObjectNode> list = new List<MovableObjectNode>();
		list.AddRange(Passage.GetEnteredTargets(base.Movable));
		for (int i = 0; i < list.Count; i++)
		{
			UnitModel unit = list[i].GetUnit();
			if (unit.hp <= 0f)
			{
				continue;
			}
			if (unit is StandingItemModel)
			{
				if ((unit as StandingItemModel).script is HordeOfBugsScript)
				{
					continue;
				}
				if ((unit as StandingItemModel).script is TastyBug)
				{
					continue;
				}
				if ((unit as StandingItemModel).script is ChopLeg)
				{
					continue;
				}
				if ((unit as StandingItemModel).script is CircusTent)
				{
					continue;
				}
				if (this.CheckDistance(unit) <= 0.5f)
				{
					// Items and escaped creatures gain 18 HP, capped at max HP.
					if (unit.hp + 18f > unit.maxHp)
					{
						unit.hp = unit.maxHp;
					}
					else
					{
						unit.hp += 18f;
					}
				}
			}
			else if (unit is WorkerModel)
			{
				if (unit is AgentModel && !(unit as AgentModel).activated)
				{
					continue;
				}
				// Workers within 0.5 gain 12 HP but also take 6 W damage.
				if (this.CheckDistance(unit) <= 0.5f)
				{
					(unit as WorkerModel).RecoverHP(12f);
					unit.TakeDamage(new DamageInfo(RwbpType.W, 6f));
				}
			}
			else if (unit is CreatureModel)
			{
				if (!(unit as CreatureModel).IsEscapedOnlyEscape())
				{
					continue;
				}
				if (this.CheckDistance(unit) <= 0.5f)
				{
					if (unit.hp + 18f > unit.maxHp)
					{
						unit.hp = unit.maxHp;
					}
					else
					{
						unit.hp += 18f;
					}
				}
			}
		}
	}

	// Token: 0x06002EE2 RID: 12002 RVA: 0x002FB100 File Offset: 0x002F9300
	public bool CheckInRange()
	{
		List<MovableObjectNode> list = new List<MovableObjectNode>();
		list.AddRange(Passage.GetEnteredTargets(base.Movable));
		for (int i = 0; i < list.Count; i++)
		{
			UnitModel unit = list[i].GetUnit();
			if (unit.hp <= 0f)
			{
				continue;
			}
			if (unit is StandingItemModel)
			{
				if ((unit as StandingItemModel).script is HordeOfBugsScript)
				{
					continue;
				}
				if ((unit as StandingItemModel).script is TastyBug)
				{
					continue;
				}
				if ((unit as StandingItemModel).script is ChopLeg)
				{
					continue;
				}
				if ((unit as StandingItemModel).script is CircusTent)
				{
					continue;
				}
			}
			else if (unit is WorkerModel)
			{
				if (unit is AgentModel && !(unit as AgentModel).activated)
				{
					continue;
				}
				WorkerModel workerModel = unit as WorkerModel;
				if (workerModel.IsDead())
				{
					continue;
				}
			}
			else if (unit is CreatureModel && !(unit as CreatureModel).IsEscapedOnlyEscape())
			{
				continue;
			}
			if (this.CheckDistance(unit) <= 0.4f)
			{
				return true;
			}
		}
		return false;
	}

	// Token: 0x06002EE3 RID: 12003 RVA: 0x002FB228 File Offset: 0x002F9428
	public float CheckDistance(UnitModel target)
	{
		float result = 0f;
		Vector3 currentViewPosition = target.GetMovableNode().GetCurrentViewPosition();
		// Only horizontal distance counts, so units on another floor at the same x still count as
		// in range.
		result = Math.Abs(currentViewPosition.x - this.model.GetCurrentViewPosition().x);
		return result;
	}

	// Token: 0x04004966 RID: 18790
	private TastyBug.BugType _type;

	// Token: 0x04004967 RID: 18791
	private TastyBug.BugState _bugState = TastyBug.BugState.DEACTIVATED;

	// Token: 0x04004968 RID: 18792
	private TastyBug.BugAlive _alive = TastyBug.BugAlive.ALIVE;

	// Token: 0x04004969 RID: 18793
	public BugsForFoodEvent randomEvent;

	// Token: 0x0400496A RID: 18794
	public TastyBugAnim animScript;

	// Token: 0x0400496B RID: 18795
	public Text textUI;

	// Token: 0x0400496C RID: 18796
	public SoundEffectPlayer defaultSound;

	// Token: 0x0400496D RID: 18797
	public Timer enableDelay = new Timer();

	// Token: 0x0400496E RID: 18798
	public Timer moveTimer = new Timer();

	// Token: 0x0400496F RID: 18799
	public List<MapNode> nodeList = new List<MapNode>();

	// Token: 0x04004970 RID: 18800
	public const float defaultMoveFreq = 0f;

	// Token: 0x04004971 RID: 18801
	public const float eatRange = 0.4f;

	// Token: 0x04004972 RID: 18802
	public const float healRange = 0.5f;

	// Token: 0x04004973 RID: 18803
	public const float speed = 0.2f;

	// Token: 0x04004974 RID: 18804
	public const float volume = 0.5f;

	// Token: 0x04004975 RID: 18805
	public const int mentalDamage = 6;

	// Token: 0x04004976 RID: 18806
	public const int workerHeal = 12;

	// Token: 0x04004977 RID: 18807
	public const int creatureHeal = 18;

	// Token: 0x04004978 RID: 18808
	public const int itemHeal = 18;

	// Token: 0x04004979 RID: 18809
	public const string sound_default = "RandomEvent/TastyBugs/TastyBug_Default";

	// Token: 0x0400497A RID: 18810
	private bool appearEffectMake = false;

	// Token: 0x02000541 RID: 1345
	public enum BugAlive
	{
		// Token: 0x0400497C RID: 18812
		ALIVE,
		// Token: 0x0400497D RID: 18813
		DEAD
	}

	// Token: 0x02000542 RID: 1346
	public enum BugState
	{
		// Token: 0x0400497F RID: 18815
		ACTIVED,
		// Token: 0x04004980 RID: 18816
		DEACTIVATED
	}

	// Token: 0x02000543 RID: 1347
	public enum BugType
	{
		// Token: 0x04004982 RID: 18818
		A,
		// Token: 0x04004983 RID: 18819
		B
	}
}
