/*
 * Shelters the worker during work. On entering the room, the agent becomes invincible and
 * untargetable, loses any QUEENBEE_SPORE buff, and two timers start. While work runs, one timer
 * restores 8 HP and 8 sanity every 5 seconds. The other waits 30 seconds, then every 5 seconds
 * sets a random creature's qliphoth counter to zero. Releasing work lifts the protection and stops
 * both timers.
 */
using UnityEngine;
using System.Collections.Generic;

public class Shelter : CreatureBase
{
	private const float qliphothZeroCycleTime = 5;
	private const float qliphothZeroStartTime = 30;

	private float hpRecovery = 8;
	private float mentalRecovery = 8;

	private float recoverTime = 5;
	private Timer recoverTimer = new Timer();

	private Timer qliphothZeroTimer = new Timer();

	public Shelter() : base()
	{

	}

	public override void OnStageStart()
	{
		base.OnStageStart();
		CreatureUnit creatureUnit = model.Unit;
		if(creatureUnit != null && creatureUnit.room != null)
		{
			creatureUnit.room.RoomSpriteRenderer.sprite = Resources.Load<Sprite>("Sprites/CreatureSprite/KitCreature/Shelter/Shelter");
		}
	}

	public override void OnEnterRoom(UseSkill skill)
	{
		base.OnEnterRoom(skill);
		skill.agent.SetInvincible(true);
		skill.agent.cannotBeAttackTargetable = true;
		recoverTimer.StartTimer(recoverTime);
		qliphothZeroTimer.StartTimer(qliphothZeroStartTime);

		var spore = skill.agent.GetUnitBufByType(UnitBufType.QUEENBEE_SPORE);
		if(spore != null)
		{
			skill.agent.RemoveUnitBuf(spore);
		}
	}

	public override void OnFixedUpdateInSkill(UseSkill skill)
	{
		base.OnFixedUpdateInSkill(skill);
		if(recoverTimer.RunTimer())
		{
			recoverTimer.StartTimer(recoverTime);
			skill.agent.RecoverHP(hpRecovery);
			skill.agent.RecoverMental(mentalRecovery);
		}
		if(qliphothZeroTimer.RunTimer())
		{
			qliphothZeroTimer.StartTimer(qliphothZeroCycleTime);
			List<CreatureModel> qliphothList = new List<CreatureModel>();
			foreach(var creature in CreatureManager.instance.GetCreatureList())
			{
				// Creatures already at zero, or with no counter maximum, are skipped, so the
				// chosen creature always drops from a positive value.
				if(creature.qliphothCounter > 0 && creature.script.GetQliphothCounterMax() > 0)
				{
					qliphothList.Add(creature);
				}
			}
			if(qliphothList.Count > 0)
			{
				// Integer Random.Range excludes its upper bound, so the index stays within 0 to
				// Count-1.
				qliphothList[Random.Range(0, qliphothList.Count)].SetQliphothCounter(0);
			}
		}
	}

	public override void OnReleaseWork(UseSkill skill)
	{
		base.OnReleaseWork(skill);
		skill.agent.cannotBeAttackTargetable = false;
		skill.agent.SetInvincible(false);
		recoverTimer.StopTimer();
		qliphothZeroTimer.StopTimer();
	}

	public override void RoomSpriteInit()
	{
		base.RoomSpriteInit();
		Unit.room.SkillFilter.specialAnimKey = "Display";
		Unit.room.SkillFilter.transform.localScale = new Vector3(1.3f, 1.3f, 1);
		Unit.room.SkillFilter.hasSpecialAnimKey = true;
		Unit.room.SkillFilter.Activated = true;
	}

}
