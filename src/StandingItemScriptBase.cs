/*
 * Base behaviour for placed objects. Subclasses override hooks for ticks, breakdown, damage and
 * naming, while the base tracks a DEFAULT or BREAKDOWN state and a default max hp of 100. SetModel
 * must be called before anything reaches Movable or Passage, since both go through the model.
 * Helpers find eligible units on the same passage, test range and random chance, and check camera
 * distance.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class StandingItemScriptBase {
	public enum StandingItemState {
		DEFAULT,
		BREAKDOWN
	}

	/// <summary>
	/// Compared against a squared camera distance, so the radius is about 5.48 units.
	/// </summary>
	public const float soundDistDobule = 30f;

	public string name = string.Empty;

	protected StandingItemModel model;
	public int _maxHp = 100;

	protected StandingItemAnim _animScript = null;

	protected StandingItemState _state;

	protected float _defense;

	public StandingItemScriptBase() {
    }

	public virtual StandingItemModel Model {
		get { return model; }
	}

	public virtual MovableObjectNode Movable {
		get { return model.GetMovableNode();  }
	}
	public virtual PassageObjectModel Passage {
		get { return Movable.GetPassage(); }
	}

	public StandingItemState State {
		get { return _state; }
	}

	public int MaxHp {
		get { return _maxHp; }
	}

	public float Defense {
		get { return _defense; }
	}

	public void SetModel(StandingItemModel model) {
		this.model = model;
	}

	public virtual void OnNearUnitArrived(List<UnitModel> near) {

	}

	public virtual void Init() {
		_state = StandingItemState.DEFAULT;
	}

	public virtual void SetAnimScript(StandingItemAnim anim) {
		_animScript = anim;
	}

	public virtual List<UnitModel> GetNearUnit() {
		List<UnitModel> list = new List<UnitModel>();

		try {
			// Any null dereference in this block is caught below and logged, and the method then
			// returns null instead of an empty list, so callers must handle null.
			MovableObjectNode[] arrMovable = Passage.GetEnteredTargets(Movable);

			foreach (MovableObjectNode node in arrMovable) {
				UnitModel unit = node.GetUnit();
				// Skips itself, dead units, inactive agents, creatures that are not escaped or are
				// being suppressed, and every unit that is neither a worker nor a creature.
				// Duplicates are added once.
				if(unit == model) { continue; }
				if(unit.hp <= 0) { continue; }
				if(unit is WorkerModel) {
					if(unit is AgentModel && !((AgentModel)unit).activated) { continue; }
				}
				else if(unit is CreatureModel) {
					CreatureModel creature = (CreatureModel)unit;
					if(!creature.IsEscapedOnlyEscape()) { continue; }
					if(creature.state == CreatureState.SUPPRESSED || creature.state == CreatureState.SUPPRESSED_RETURN) { continue; }
				}
				else { continue; }

				if (!list.Contains(unit)) list.Add(unit);
			}
		}
		catch(NullReferenceException e) {
			Debug.LogError(e);
			return null;
		}
		
		return list;
	}

	public virtual bool IsInRange(UnitModel target, float range) {
		float rangeDouble = range * range;
		// Compares against range squared, matching StandingItemModel.CheckRange.
		return this.Movable.GetDistanceDouble(target.GetMovableNode()) <= rangeDouble;
	}

	public virtual bool CanTakePhsyicalDamage(UnitModel target) {
		return true;
	}

	public virtual bool IsAttackable() {
		return true;
	}

	public virtual void OnFixedUpdate(StandingItemModel model) {

	}

	public virtual void OnBreakDown() {
		_state = StandingItemState.BREAKDOWN;
	}

	public virtual bool OnIgnoreDamage(UnitModel attacker) {
		return false;
	}

	public virtual void OnDestroyStandingItem() {

	}

	public virtual void OnTakePhyisclaDamage(float damage) {

	}

	public virtual string GetName() {
		return name;
	}

	public virtual void SetName(string str) {
		name = str;
	}

	public virtual bool HasName() {
		return false;
	}

	public bool Prob(float value) {
		// value is a fraction from 0 to 1, so 0.3 passes about 30% of draws.
		float rnd = UnityEngine.Random.value;
		return rnd <= value;
	}

	public bool Prob(int value) {
		// The draw is 0 to 99 and the test is <, so 30 passes 30 of 100 draws and 0 never passes.
		int rnd = UnityEngine.Random.Range(0, 100); 
		return rnd < value;
	}

	public bool CheckCameraRange() {
		Vector3 camera = Camera.main.gameObject.transform.position;
		Vector3 target = Movable.GetCurrentViewPosition();
		// Only x and y are used, so camera depth does not affect the result.
		float x = camera.x - target.x;
		float y = camera.y - target.y;
		float calcDist = x * x + y * y;
		if (calcDist <= StandingItemScriptBase.soundDistDobule) { 
			return true;
		}
		return false;
	}

	public bool CheckCameraRange(float range)
	{
		Vector3 camera = Camera.main.gameObject.transform.position;
		Vector3 target = Movable.GetCurrentViewPosition();
		float x = camera.x - target.x;
		float y = camera.y - target.y;
		float calcDist = x * x + y * y;
		if (calcDist <= range * range)
		{
			return true;
		}
		return false;
	}

}
