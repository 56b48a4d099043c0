/*
 * Equipment-style creature: after each finished work the agent gets a heal buf, and possibly an
 * explosion buf whose chance grows with consecutive works.
 */
using UnityEngine;

public class BigTreeSap : CreatureBase
{
	private int explodeLevel = 1;

	private float explodeProb;

	private KitEquipCreatureAnim anim;

	public override void OnViewInit(CreatureUnit unit)
	{
		base.OnViewInit(unit);
		this.anim = (KitEquipCreatureAnim)unit.animTarget;
	}

	public override void OnStageStart()
	{
		base.OnStageStart();
		this.explodeLevel = 1;
	}

	public override void OnEnterRoom(UseSkill skill)
	{
		base.OnEnterRoom(skill);
		this.anim.OnEquip();
	}

	public override void OnReleaseWork(UseSkill skill)
	{
		base.OnReleaseWork(skill);
		this.anim.OnReturn();
	}

	public override void OnFinishWork(UseSkill skill)
	{
		base.OnFinishWork(skill);
		AgentModel agent = skill.agent;
		agent.AddUnitBuf(new BigTreeSapHeal(agent));
		// explodeLevel is 1 at stage start, so the successive chances are 0, 15, 30, 45, 60, then
		// 60 again. After an explosion the level is set to 0, and the increment below brings it
		// back to 1.
		int num = (this.explodeLevel - 1) * 15;
		if (num > 60)
		{
			num = 60;
		}
		// Invincible agents never receive the explosion buf, and they do not reset the count.
		if (this.Prob(num) && !agent.invincible)
		{
			agent.AddUnitBuf(new BigTreeSapBuf());
			this.explodeLevel = 0;
		}
		this.explodeLevel++;
	}
}
