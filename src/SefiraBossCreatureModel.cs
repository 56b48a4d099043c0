/*
 * Boss creature that starts in the escaped state under the escaped-creature faction and runs its
 * own per-tick sequence: animation, weapon, buffs, queued commands, script hooks, then movement.
 */
using UnityEngine;

public class SefiraBossCreatureModel : CreatureModel {
	private SefiraBossBase _sefiraBoss;
	public float speed;

	public SefiraBossCreatureModel(long instanceId) : base(instanceId) {
		state = CreatureState.ESCAPE;
		
		SetFaction(FactionTypeList.StandardFaction.EscapedCreature);
	}

	public SefiraBossBase SefiraBoss {
		get { return _sefiraBoss; }
		private set { _sefiraBoss = value; }
	}

	public void SetSefiraBoss(SefiraBossBase sefiraBoss) {
		this.SefiraBoss = sefiraBoss;
	}

	public void OnDestroy() {
		ClearCommand();
		GetMovableNode().SetActive(false);
	}
	public override void OnFixedUpdate() {
		tempAnim.OnFixedUpdate();
		if(_equipment.weapon != null)
		{
			_equipment.weapon.OnFixedUpdate();
		}

		UpdateBufState();
		commandQueue.Execute(this);
		// When the script does not control movement itself, moving turns on the move animation and
		// standing still stops the animation target.
		if ( !(script.UniqueMoveControl()) ) {
			if (GetMovableNode().IsMoving())
			{
				this.SetMoveAnimState(true);
			}
			else if (this.pr != null && this.pr.animTarget != null)
			{
				this.pr.animTarget.StopMoving();
			}
		}

		// Script logic waits until management has started, but commands and movement still advance
		// before then.
		if (GameManager.currentGameManager.ManageStarted) {
			script.OnFixedUpdate(this);
		}

		// The speed field defaults to 0, so the boss stays in place until speed is set.
		movableNode.ProcessMoveNode(speed * this.movementScale * GetMovementScaleByBuf());
	}

	public override bool IsHostile(UnitModel target) {
		if(target is WorkerModel)
		{
			return true;
		}

		// This check comes before the auto-suppressable test, so ordeal creatures are never
		// hostile even when that test would pass.
		if (target is OrdealCreatureModel)
		{
			return false;
		}

		if (target is CreatureModel && (target as CreatureModel).script.IsAutoSuppressable())
		{
			return true;
		}

		return false;
	}

}
