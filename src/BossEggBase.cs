/*
 * While it has health, the egg periodically overloads up to four random containment units. It also
 * reports damage milestones and its destruction to the boss bird script given in SetBoss. SetBoss
 * starts the first skill timer, so it must be called before OnFixedUpdate runs that timer. When
 * damage pushes health below 70, 40 and 10 percent of max health, the egg calls back the boss.
 * Dropping below half health plays the half animation once.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class BossEggBase : BirdCreatureBase
{
	public enum EggType
	{
		SMALL,
		BIG,
		LONG
	}

	private const float _skillTimeMin = 60f;

	private const float _skillTimeMax = 120f;

	private const int _qliphothOverloadIsolateNum = 4;

	private const float _reflectFactor = 2f;

	private Timer skillTimer = new Timer();

	private bool halfActivated;

	private bool breakDown;

	private SoundEffectPlayer sep;

	private BossBird script;

	/// <summary>
	/// Counts the damage callbacks already sent, and this count sets the next health threshold.
	/// </summary>
	private int teleportCnt;

	private EggType type;

	private BossEggAnim _animScript;

	private HashSet<SefiraEnum> clearedBossMissions = new HashSet<SefiraEnum>();

	/// <summary>
	/// Each read draws a new delay between 60 and 120.
	/// </summary>
	private static float skillTime => UnityEngine.Random.Range(60f, 120f);

	public BossEggAnim animScript
	{
		get
		{
			if (_animScript == null)
			{
				_animScript = (Unit.animTarget as BossEggAnim);
			}
			return _animScript;
		}
	}

	public override void OnViewInit(CreatureUnit unit)
	{
		base.OnViewInit(unit);
		List<string> list = new List<string>();
		clearedBossMissions = new HashSet<SefiraEnum>();
		foreach (Mission clearedOrClosedBossMission in MissionManager.instance.GetClearedOrClosedBossMissions())
		{
			SefiraEnum sefira = clearedOrClosedBossMission.metaInfo.sefira;
			if (!clearedBossMissions.Contains(sefira))
			{
				// The two TIPERERTH entries are treated as one, so clearing either one marks both.
				if (sefira == SefiraEnum.TIPERERTH1 || sefira == SefiraEnum.TIPERERTH2)
				{
					clearedBossMissions.Add(SefiraEnum.TIPERERTH1);
					clearedBossMissions.Add(SefiraEnum.TIPERERTH2);
				}
				else
				{
					clearedBossMissions.Add(sefira);
				}
			}
		}
		list.Add(CreatureModel.regionName[0]);
		list.Add(CreatureModel.regionName[1]);
		using (List<string>.Enumerator enumerator = list.GetEnumerator())
		{
			while (enumerator.MoveNext())
			{
				string current = enumerator.Current;
				model.observeInfo.OnObserveRegion(current);
			}
		}
	}

	public void SetBoss(BossBird script)
	{
		this.script = script;
		skillTimer.StartTimer(skillTime);
	}

	public void SetType(EggType type)
	{
		this.type = type;
	}

	public override void OnFixedUpdate(CreatureModel creature)
	{
		if (IsEnabled())
		{
			base.OnFixedUpdate(creature);
			if (skillTimer.RunTimer())
			{
				skillTimer.StartTimer(skillTime);
				ActivateSkill();
			}
		}
	}

	private bool IsHostile(UnitModel unit)
	{
		CreatureModel creatureModel = unit as CreatureModel;
		if (unit == null)
		{
			return false;
		}
		if (unit == model)
		{
			return false;
		}
		if (creatureModel != null && creatureModel.script is BirdCreatureBase)
		{
			return false;
		}
		if (!unit.IsAttackTargetable())
		{
			return false;
		}
		return true;
	}

	public override bool OnAfterSuppressed()
	{
		return false;
	}

	private void ActivateSkill()
	{
		List<CreatureModel> list = new List<CreatureModel>();
		List<CreatureModel> list2 = new List<CreatureModel>();
		SefiraEnum currentActivatedSefira = SefiraBossManager.Instance.CurrentActivatedSefira;
		foreach (CreatureModel creature in CreatureManager.instance.GetCreatureList())
		{
			// A candidate must be outside the currently activated sefira, still contained and
			// workable, and not an equipment kit that already has an owner. It must also not have
			// one of three excluded metadata ids and must not already be overloaded.
			if (creature.sefira.sefiraEnum != currentActivatedSefira && !creature.IsEscaped() && creature.GetMaxWorkCount() != 0 && (creature.metaInfo.creatureKitType != CreatureKitType.EQUIP || creature.kitEquipOwner == null) && creature.metadataId != 300101 && creature.metadataId != 100024 && creature.metadataId != 300110 && !creature.isOverloaded)
			{
				list.Add(creature);
			}
		}
		// Picks up to four units with no repeats by removing each choice from the list. With only
		// two candidates, just two are overloaded.
		for (int i = 0; i < 4; i++)
		{
			if (list.Count == 0)
			{
				break;
			}
			int index = UnityEngine.Random.Range(0, list.Count);
			list2.Add(list[index]);
			list.RemoveAt(index);
		}
		using (List<CreatureModel>.Enumerator enumerator = list2.GetEnumerator())
		{
			while (enumerator.MoveNext())
			{
				CreatureModel current = enumerator.Current;
				// Each chosen unit is overloaded at the current qliphoth level for 60.
				current.ActivateOverload(CreatureOverloadManager.instance.GetQliphothOverloadLevel(), 60f, OverloadType.DEFAULT);
			}
		}
	}

	public override void OnTakeDamage(UnitModel actor, DamageInfo dmg, float value)
	{
		base.OnTakeDamage(actor, dmg, value);
		float num = model.hp / model.maxHp;
		if (!halfActivated && num < 0.5f)
		{
			halfActivated = true;
			ActivateAnimHalf();
		}
		// The threshold is 1 - 0.3*(teleportCnt+1), which gives 0.7, then 0.4, then 0.1. After
		// that it becomes -0.2, which health can never drop below. One hit advances at most one
		// step, so a hit that takes health from 100 to 30 out of 100 fires once, and the next hit
		// checks against 0.4.
		if (1.0 - 0.3 * (double)(teleportCnt + 1) > (double)num)
		{
			ActivateScript();
		}
	}

	public void ActivateAnimHalf()
	{
		animScript.OnHalf();
	}

	public void ActivateScript()
	{
		teleportCnt++;
		script.OnEggHalfDamage(this);
	}

	public override void OnSuppressed()
	{
		// breakDown makes the destruction handling run only once, even if suppression is reported
		// again.
		if (!breakDown)
		{
			breakDown = true;
			base.OnSuppressed();
			script.OnEggBreakDown(this);
			if (sep != null)
			{
				UnityEngine.Object.Destroy(sep.gameObject);
				sep = null;
			}
		}
	}

	public bool IsEnabled()
	{
		return model.hp > 0f;
	}
}
