/*
 * Runs a creature that transforms and escapes after its qliphoth counter activates, chases the
 * nearest encountered worker and attacks until it kills someone, then walks back to its room. A
 * small state machine records what it is doing. The escape tick chooses and changes targets, while
 * animation events call DecideStep, GiveDamage and EndAttack to continue a chase, apply hits and
 * finish an attack. A kill sets _gainFood, and EndAttack then switches to RETURNING, whose arrival
 * suppresses the creature and arms the return timer.
 */
using UnityEngine;
using System.Collections.Generic;

public class Ppodae : CreatureBase
{
	const RwbpType _DMG_TYPE = RwbpType.R;
	const float _DMG_MIN = 3;
	const float _DMG_MAX = 4;
	
	const float _ATK_RANGE = 4;
	const float _SPEED_MOVEMENT = 3;
	
	const float _TIME_TRANSFORM = 1;
	
	private enum PpodaeState {
		FOLLOWING,		// Following worker
		ATTACKING,		// Attacking worker
		NONE,			// Nothing to do
		RETURNING,		// Go back to a room this creature lives
		DEAD			// Dead
	}
	
	private PpodaeAnim _animScript;
	
	private WorkerModel _attackTarget;
	/// <summary>
	/// Damage taken while chasing the current target; it forces a retarget once it reaches 20 and
	/// is then cleared.
	/// </summary>
	private float _accumulatedDmg;
	private bool _gainFood ;
	private PpodaeState _curState;
	private Timer _transformTimer = new Timer();

	/// <summary>
	/// Reading this property has side effects: it may reset _accumulatedDmg or clear _attackTarget.
	/// UniqueEscape reads it once per tick for that reason.
	/// </summary>
	private bool _targetChangeCondition
	{
		get
		{
			if(_attackTarget == null)
			{
				return false;
			}
			
			// Took enough accumulated damage
			if(_accumulatedDmg >= 20)
			{
				_accumulatedDmg = 0;
				return true;
			}
			
			// Target has dead
			if(!_gainFood && _attackTarget.IsDead())
			{
				_attackTarget = null;
				return true;
			}
			
			// Target became unpassable agent
			if(_attackTarget is AgentModel)
			{
				AgentModel am = _attackTarget as AgentModel;
				AgentAIState state = am.GetState();
				// An agent that can no longer be controlled or has started working is dropped as a
				// target.
				if(am.GetState() == AgentAIState.CANNOT_CONTROLL || am.currentSkill != null)
				{
					_attackTarget = null;
					return true;
				}
			}
			return false;
		}
	}
	
	private bool _targetArriveCondition
	{
		get
		{
			bool _targetArrived = false;
			if(_attackTarget != null)
			{
				PassageObjectModel tgtPassage = _attackTarget.GetMovableNode().currentPassage;
				PassageObjectModel myPassage = model.GetMovableNode().currentPassage;
				if(myPassage != null && tgtPassage != null
					&& myPassage == tgtPassage)
				{
					// The target counts as reached only in the same corridor and within 4 units on
					// either side.
					_targetArrived = IsInRange(_attackTarget, UnitDirection.OTHER, _ATK_RANGE);
				}
			}
			return _targetArrived;
		}
	}
	
	public override void ParamInit() {
		base.ParamInit();
		_transformTimer.StopTimer();

		_attackTarget = null;
		_gainFood = false;
		_curState = PpodaeState.NONE;
		_accumulatedDmg = 0;
	}
	
	public override void OnViewInit(CreatureUnit unit) {
		base.OnViewInit(unit);
		
		_animScript = model.Unit.animTarget as PpodaeAnim;
		_animScript.handler.SetNextStateEvent(DecideStep);
		_animScript.handler.SetDamageEvent(GiveDamage);
		_animScript.handler.SetAttackEndEvent(EndAttack);

		SetState(PpodaeState.NONE);
	}

	public override void OnStageStart() {
		base.OnStageStart();
		ParamInit();
	}
	public override void OnStageEnd() {
		base.OnStageEnd();
		ParamInit();
	}
	public override void OnEnterRoom(UseSkill skill) {
		base.OnEnterRoom(skill);
		// Any work other than id 1 has a 50% chance, through Prob(50), of lowering the counter.
		if(skill.skillTypeInfo.id !=1 && Prob(50))
		{
			model.SubQliphothCounter();
		}
		_animScript.NormalPpodae.SetTrigger("Bark");
	}
	public override void OnReleaseWork(UseSkill skill) {
		base.OnReleaseWork(skill);
		if(model.GetFeelingState() == CreatureFeelingState.BAD)
		{
			model.SubQliphothCounter();
		}
	}
	public override void ActivateQliphothCounter() {
		base.ActivateQliphothCounter();
		
		// The escape waits for the one-unit transform timer; OnFixedUpdate calls Escape on the
		// tick when RunTimer reports true.
		_transformTimer.StartTimer(_TIME_TRANSFORM);
		_animScript.Transmute(true);
	}

	public override void OnFixedUpdate (CreatureModel creature) {
		base.OnFixedUpdate(creature);
		
		if(_transformTimer.RunTimer()) {
			Escape();
		}
	}
	public override void Escape() {
		base.Escape();
		
		model.Escape();
		// Move to a roaming point
		movable.MoveToNode(MapGraph.instance.GetCreatureRoamingPoint(), false);
		
		// Also restored by EndAttack, because entering ATTACKING sets movement to 0.
		model.movementScale = _SPEED_MOVEMENT;
	}
	
	public override void UniqueEscape() {
		base.UniqueEscape();
		
		// The creature does nothing outside a corridor or inside an isolated room, and while
		// RETURNING it ignores workers.
		if(movable.currentPassage == null || movable.currentPassage.IsIsolate()) { return; }
		
		if(_curState != PpodaeState.RETURNING)
		{
			// A new target is picked only when there is none and some worker has been encountered.
			if(_attackTarget == null && model.GetNearWorkerEncounted().Count > 0) 
			{
				model.ClearCommand();
				Move();
			}
			
			if(_targetChangeCondition)
			{
				Stop();
				SetState(PpodaeState.FOLLOWING);
				return;
			}
			
			if(_targetArriveCondition)
			{
				if(_curState == PpodaeState.FOLLOWING)
				{
					movable.StopMoving();
					model.ClearCommand();
				}
				SetState(PpodaeState.ATTACKING);
			}
		}
	}

	public override float GetDamageFactor (UnitModel target, DamageInfo damage) {
		// Returns a factor of 0 while the creature is returning, and 1 otherwise.
		return _curState == PpodaeState.RETURNING ? 0 : 1;
	}
	
	public override void OnTakeDamage(UnitModel actor, DamageInfo dmg, float value) {
		base.OnTakeDamage(actor, dmg, value);
		// Damage that brings hp to 0 or lower is not counted.
		if(model.hp > 0)
		{
			_accumulatedDmg += value;
		}
	}
	
	public override void OnSuppressed() {
		base.OnSuppressed();
		model.ClearCommand();
		SetState(PpodaeState.NONE);
	}
	
	public override void OnReturn() {
		model.ResetQliphothCounter();
		_animScript.Transmute(false);
		ParamInit();
	}
	
	private void Stop() {
		model.ClearCommand();
		movable.StopMoving();
		
		_animScript.animator.SetBool("Move", false);
	}
	
	private void Move() {
		// if there is any agents around, trace the closest agent. Otherwise, pick a random roaming spot.
		List<WorkerModel> candidates = model.GetNearWorkerEncounted();
		if(candidates.Count > 0) {
			// A very large start value, so the first worker's distance is always shorter.
			float shortestDistance = 1.7014117e+38f;
			foreach(WorkerModel worker in candidates) {
				float dist = Mathf.Abs((movable as CreatureMovableObjectNode).GetCurrentViewPosition().x - worker.GetCurrentViewPosition().x);
				if(dist < shortestDistance) {
					shortestDistance = dist;
					_attackTarget = worker;
				}
			}
			
			model.MoveToMovable(_attackTarget.GetMovableNode());
		}
		else {
			// With no workers nearby it roams, and setting Move as the end command chains another
			// roaming step or a chase when the creature arrives.
			model.MoveToNode(MapGraph.instance.GetRoamingNodeByRandom());
			model.GetCreatureCurrentCmd().SetEndCommand(Move);
		}
	}
	
	private void ReturnHome() {
		model.MoveToNode(model.GetCustomNode());
	}
	
	
	private void DecideStep() {
		switch(_curState) {
		case PpodaeState.FOLLOWING:
			Move();
			break;
		case PpodaeState.ATTACKING:
			if(IsInRange(_attackTarget, UnitDirection.OTHER, _ATK_RANGE)){
				movable.StopMoving();
				// Faces RIGHT only when the target is strictly to the right; an equal x gives
				// LEFT.
				movable.SetDirection((!((_attackTarget.GetCurrentViewPosition().x - (movable as CreatureMovableObjectNode).GetCurrentViewPosition().x) > 0)) ? UnitDirection.LEFT : UnitDirection.RIGHT);
			}
			else {
				SetState(PpodaeState.FOLLOWING);
				model.MoveToMovable(_attackTarget.GetMovableNode());
			}
			break;
		}
	}
	
	private void GiveDamage() {
		if(movable == null) { return; }
		if(movable.currentPassage == null) { return; }
		MovableObjectNode[] tgts = model.GetMovableNode().currentPassage.GetEnteredTargetsAsArray();
		for( int i = 0; i < tgts.Length; i++ ) {
			if(tgts[i].GetUnit() is WorkerModel) {
				WorkerModel target = tgts[i].GetUnit() as WorkerModel;
				// Hits every worker in the corridor within 5.5 units in front of the current
				// facing, not only the chosen target.
				if(IsInRange(target, model.GetDirection(), _ATK_RANGE + 1.5f)) {
					// The float overload of Random.Range includes both ends, so each hit deals 3
					// to 4.
					target.TakeDamage(model, new DamageInfo(_DMG_TYPE, Random.Range(_DMG_MIN, _DMG_MAX)));
					if(target.IsDead()) {
						ExplodeGutEffect ef = null;
						WorkerUnit wu = target.GetWorkerUnit();
						if (wu == null)
						{
							return;
						}
						if(ExplodeGutManager.instance.MakeEffects(wu.gameObject.transform.position, ref ef)) {
							ef.particleCount = Random.Range(3, 9);
							ef.ground = target.GetMovableNode().GetCurrentViewPosition().y;
							float en = 0f;
							float ex = 0f;
							ef.SetEffectSize(1f);
							ef.Shoot(ExplodeGutEffect.Directional.CENTRAL, null);
							if(target.GetMovableNode().GetPassage() != null)
							{
								target.GetMovableNode().GetPassage().GetVerticalRange(ref en, ref ex);
								ef.SetCurrentPassage(target.GetMovableNode().GetPassage());
							}
						}
						SoundEffectPlayer.PlayOnce("creature/Ppodae/Censored1", wu.transform.position);
						// Hides the victim's unit and marks a meal, so EndAttack will send the
						// creature home.
						wu.gameObject.SetActive(false);
						
						_gainFood = true;
					} // if(target.IsDead)
				} // if(IsInRange)
			} // if(tgts[i].GetUnit() is WorkerModel
		} // for( int i = 0; i < tgts.Length; i++
	} // private void GiveDamage()
	
	private bool IsInRange(WorkerModel wm, UnitDirection direction, float range) {
		float scale = (movable as CreatureMovableObjectNode).currentScale;
		// Target should be located in the front of the object
		float x = (movable as CreatureMovableObjectNode).GetCurrentViewPosition().x;
		float x2 = wm.GetCurrentViewPosition().x;
		float dx = float.MaxValue;
		switch(direction){
		case UnitDirection.OTHER:
			// OTHER accepts either side. LEFT needs the target at or to the left: at x 10 with a
			// target at 7 and scale 1, LEFT gives 3, which is within 4, while RIGHT gives -3 and
			// fails. Any other direction keeps MaxValue and fails.
			dx = Mathf.Abs(x - x2)/scale;
			break;
		case UnitDirection.LEFT:
			dx = (x - x2)/scale;
			break;
		case UnitDirection.RIGHT:
			dx = (x2 - x)/scale;
			break;
		}
		return (dx >= 0) && (dx <= range);
	}
	
	private void EndAttack() {
		if(_gainFood) {
			SetState(PpodaeState.RETURNING);
		}
		
		model.movementScale = _SPEED_MOVEMENT;
	}
	
	private void SetState(PpodaeState state) {
		switch(state) {
		case PpodaeState.FOLLOWING:
			_animScript.animator.SetBool("Move", true);
			_animScript.animator.SetBool("Attack", false);
			break;
		case PpodaeState.ATTACKING:
			_animScript.animator.SetBool("Move", false);
			model.movementScale = 0;
			_animScript.animator.SetBool("Attack", true);
			break;
		case PpodaeState.RETURNING:
			_animScript.Transmute(false);
			_animScript.animator.SetBool("Return", true);
			model.MoveToNode(model.GetRoomNode());
			// Runs on arrival at the room: it clears the return animation, suppresses the creature
			// and sets the return timer to 10.
			model.GetCurrentCommand().SetEndCommand(()=>{
				_animScript.animator.SetBool("Return", false);
				model.Suppressed();
				model.suppressReturnTimer = 10;
			});
			break;
		}
		// NONE and DEAD change only the recorded state and leave the animator untouched.
		_curState = state;
	}
}
