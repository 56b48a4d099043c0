/*
 * Runs an escaping creature that jumps to a random open corridor, then repeatedly strikes the
 * farthest worker in its corridor and plays a gory death scene on workers it kills or panics. Work
 * results move its qliphoth counter, and activating that counter starts the escape animation,
 * whose success callback performs the jump. The animation script drives timing through public
 * callbacks: damage frames, attack end and death-scene end. Each victim is pushed into three
 * queues, and each queue is drained by one animation event code on that worker, so the sounds and
 * effects stay paired with the right body.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Porccu : CreatureBase
{
	private const int _qliphothMax = 2;
	private const int _temperCondInSkill = 3;
	private const int _temperCondMinInBattle = 3;
	private const int _temperCondMaxInBattle = 5;
	private const int _attackDmgMax = 8;
	private const int _attackDmgMin = 3;
	private const int _specialDmgMax = 24;
	private const int _specialDmgMin = 9;
	private const float _motionDelayTimeMax = 1f;
	private const float _motionDelayTimeMin = .5f;
	private const float _attackRangeFar = 5.5f;
	private const float _attackRangeNear = 3f;
	private const float _rangeMaxFar = 6f;
	private const float _rangeMinFar = 3.5f;
	private const float _rangeMaxNear = 4f;
	private const float _rangeMinNear = 0f;
	private const string _sound_Atk1 = "Atk1";
	private const string _sound_Atk2 = "Atk2";
	private const string _sound_Dead = "Dead";
	private const string _sound_DScene1 = "DScene1";
	private const string _sound_DScene2 = "DScene2";
	private const string _sound_Special = "Special";
	private const string _effect_src = "Effect/Creature/Porccu/";
	private const string _effect_boom = "PorccuAgentDeadEffect";
	private const string _effect_fountain = "PorccuBloodFountain";

	/// <summary>
	/// Agent caught during work; kept until animation event 0 or stage end calls
	/// KillWorkerInIsolate, which finishes it off.
	/// </summary>
	private AgentModel _dieInIsolate;
	private RwbpType attackType = RwbpType.W;
	private RwbpType specialType = RwbpType.W;
	private PorccuAnim _animScript;
	private Timer motionDelayTimer = new Timer();
	/// <summary>
	/// The three queues always receive the same workers in the same order; each is consumed by a
	/// different death-scene event, so one victim gets one scream, one burst and one fountain.
	/// </summary>
	private Queue<WorkerModel> _deadScene_1 = new Queue<WorkerModel>();
	private Queue<WorkerModel> _deadScene_2 = new Queue<WorkerModel>();
	private Queue<WorkerModel> _deadScene_3 = new Queue<WorkerModel>();

	private static int attackDmg
	{
		get
		{
			// The int overload of Random.Range excludes its upper bound, so the +1 makes the range
			// 3 to 8 inclusive.
			return Random.Range(_attackDmgMin, _attackDmgMax + 1);
		}
	}
	private static int specialDmg
	{
		get
		{
			return Random.Range(_specialDmgMin, _specialDmgMax + 1);
		}
	}
	private static float motionDelay
	{
		get
		{
			// The float overload includes both ends, giving a pause of 0.5 to 1.
			return Random.Range(_motionDelayTimeMin, _motionDelayTimeMax);
		}
	}
	public PorccuAnim animScript
	{
		get
		{
			if(_animScript == null)
			{
				_animScript = Unit.animTarget as PorccuAnim;
			}
			return _animScript;
		}
	}
	
	public override void ActivateQliphothCounter() {
		base.ActivateQliphothCounter();
		Escape();
	}
	public override bool CanTakeDamage(UnitModel attacker, DamageInfo dmg) {
		// The creature cannot be hurt while a death scene plays.
		if(IsInDeadScene())
		{
			return false;
		}
		if(attacker == null || dmg == null)
		{
			return base.CanTakeDamage(attacker, dmg);
		}
		// In the attacker's own corridor, a RabbitModel always gets through, while any other
		// attacker farther than 5.5 units is refused; attackers in other corridors fall through to
		// the base check.
		if(currentPassage == attacker.GetMovableNode().currentPassage)
		{
			if(attacker is RabbitModel)
			{
				return true;
			}
			else if(GetDistance(attacker) > _attackRangeFar)
			{
				return false;
			}
		}

        return base.CanTakeDamage(attacker, dmg);
	}
	public override void ParamInit()
	{
		base.ParamInit();
		animScript.Init();
		model.ResetQliphothCounter();
		_dieInIsolate = null;
		// Fresh queues drop any victims whose death-scene events never fired.
		_deadScene_1 = new Queue<WorkerModel>();
		_deadScene_2 = new Queue<WorkerModel>();
		_deadScene_3 = new Queue<WorkerModel>();
	}
	public override void OnViewInit(CreatureUnit unit) {
		base.OnViewInit(unit);
		animScript.SetScript(this);
		ParamInit();
	}
	
	public override bool OnAfterSuppressed() {
		return false;
	}
	public override void OnReturn() {
		base.OnReturn();
		ParamInit();
	}
	public override void OnStageStart() {
		base.OnStageStart();
	}
	public override void OnStageEnd() {
		base.OnStageEnd();
		KillWorkerInIsolate();
	}
	public override void OnReleaseWork(UseSkill skill) {
		base.OnReleaseWork(skill);
		// A bad result lowers the counter and a good one raises it; any other feeling state leaves
		// it unchanged.
		if(model.GetFeelingState() == CreatureFeelingState.BAD)
		{
			model.SubQliphothCounter();
		}
		else if(model.GetFeelingState() == CreatureFeelingState.GOOD)
		{
			model.AddQliphothCounter();
		}
	}
	public override void OnSkillGoalComplete(UseSkill skill)
	{
		base.OnSkillGoalComplete(skill);
		// An agent with temperance 3 or lower who earns a good result is held in the room, marked
		// dead at once, and the death scene starts; invincible agents are spared.
		if(skill.agent.temperanceLevel <= _temperCondInSkill && 
			skill.GetCurrentFeelingState() == CreatureFeelingState.GOOD && 
			!skill.agent.invincible)
		{
			_dieInIsolate = skill.agent;
			skill.PauseWorking();
			_dieInIsolate.GetUnit().BlockMove();
			SetWorkerDeadScene(_dieInIsolate);
			SetDeadScene();
		}
	}
	public override void UniqueEscape() {
		base.UniqueEscape();
		// The escape tick does nothing once hp is 0, and it waits while the post-attack or
		// post-scene pause runs.
		if(model.hp <= 0)
		{
			return;
		}
		model.CheckNearWorkerEncounting();
		if(motionDelayTimer.started)
		{
			motionDelayTimer.RunTimer();
			return;
		}
		if(IsInDeadScene())
		{
			return;
		}
		if(IsAttacking())
		{
			return;
		}
		// needDir is false, so workers behind the creature count too; it turns toward the chosen
		// target before attacking.
		WorkerModel target = GetFarTarget(_attackRangeFar, 0, false);
		if(target != null)
		{
			bool IsNearMotion = false;
			// A target within 3 units gets the near attack, and anything up to 5.5 gets the far
			// one.
			if(GetDistance(target) <= _attackRangeNear)
			{
				IsNearMotion = true;
			}
			(movable as CreatureMovableObjectNode).SetDirection(GetTargetDirection(target));
			AttackStart(IsNearMotion);
		}
	}
	public override void Escape() {
		base.Escape();
		model.Escape();
		animScript.OnEscape();
	}
	public void OnEscapeSuccess()
	{
		Teleport();
	}
	private void Teleport() {
		MapNode target = NodeSelection();
		if(target == null)
		{
			Debug.Log("teleport failed");
			return;
		}
		model.SetCurrentNode(target);
		// The creature's area is reassigned to the one that owns the destination corridor, so the
		// area lookups match the new position.
		Sefira sefira = SefiraManager.instance.GetSefira(target.GetAttachedPassage().GetSefiraName());
		model.sefira = sefira;
		model.sefiraNum = sefira.indexString;
	}
	private MapNode NodeSelection() {
		List<MapNode> targets = GetNodes();
		if(targets.Count <= 0) {
			return null;
		}
		// The int overload of Random.Range excludes the count, so any index is valid.
		return targets[Random.Range(0, targets.Count)];
	}
	private List<MapNode> GetNodes() {
		List<MapNode> nodes = new List<MapNode>();
		foreach(PassageObjectModel passage in GetPassages())
		{
			MapNode node = passage.centerNode;
			if(node != null)
			{
				nodes.Add(node);
			}
		}
		return nodes;
	}
	/// <summary>
	/// Candidates are active horizontal corridors in opened areas that have a map object that is
	/// not HUBSHORT, excluding the corridor the creature is already in.
	/// </summary>
	private List<PassageObjectModel> GetPassages() {
		Sefira[] sefiras = PlayerModel.instance.GetOpenedAreaList();
		List<PassageObjectModel> passages = new List<PassageObjectModel>();
		for( int i = 0; i < sefiras.Length; i++ )
		{
			foreach(PassageObjectModel passage in sefiras[i].passageList)
			{
				if(!passage.isActivate)
				{
					continue;
				}
				if(passage.GetPassageType() != PassageType.HORIZONTAL)
				{
					continue;
				}
				if(SefiraMapLayer.instance.GetPassageObject(passage) == null)
				{
					continue;
				}
				if(SefiraMapLayer.instance.GetPassageObject(passage).type == SpaceObjectType.HUBSHORT)
				{
					continue;
				}
				if(passage == currentPassage)
				{
					continue;
				}
				passages.Add(passage);
			}
		}
		return passages;
	}
	
	private void SetDeadScene(bool near = false)
	{
		animScript.OnSetDeadScene(near);
	}
	public void OnDeadSceneEnd()
	{
		// The pause before the next attack starts only while escaped; a scene from work in the
		// room ends with no pause.
		if(model.IsEscaped())
		{
			motionDelayTimer.StartTimer(motionDelay);
		}
	}
	public void OnAttackDamageTimeCalled()
	{
		// The hit zone depends on the motion that is playing: the near motion hits 0 to 4 units
		// and the far motion hits 3.5 to 6. Only workers in front of the creature count here.
		bool near = IsAttackingNear();
		float rangeMax = near? _rangeMaxNear : _rangeMaxFar;
		float rangeMin = near? _rangeMinNear : _rangeMinFar;
		WorkerModel target = GetFarTarget(rangeMax, rangeMin);
		if(target != null)
		{
			// Temperance 3 or lower takes special damage of 9 to 24. Temperance 4 takes 3 to 8.
			// Temperance 5 or higher takes half of 3 to 8 with integer division, so a roll of 7
			// deals 3.
			if(target.temperanceLevel <= _temperCondInSkill)
			{
				target.TakeDamage(model, new DamageInfo(specialType, specialDmg));
				DamageParticleEffect part = DamageParticleEffect.Invoker(target, specialType, model);
			}
			else
			if(target.temperanceLevel < _temperCondMaxInBattle)
			{
				target.TakeDamage(model, new DamageInfo(attackType, attackDmg));
				DamageParticleEffect part = DamageParticleEffect.Invoker(target, attackType, model);
			}
			else
			{
				target.TakeDamage(model, new DamageInfo(attackType, attackDmg/2));
				DamageParticleEffect part = DamageParticleEffect.Invoker(target, attackType, model);
			}

			// An officer who dies, or an agent who panics, is turned into a death-scene victim.
			if(target is OfficerModel && target.IsDead())
			{
				SetDeadScene(near);
				SetWorkerDeadScene(target);
			}
			else if(target is AgentModel && target.IsPanic())
			{
				SetDeadScene(near);
				SetWorkerDeadScene(target);
			}
		}
		if(near)
		{
			MakeSound(_sound_Atk1);
		}
		else
		{
			MakeSound(_sound_Atk2);
		}
	}
	private void SetWorkerDeadScene(WorkerModel target)
	{
		// Setting hp to 0 and calling OnDie kills the worker outright, even an agent who was only
		// panicking.
		target.hp = 0;
		target.OnDie();
		target.GetWorkerUnit().animChanger.ChangeAnimatorWithUniqueFace(WorkerSpine.AnimatorName.PorccuAgentDead, false);
		_deadScene_1.Enqueue(target);
		_deadScene_2.Enqueue(target);
		_deadScene_3.Enqueue(target);
		// Registers this creature to receive the worker animation's event codes that
		// OnAgentAnimCalled handles.
		target.GetWorkerUnit().animEventHandler.SetAnimEvent(OnAgentAnimCalled);
	}
	private void AttackStart(bool near)
	{
		animScript.OnAttackStart(near);
	}
	public void OnAttackEnd()
	{
		motionDelayTimer.StartTimer(motionDelay);
	}
	private bool IsAttacking()
	{
		return animScript.IsAttacking();
	}
	private bool IsAttackingNear()
	{
		return animScript.IsAttackingNear();
	}
	private bool IsInDeadScene()
	{
		return animScript.IsInDeadScene();
	}
	private void KillWorkerInIsolate()
	{
		if(_dieInIsolate != null)
		{
			UseSkill skill = model.currentSkill;
			if(skill != null)
			{
				skill.CancelWork();
			}
			_dieInIsolate.Die();
			_dieInIsolate = null;
		}
	}

	///
	/// AI
	/// <summary>
	/// Gets the random target.
	/// </summary>
	/// <returns>The random target.</returns>
	private WorkerModel GetRandomTarget(float rangeMax, float rangeMin, bool needDir = true) {
		// Workers with temperance below 5 are preferred, and higher-level workers are chosen only
		// when no lower-level worker is in range.
		List<WorkerModel> targets = GetTargets(rangeMax, rangeMin, needDir); //passage에 들어와있는 일꾼 중 범위내에 있는 대상을 리스트의 형태로 반환

		List<WorkerModel> lowLevelTargets = new List<WorkerModel>(); //하급자 리스트
		List<WorkerModel> highLevelTargets = new List<WorkerModel>(); //상급자 리스트
		foreach(WorkerModel worker in targets)
		{
			if(worker.temperanceLevel >= _temperCondMaxInBattle)
			{
				highLevelTargets.Add(worker); //리스트의 멤버에 상급자 일꾼을 삽입
			}
			else
			{
				lowLevelTargets.Add(worker);
			}
		}
		if(lowLevelTargets.Count <= 0)
		{
			if(highLevelTargets.Count <= 0)
			{
				return null;
			}
			lowLevelTargets = highLevelTargets; //하급자 리스트가 비어있는 경우 상급자 리스트를 삽입함
		}

		return lowLevelTargets[Random.Range(0, lowLevelTargets.Count)]; //상하급자 리스트중 비어있지 않은 리스트에서 무작위로 대상을 가져옴
	}
	private WorkerModel GetFarTarget(float rangeMax, float rangeMin, bool needDir = true) {
		List<WorkerModel> targets = GetTargets(rangeMax, rangeMin, needDir);
		List<WorkerModel> lowLevelTargets = new List<WorkerModel>();
		List<WorkerModel> highLevelTargets = new List<WorkerModel>();
		foreach(WorkerModel worker in targets)
		{
			if(worker.temperanceLevel >= _temperCondMaxInBattle)
			{
				highLevelTargets.Add(worker);
			}
			else
			{
				lowLevelTargets.Add(worker);
			}
		}
		if(lowLevelTargets.Count <= 0)
		{
			if(highLevelTargets.Count <= 0)
			{
				return null;
			}
			lowLevelTargets = highLevelTargets;
		}

		WorkerModel farTarget = null;
		float distance = 0;
		foreach(WorkerModel worker in lowLevelTargets)
		{
			float dist = GetDistance(worker); //대상과 관장 사이의 거리 계산
			// Because the comparison is >=, a tie goes to the later worker in the list, and a
			// worker at distance 0 can still be chosen.
			if(dist >= distance)
			{
				farTarget = worker;
				distance = dist;
			}
		}
		return farTarget; //passage에 들어와있는 일꾼 중 관장에 대해 가장 먼 대상을 반환
	}
	private WorkerModel GetNearest(float rangeMax, float rangeMin, bool needDir = true) {
		List<WorkerModel> targets = GetTargets(rangeMax, rangeMin, needDir);
		List<WorkerModel> lowLevelTargets = new List<WorkerModel>();
		List<WorkerModel> highLevelTargets = new List<WorkerModel>();
		foreach(WorkerModel worker in targets)
		{
			if(worker.temperanceLevel >= _temperCondMaxInBattle)
			{
				highLevelTargets.Add(worker);
			}
			else
			{
				lowLevelTargets.Add(worker);
			}
		}
		if(lowLevelTargets.Count <= 0)
		{
			if(highLevelTargets.Count <= 0)
			{
				return null;
			}
			lowLevelTargets = highLevelTargets;
		}

		WorkerModel nearest = null;
		float distance = 10000;
		foreach(WorkerModel worker in lowLevelTargets)
		{
			float dist = GetDistance(worker);
			if(dist < distance)
			{
				nearest = worker;
				distance = dist;
			}
		}
		return nearest;
	}
	private List<WorkerModel> GetTargets(float rangeMax, float rangeMin, bool needDir = true) {
		List<WorkerModel> targets = new List<WorkerModel>();

		// With no current corridor the list is empty, so every target search returns null.
		if(currentPassage == null)
		{
			return targets;
		}
		foreach(MovableObjectNode movable in currentPassage.GetEnteredTargets())
		{
			// IsHostile drops non-workers, dead workers and workers who cannot be attacked, so
			// target is never null past that check.
			WorkerModel target = movable.GetUnit() as WorkerModel;
			if(!IsHostile(movable))
			{
				continue;
			}
			if(!IsInRange(target, rangeMax, rangeMin))
			{
				continue;
			}
			if(needDir && !IsInView(target))
			{
				continue;
			}
			targets.Add(target);
		}
		return targets;
	}
	private bool IsInRange(WorkerModel target, float rangeMax, float rangeMin) {
		float dist = GetDistance(target);
		// Both bounds are inclusive, so a worker at exactly 6 is inside the far range.
		if(rangeMax >= dist && dist >= rangeMin) {
			return true;
		}
		return false;
	}
	private bool IsInView(WorkerModel target) {
		float x = (movable as CreatureMovableObjectNode).GetCurrentViewPosition().x;
		float x2 = target.GetCurrentViewPosition().x;
		// Facing LEFT, a worker to the right is out of view; facing RIGHT, a worker to the left
		// is. Equal x, or any other direction, counts as in view.
		if(model.GetDirection() == UnitDirection.LEFT)
		{
			if(x < x2)
			{
				return false;
			}
		}
		else if(model.GetDirection() == UnitDirection.RIGHT)
		{
			if(x > x2)
			{
				return false;
			}
		}

		return true;
	}
	private float GetDistance(UnitModel target) {
		float scale = (movable as CreatureMovableObjectNode).currentScale;
		float x = (movable as CreatureMovableObjectNode).GetCurrentViewPosition().x;
		float x2 = target.GetCurrentViewPosition().x;
		// Uses horizontal gap only, divided by the creature's scale: a gap of 6 at scale 2 gives
		// 3.
		float dist = Mathf.Abs(x - x2) / scale;
		return dist;
	}
	private bool IsHostile(MovableObjectNode mov) {
		WorkerModel worker = mov.GetUnit() as WorkerModel;
		if(worker == null)
		{
			return false;
		}
		if(worker.IsDead())
		{
			return false;
		}
		if(!worker.IsAttackTargetable())
		{
			return false;
		}
		return true;
	}
	private UnitDirection GetTargetDirection(WorkerModel target)
	{
		UnitDirection direction = model.GetDirection();
		if(!IsInView(target))
		{
			// Flips the facing when the target is behind the creature.
			direction = (direction == UnitDirection.LEFT)? UnitDirection.RIGHT : UnitDirection.LEFT;
		}
		return direction;
	}

	/// <summary>
	/// Agent deadscene
	/// </summary>
	public void OnAgentAnimCalled(int i)
	{
		// Event codes come from the victim's death animation; codes not listed are ignored.
		switch(i)
		{
		case 0:
			KillWorkerInIsolate();
			break;
		case 10: //첫번째 사운드 출력 (소리질림)
			AgentDeadSceneSound_1st();
			break;
		case 11: //두번째 사운드 출력 (펑, 슝)
			AgentDeadSceneSound_2nd();
			break;
		case 12: //이펙트 출력 (붉은 분수)
			AgentDeadSceneEffect();
			break;
		}
	}
	private void AgentDeadSceneSound_1st()
	{
		if(_deadScene_1.Count > 0)
		{
			WorkerModel worker = _deadScene_1.Dequeue();
			MakeWorkerSound(worker, _sound_DScene1);
		}
	}
	private void AgentDeadSceneSound_2nd()
	{
		if(_deadScene_2.Count > 0)
		{
			WorkerModel worker = _deadScene_2.Dequeue();
			AttachEffectToWorker(worker, _effect_boom);
			MakeWorkerSound(worker, _sound_DScene2);
		}
	}
	private void AgentDeadSceneEffect()
	{
		if(_deadScene_3.Count > 0)
		{
			WorkerModel worker = _deadScene_3.Dequeue();
			GameObject effect = AttachEffectToWorker(worker, _effect_fountain);
		}
	}
	private GameObject AttachEffectToWorker(WorkerModel worker, string src)
	{
		GameObject effect = null;
		try
		{
			// Load or parenting failures are logged, and the method returns whatever was created
			// so far, which may be null.
			effect = Prefab.LoadPrefab(_effect_src + src);
			effect.transform.SetParent(worker.GetWorkerUnit().gameObject.transform);
			effect.transform.localPosition = Vector3.zero;
			effect.transform.localScale = Vector3.one;
			effect.transform.localRotation = Quaternion.identity;
		}
		catch(System.Exception e)
		{
			Debug.LogError(e);
		}
		return effect;
	}

	/// <summary>
	/// Sound
	/// </summary>
	public void OnMakeDeadSound()
	{
		MakeSound(_sound_Dead);
	}
	public void OnMakeDeadSceneSound()
	{
		MakeSound(_sound_Special);
	}
	public string GetSoundSrc(string key)
	{
		string result = string.Empty;
		// Looks up the key in the creature's sound table; a missing key gives an empty string.
		if(!model.metaInfo.soundTable.TryGetValue(key, out result))
		{
			result = string.Empty;
		}
		return result;
	}
	public override SoundEffectPlayer MakeSound(string src) {
		string path = GetSoundSrc(src);
		// Returns null without playing anything when the path is empty.
		if(path == string.Empty)
			return null;
		return SoundEffectPlayer.PlayOnce(path, model.Unit.transform.position);
	}
	public SoundEffectPlayer MakeWorkerSound(WorkerModel worker, string src)
	{
		string path = GetSoundSrc(src);
		if(path == string.Empty)
			return null;
		// Plays at the worker's position so death-scene sounds come from the body.
		return SoundEffectPlayer.PlayOnce(path, worker.GetWorkerUnit().transform.position);
	}
}
