/*
 * Drives an escaped Nothing creature's melee chase. Each tick, Execute ends the command if the
 * creature is no longer escaped, the target can't be attacked or isn't hostile, or the target has
 * left every passage. Otherwise it walks toward the target until the target is in front within 1.5
 * units, then stops and sends the Attack animation message. GiveDamage re-checks the same passage
 * and facing rules and, only in the LV1 form, strikes every hostile unit within 2 units of the
 * creature. Both paths share the Nothing script cached in OnInit.
 */
using System;
using UnityEngine;

public class AttackCommand_nothing : AttackCommand_creature
{
	public AttackCommand_nothing(UnitModel target) : base(target)
	{
	}

	public override void OnInit(CreatureModel creature, CreatureCommandQueue cmdQueue)
	{
		base.OnInit(creature, cmdQueue);
		// The cast throws InvalidCastException if the creature's script is not a Nothing, so this
		// command only fits that creature.
		this.script = (Nothing)creature.script;
	}

	private static int normalDamage_Lv1
	{
		get
		{
			// Unity's integer Range excludes the upper bound, so each hit deals 18 to 21.
			return UnityEngine.Random.Range(18, 22);
		}
	}

	public override void GiveDamage()
	{
		if (this.target.GetMovableNode().currentPassage == null)
		{
			return;
		}
		if (this.target.GetMovableNode().currentPassage != this.actor.GetMovableNode().currentPassage)
		{
			return;
		}
		// A target behind the creature, relative to its facing, is never hit; facing RIGHT at x 5,
		// a target at x 4 is skipped.
		if (this.actor.GetMovableNode().GetDirection() == UnitDirection.RIGHT)
		{
			if (this.target.GetCurrentViewPosition().x < this.actor.GetCurrentViewPosition().x)
			{
				return;
			}
		}
		else if (this.target.GetCurrentViewPosition().x > this.actor.GetCurrentViewPosition().x)
		{
			return;
		}
		// The main target only triggers the sweep; the loop then hits everyone within 2 units on
		// either side, including units behind the creature.
		if (Mathf.Abs(this.target.GetCurrentViewPosition().x - this.actor.GetCurrentViewPosition().x) < 2f && this.script.currentForm == Nothing.NothingForm.LV1)
		{
			foreach (object obj in this.actor.GetMovableNode().currentPassage.GetEnteredTargets(this.actor.GetMovableNode()))
			{
				MovableObjectNode movableObjectNode = (MovableObjectNode)obj;
				if (Mathf.Abs(movableObjectNode.GetCurrentViewPosition().x - this.actor.GetCurrentViewPosition().x) < 2f)
				{
					UnitModel unit = movableObjectNode.GetUnit();
					if (!(unit == null))
					{
						if (!(unit == this.actor))
						{
							if (unit.hp > 0f)
							{
								if (unit.IsAttackTargetable())
								{
									if (this.actor.IsHostile(unit))
									{
										unit.TakeDamage(this.actor, new DamageInfo(RwbpType.R, (float)AttackCommand_nothing.normalDamage_Lv1));
										DamageParticleEffect.Invoker(unit, RwbpType.R, this.actor);
									}
								}
							}
						}
					}
				}
			}
		}
	}

	public override void Execute()
	{
		if (this.actor.state != CreatureState.ESCAPE)
		{
			base.Finish();
			UnityEngine.Debug.Log("finish");
			return;
		}
		if (!this.target.IsAttackTargetable() || !this.actor.IsHostile(this.target))
		{
			base.Finish();
			UnityEngine.Debug.Log("finish");
			return;
		}
		if (this.target.GetMovableNode().GetPassage() == null)
		{
			base.Finish();
			UnityEngine.Debug.Log("finish");
			return;
		}
		// While the script reports an attack in progress, no movement or new attack is issued, so
		// the swing is not interrupted.
		if (this.script.IsAttacking())
		{
			return;
		}
		MovableObjectNode movableNode = this.actor.GetMovableNode();
		if (this.actor.GetMovableNode().currentPassage != this.target.GetMovableNode().currentPassage)
		{
			if (!movableNode.IsMoving())
			{
				movableNode.MoveToMovableNode(this.target.GetMovableNode(), false);
			}
			return;
		}
		if (this.actor.GetMovableNode().GetDirection() == UnitDirection.RIGHT)
		{
			if (this.target.GetCurrentViewPosition().x < this.actor.GetCurrentViewPosition().x)
			{
				if (!movableNode.IsMoving())
				{
					movableNode.MoveToMovableNode(this.target.GetMovableNode(), false);
				}
				return;
			}
		}
		else if (this.target.GetCurrentViewPosition().x > this.actor.GetCurrentViewPosition().x)
		{
			if (!movableNode.IsMoving())
			{
				movableNode.MoveToMovableNode(this.target.GetMovableNode(), false);
			}
			return;
		}
		// The attack starts only within 1.5 units in front; a farther target keeps being
		// approached, with a new move issued only once the node has stopped.
		if (Mathf.Abs(this.target.GetCurrentViewPosition().x - this.actor.GetCurrentViewPosition().x) < 1.5f)
		{
			movableNode.StopMoving();
			this.actor.SendAnimMessage("Attack");
		}
		else if (!movableNode.IsMoving())
		{
			movableNode.MoveToMovableNode(this.target.GetMovableNode(), false);
		}
	}

	private Nothing script;

	private const float splash = 1f;

	private const int normalDamageMin_Lv1 = 18;

	private const int normalDamageMax_Lv1 = 22;
}
