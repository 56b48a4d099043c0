/*
 * Drives two enemy creatures built on CircusOrdealCreature, each paired with an animation script.
 * The model side decides when to pause, move or attack. The animation script reports whether it is
 * moving or attacking and calls back the public damage, end and death methods. CircusDusk cycles
 * through a pause timer, an attack roll and dashes along passages, damaging hostile units it
 * passes and keeping a per-unit delay list so the same unit is not hit again at once. CircusNoon
 * waits on one timer, then attacks hostile units ahead of it in its passage or walks to a roaming
 * point, and bursts workers its pierce kills. Both act only while their hp is above zero, and both
 * treat dead, untargetable or other circus units as non-hostile.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
public class CircusDusk : CircusOrdealCreature
{
	/// <summary>
	/// Remembers one unit just hit by a dash so that GiveMoveDamage skips it until remainDelay runs
	/// out; OnFixedUpdate calls Process every tick and drops disabled entries.
	/// </summary>
	public class AttackDelay
	{
		private bool enable;

		private UnitModel target;

		private float remainDelay;

		public AttackDelay(UnitModel target, float remainDelay)
		{
			enable = true;
			this.target = target;
			this.remainDelay = remainDelay;
		}

		public void Process()
		{
			// Counts down by frame time; once it reaches zero or below, the entry is disabled for
			// good and is never re-enabled.
			remainDelay -= Time.deltaTime;
			if (remainDelay <= 0f)
			{
				enable = false;
			}
		}

		public UnitModel GetModel()
		{
			return target;
		}

		public bool IsEnable()
		{
			return enable;
		}
	}

	private const int _defaultMoveProb = 10;

	private const int _moveProbPerAttackStack = 15;

	private const int _defaultSpecialProb = 30;

	private const int _specialProbPerAttackStack = 15;

	private const int _attackDmgMax = 14;

	private const int _attackDmgMin = 12;

	private const int _specialDmgMax = 30;

	private const int _specialDmgMin = 20;

	private const int _moveDmgMax = 20;

	private const int _moveDmgMin = 20;

	private const float _motionDelayMax = 1.2f;

	private const float _motionDelayMin = 0.8f;

	private const float _groggyDelayMax = 8f;

	private const float _groggyDelayMin = 5f;

	private const float _moveCoolTimeMin = 20f;

	private const float _moveCoolTimeMax = 30f;

	private const float _specialCoolTimeMin = 8f;

	private const float _specialCoolTimeMax = 12f;

	private const float _moveDmgDelayMax = 1.5f;

	private const float _moveDmgDelayMin = 1f;

	private const float _attackRange = 3.5f;

	private const float _attackDmgRange = 4f;

	private const float _moveDmgRange = 2.5f;

	private const string _sound_Atk1 = "Atk1";

	private const string _sound_Atk2 = "Atk2";

	private const string _sound_Bleed1 = "Bleed1";

	private const string _sound_Bleed2 = "Bleed2";

	private const string _sound_Dead = "Dead";

	private const string _sound_Move = "Move";

	private PassageObjectModel _targetPassage;

	private RwbpType attackDmgType = RwbpType.R;

	private RwbpType specialDmgType = RwbpType.R;

	private RwbpType moveDmgType = RwbpType.R;

	private Timer motionDelayTimer = new Timer();

	private Timer moveCoolTimer = new Timer();

	private Timer specialCoolTimer = new Timer();

	private List<AttackDelay> attackDelays = new List<AttackDelay>();

	/// <summary>
	/// Counts failed move rolls since the last dash; it raises the chance handed to Prob and is
	/// cleared whenever MakeMovement runs.
	/// </summary>
	private int attackStackForMove;

	private int attackStackForSpecial;

	/// <summary>
	/// Unity's integer Random.Range excludes the upper bound, so this yields 12 to 14; the special
	/// roll below yields 20 to 30.
	/// </summary>
	private static int attackDmg => UnityEngine.Random.Range(12, 15);

	private static int specialDmg => UnityEngine.Random.Range(20, 31);

	/// <summary>
	/// Both bounds are 20, so this always gives 20.
	/// </summary>
	private static int moveDmg => UnityEngine.Random.Range(20, 20);

	/// <summary>
	/// Float Random.Range includes both ends, so this delay falls anywhere from 0.8 to 1.2 s; the
	/// time values below work the same way.
	/// </summary>
	private static float motionDelay => UnityEngine.Random.Range(0.8f, 1.2f);

	private static float groggyDelay => UnityEngine.Random.Range(5f, 8f);

	private static float moveCoolTime => UnityEngine.Random.Range(20f, 30f);

	private static float specialCoolTime => UnityEngine.Random.Range(8f, 12f);

	private static float moveDmgDelay => UnityEngine.Random.Range(1f, 1.5f);

	private CircusDuskAnim _animScript;

	/// <summary>
	/// Resolved lazily from Unit.animTarget and cached; callers assume the cast succeeds.
	/// </summary>
	public CircusDuskAnim animScript
	{
		get
		{
			if (_animScript == null)
			{
				_animScript = Unit.animTarget as CircusDuskAnim;
			}
			return _animScript;
		}
	}

	public override void OnViewInit(CreatureUnit unit)
	{
		base.OnViewInit(unit);
		animScript.SetScript(this);
		// Starts in a pause, so the creature stands still for 0.8 to 1.2 s before its first
		// decision.
		motionDelayTimer.StartTimer(motionDelay);
	}

	public override void OnFixedUpdate(CreatureModel creature)
	{
		base.OnFixedUpdate(creature);
		if (model.hp <= 0f)
		{
			return;
		}
		model.CheckNearWorkerEncounting();
		CheckInElevator();
		moveCoolTimer.RunTimer();
		specialCoolTimer.RunTimer();
		// Iterates backwards so that RemoveAt does not skip the entry that shifts into the removed
		// slot.
		for (int num = attackDelays.Count - 1; num >= 0; num--)
		{
			attackDelays[num].Process();
			if (!attackDelays[num].IsEnable())
			{
				attackDelays.RemoveAt(num);
			}
		}
		// State priority: a running pause comes first, then an attack animation, then an ongoing
		// dash; only when all three are idle does it look for a target.
		if (motionDelayTimer.started)
		{
			StopMovement();
			motionDelayTimer.RunTimer();
		}
		else if (IsAttacking())
		{
			StopMovement();
		}
		else if (IsMoving())
		{
			// MakeMovement runs on every tick while the animation reports movement, re-issuing the
			// move order and the pass-by damage; the hit-delay list keeps a unit from taking
			// damage on each of those ticks.
			MakeMovement();
		}
		else
		{
			// The unlimited range and needDir false accept any hostile unit in the current
			// passage, whichever way it stands.
			UnitModel nearest = GetNearest(float.MaxValue, needDir: false);
			if (nearest == null)
			{
				// GetPassage can return null when no passage qualifies; MakeMovement then only
				// logs and returns.
				_targetPassage = GetPassage();
				MakeMovement();
			}
			else if (IsInRange(nearest, 3.5f))
			{
				// Within 3.5 scaled units it halts, turns toward the target even if the target is
				// behind it, and then rolls for a dash or an attack.
				StopMovement();
				movable.SetDirection(GetTargetDirection(nearest));
				AttackStart();
			}
			else
			{
				// The target is in this passage but out of reach, so it dashes across the passage.
				StartMoveInPassage();
			}
		}
	}

	private bool CheckInElevator()
	{
		bool flag = movable.InElevator();
		animScript.SetInElevator(flag);
		return flag;
	}

	private void StartMoveInPassage()
	{
		// Faces toward the passage centre from the side it stands on, so standing left of centre
		// gives RIGHT; MakeMovement then sends it to the far end in that direction.
		_targetPassage = currentPassage;
		StopMovement();
		UnitDirection dir = UnitDirection.LEFT;
		Vector3 currentViewPosition = movable.GetCurrentViewPosition();
		if (currentViewPosition.x < currentPassage.centerNode.GetPosition().x)
		{
			dir = UnitDirection.RIGHT;
		}
		movable.SetDirection(dir);
		MakeMovement();
	}

	private void MakeMovement()
	{
		// Every dash clears both roll counters, so the rising odds build up only across attacks
		// made without moving.
		attackStackForMove = 0;
		attackStackForSpecial = 0;
		if (_targetPassage == null)
		{
			Debug.Log("targetPassage is null");
			return;
		}
		// Another passage is entered at its centre node; the current passage is crossed to the end
		// node chosen by facing.
		MapNode node = _targetPassage.centerNode;
		if (_targetPassage == currentPassage)
		{
			node = GetTargetNode(_targetPassage);
		}
		model.MoveToNode(node);
		CreatureCommand currentCommand = model.GetCurrentCommand();
		// OnArrive becomes the end action of the move command, so reaching the node starts the
		// groggy pause.
		currentCommand.SetEndCommand(OnArrive);
		model.movementScale = 1f;
		// No pass-by damage is dealt while in an elevator.
		if (!CheckInElevator())
		{
			GiveMoveDamage();
		}
		animScript.OnMove();
	}

	private void GiveMoveDamage()
	{
		// Hits every hostile unit within 2.5 scaled units on either side unless that unit still
		// has an enabled delay; the move sound plays once per unit hit.
		if (!(currentPassage == null))
		{
			List<UnitModel> list = new List<UnitModel>(GetTargets(2.5f, needDir: false));
			using List<UnitModel>.Enumerator enumerator = list.GetEnumerator();
			while (enumerator.MoveNext())
			{
				UnitModel unit = enumerator.Current;
				if (!attackDelays.Exists((AttackDelay x) => x.GetModel() == unit && x.IsEnable()))
				{
					unit.TakeDamage(model, new DamageInfo(moveDmgType, moveDmg));
					DamageParticleEffect.Invoker(unit, moveDmgType, model);
					// Only survivors get a 1 to 1.5 s delay entry; a unit killed here is already
					// excluded later by IsHostile.
					if (unit.hp > 0f)
					{
						AttackDelay item = new AttackDelay(unit, moveDmgDelay);
						attackDelays.Add(item);
					}
					MakeSound("Move");
				}
			}
		}
	}

	private MapNode GetTargetNode(PassageObjectModel passage)
	{
		// Sorts a copy, so the passage's own node list keeps its order; facing LEFT picks the
		// smallest x, otherwise the largest.
		List<MapNode> list = new List<MapNode>(passage.GetNodeList());
		list.Sort(MapNode.CompareByX);
		if (model.GetDirection() == UnitDirection.LEFT)
		{
			return list[0];
		}
		return list[list.Count - 1];
	}

	public void OnArrive()
	{
		StopMovement();
		animScript.OnStop();
		// Stops and stays groggy for 5 to 8 s, during which OnFixedUpdate only holds it in place.
		motionDelayTimer.StartTimer(groggyDelay);
	}

	private void StopMovement()
	{
		movable.StopMoving();
		// A zero movement scale keeps it from advancing until MakeMovement sets the scale back to
		// 1.
		model.movementScale = 0f;
	}

	private PassageObjectModel GetPassage()
	{
		List<PassageObjectModel> passages = GetPassages();
		if (passages.Count <= 0)
		{
			Debug.Log("nowhere to go");
			return null;
		}
		// Picks uniformly within the top-priority group; the exclusive integer bound keeps the
		// index valid.
		return passages[UnityEngine.Random.Range(0, passages.Count)];
	}

	/// <summary>
	/// Sorts active, drawn passages other than the current one into tiers: horizontal with a
	/// worker, sefira with a worker, department with a worker, then any non-vertical passage. The
	/// first non-empty tier wins, so one occupied corridor beats any number of occupied sefira
	/// rooms.
	/// </summary>
	private List<PassageObjectModel> GetPassages()
	{
		Sefira[] openedAreaList = PlayerModel.instance.GetOpenedAreaList();
		List<PassageObjectModel> list = new List<PassageObjectModel>();
		List<PassageObjectModel> list2 = new List<PassageObjectModel>();
		List<PassageObjectModel> list3 = new List<PassageObjectModel>();
		List<PassageObjectModel> list4 = new List<PassageObjectModel>();
		for (int i = 0; i < openedAreaList.Length; i++)
		{
			foreach (PassageObjectModel passage in openedAreaList[i].passageList)
			{
				if (passage.isActivate)
				{
					if (SefiraMapLayer.instance.GetPassageObject(passage) == null)
					{
						continue;
					}
					if (SefiraMapLayer.instance.GetPassageObject(passage).type == SpaceObjectType.HUBSHORT)
					{
						continue;
					}
					if (SefiraMapLayer.instance.GetPassageObject(passage).type == SpaceObjectType.NONE)
					{
						continue;
					}
					if (passage == currentPassage)
					{
						continue;
					}
					foreach (MovableObjectNode enteredTarget in passage.GetEnteredTargets())
					{
						if (enteredTarget.GetUnit() is WorkerModel)
						{
							if (passage.GetPassageType() == PassageType.HORIZONTAL)
							{
								list.Add(passage);
							}
							else if (passage.GetPassageType() == PassageType.SEFIRA)
							{
								list2.Add(passage);
							}
							else if (passage.GetPassageType() == PassageType.DEPARTMENT)
							{
								list3.Add(passage);
							}
							// One worker is enough to place a passage, and break keeps it from
							// being added twice.
							break;
						}
					}
					// Runs for occupied and empty passages alike, so vertical passages are never
					// chosen, even when workers are inside.
					if (passage.GetPassageType() != PassageType.VERTICAL)
					{
						list4.Add(passage);
					}
				}
			}
		}
		if (list.Count > 0)
		{
			return list;
		}
		if (list2.Count > 0)
		{
			return list2;
		}
		if (list3.Count > 0)
		{
			return list3;
		}
		return list4;
	}

	private bool IsMoving()
	{
		return animScript.IsMoving();
	}

	private bool IsAttacking()
	{
		return animScript.IsAttacking();
	}

	private void AttackStart()
	{
		// num selects the attack animation: 0 by default, 1 when the special roll succeeds.
		int num = 0;
		// While the move cooldown runs there is no move roll and the counter does not grow.
		if (!moveCoolTimer.started)
		{
			// After two failed rolls the chance is 10 + 15 * 2 = 40; a success dashes instead of
			// attacking and starts a 20 to 30 s cooldown.
			if (Prob(GetMoveProb()))
			{
				_targetPassage = currentPassage;
				MakeMovement();
				moveCoolTimer.StartTimer(moveCoolTime);
				attackStackForMove = 0;
				return;
			}
			attackStackForMove++;
		}
		// The special chance starts at 30 and rises by 15 per miss, reaching 60 after two misses;
		// a success starts an 8 to 12 s cooldown.
		if (!specialCoolTimer.started)
		{
			if (Prob(GetSpecialProb()))
			{
				num = 1;
				specialCoolTimer.StartTimer(specialCoolTime);
				attackStackForSpecial = 0;
			}
			else
			{
				attackStackForSpecial++;
			}
		}
		animScript.OnAttackStart(num);
	}

	public void OnAttackEnd()
	{
		// Called back when the attack ends; it pauses 0.8 to 1.2 s before the next decision.
		motionDelayTimer.StartTimer(motionDelay);
	}

	public void OnDeadEffect()
	{
		string key = "Bleed1";
		if (Prob(50))
		{
			key = "Bleed2";
		}
		MakeSound(key);
	}

	/// <summary>
	/// Dies, plays the death sound, bursts 3 to 8 gut particles centrally at its own position with
	/// the ground at its height, then hides the animation object.
	/// </summary>
	public void OnBreakDown()
	{
		OnDie();
		MakeSound("Dead");
		ExplodeGutEffect effect = null;
		if (ExplodeGutManager.instance.MakeEffects(movable.GetCurrentViewPosition(), ref effect))
		{
			effect.particleCount = UnityEngine.Random.Range(3, 9);
			effect.ground = movable.GetCurrentViewPosition().y;
			effect.SetEffectSize(2f);
			effect.Shoot(ExplodeGutEffect.Directional.CENTRAL);
		}
		animScript.gameObject.SetActive(value: false);
	}

	private int GetMoveProb()
	{
		return 10 + 15 * attackStackForMove;
	}

	private int GetSpecialProb()
	{
		return 30 + 15 * attackStackForSpecial;
	}

	private UnitModel GetNearest(float range, bool needDir = true)
	{
		List<UnitModel> targets = GetTargets(range, needDir);
		UnitModel result = null;
		// Only units closer than 10000 can be returned, and on a tie the first one found is kept.
		float num = 10000f;
		foreach (UnitModel item in targets)
		{
			float distance = GetDistance(item);
			if (distance < num)
			{
				result = item;
				num = distance;
			}
		}
		return result;
	}

	private List<UnitModel> GetTargets(float range, bool needDir = true)
	{
		List<UnitModel> list = new List<UnitModel>();
		if (currentPassage == null)
		{
			return list;
		}
		foreach (MovableObjectNode item in currentPassage.GetEnteredTargets(movable))
		{
			UnitModel unit = item.GetUnit();
			if (!IsHostile(item))
			{
				continue;
			}
			if (!IsInRange(unit, range))
			{
				continue;
			}
			// needDir drops units behind the current facing.
			if (needDir && !IsInView(unit))
			{
				continue;
			}
			list.Add(unit);
		}
		return list;
	}

	private bool IsInRange(UnitModel target, float range)
	{
		float distance = GetDistance(target);
		// Inclusive, so a distance equal to the range counts as in range.
		if (range >= distance)
		{
			return true;
		}
		return false;
	}

	private bool IsInView(UnitModel target)
	{
		float x = movable.GetCurrentViewPosition().x;
		float x2 = target.GetCurrentViewPosition().x;
		// A unit at the same x counts as in view for either facing.
		if (model.GetDirection() == UnitDirection.LEFT)
		{
			if (x < x2)
			{
				return false;
			}
		}
		else if (model.GetDirection() == UnitDirection.RIGHT && x > x2)
		{
			return false;
		}
		return true;
	}

	/// <summary>
	/// Uses only the horizontal gap, divided by the current scale: a gap of 7 at scale 2 gives 3.5,
	/// exactly the attack range.
	/// </summary>
	private float GetDistance(UnitModel target)
	{
		float currentScale = movable.currentScale;
		float x = movable.GetCurrentViewPosition().x;
		float x2 = target.GetCurrentViewPosition().x;
		float num = Math.Abs(x - x2);
		return num / currentScale;
	}

	private bool IsHostile(MovableObjectNode mov)
	{
		UnitModel unit = mov.GetUnit();
		CreatureModel creatureModel = unit as CreatureModel;
		if (unit.hp <= 0f)
		{
			return false;
		}
		if (!unit.IsAttackTargetable())
		{
			return false;
		}
		// Other circus creatures are never targets, so the two never fight each other.
		if (creatureModel != null && creatureModel.script is CircusOrdealCreature)
		{
			return false;
		}
		return true;
	}

	private UnitDirection GetTargetDirection(UnitModel target)
	{
		UnitDirection result = model.GetDirection();
		if (!IsInView(target))
		{
			result = ((model.GetDirection() == UnitDirection.LEFT) ? UnitDirection.RIGHT : UnitDirection.LEFT);
		}
		return result;
	}

	public void OnAttackDamage()
	{
		// The nearest in-view hostile within 4 scaled units takes 12 to 14 R damage; the swing
		// sound plays even when nothing is hit.
		UnitModel nearest = GetNearest(4f);
		if (nearest != null)
		{
			nearest.TakeDamage(model, new DamageInfo(attackDmgType, attackDmg));
			DamageParticleEffect.Invoker(nearest, attackDmgType, model);
		}
		MakeSound("Atk1");
	}

	/// <summary>
	/// isFront true damages the hostiles within 4 that are in view, and false damages those behind;
	/// each takes 20 to 30 R, with a different sound for each side.
	/// </summary>
	public void OnSpecialDamage(bool isFront)
	{
		List<UnitModel> list = GetTargets(4f, needDir: false);
		List<UnitModel> list2 = new List<UnitModel>();
		foreach (UnitModel item in list)
		{
			if (isFront == IsInView(item))
			{
				list2.Add(item);
			}
		}
		foreach (UnitModel item2 in list2)
		{
			item2.TakeDamage(model, new DamageInfo(specialDmgType, specialDmg));
			DamageParticleEffect.Invoker(item2, specialDmgType, model);
		}
		if (isFront)
		{
			MakeSound("Atk1");
		}
		else
		{
			MakeSound("Atk2");
		}
	}

	public override bool OnAfterSuppressed()
	{
		return false;
	}

	public string GetSoundSrc(string key)
	{
		string value = string.Empty;
		model.metaInfo.soundTable.TryGetValue(key, out value);
		return value ?? string.Empty;
	}

	public override SoundEffectPlayer MakeSound(string src)
	{
		SoundEffectPlayer result = null;
		string soundSrc = GetSoundSrc(src);
		if (soundSrc == string.Empty)
		{
			return result;
		}
		// Playback errors are logged and return null, so the attack or death logic that calls this
		// carries on.
		try
		{
			result = SoundEffectPlayer.PlayOnce(soundSrc, model.Unit.transform.position);
			return result;
		}
		catch (Exception ex)
		{
			Debug.LogError(ex);
			return result;
		}
	}
}
public class CircusNoon : CircusOrdealCreature
{
	private const int _pierceProb = 20;

	private const int _attackDmgMin = 4;

	private const int _attackDmgMax = 8;

	private const int _pierceDmgMin = 7;

	private const int _pierceDmgMax = 9;

	private const float _attackDelayTime = 1f;

	private const float _appearDelayMax = 1.5f;

	private const float _appearDelayMin = 1f;

	private const float _attackRange = 4f;

	private const float _attackDmgRange = 4.5f;

	private const float _pierceDmgRange = 4.5f;

	private const string _sound_Atk1 = "Atk1";

	private const string _sound_Atk2 = "Atk2";

	private const string _sound_Atk3 = "Atk3";

	private const string _sound_Dead = "Dead";

	/// <summary>
	/// One pause timer serves both the first appearance (1 to 1.5 s) and the 1 s rest after each
	/// attack; while it runs the creature stays still.
	/// </summary>
	private Timer attackDelayTimer = new Timer();

	/// <summary>
	/// Gives 4 to 8 for normal hits and 7 to 9 for pierces, since the integer upper bound is
	/// excluded.
	/// </summary>
	private static int attackDmg => UnityEngine.Random.Range(4, 9);

	private static int pierceDmg => UnityEngine.Random.Range(7, 10);

	private static float appearDelay => UnityEngine.Random.Range(1f, 1.5f);

	private CircusNoonAnim _animScript;

	public CircusNoonAnim animScript
	{
		get
		{
			if (_animScript == null)
			{
				_animScript = Unit.animTarget as CircusNoonAnim;
			}
			return _animScript;
		}
	}

	public override void OnViewInit(CreatureUnit unit)
	{
		base.OnViewInit(unit);
		animScript.SetScript(this);
		attackDelayTimer.StartTimer(appearDelay);
	}

	public override bool OnAfterSuppressed()
	{
		MakeSound("Dead");
		return false;
	}

	public override void OnFixedUpdate(CreatureModel creature)
	{
		base.OnFixedUpdate(creature);
		if (model.hp <= 0f)
		{
			return;
		}
		model.CheckNearWorkerEncounting();
		if (attackDelayTimer.started)
		{
			attackDelayTimer.RunTimer();
			StopMovement();
		}
		else if (animScript.IsAttacking())
		{
			StopMovement();
		}
		else
		{
			// Removes, walking backwards, every unit that is non-hostile, a butterfly effect, a
			// vine area, a spore, or not within 4 scaled units on the facing side.
			List<MovableObjectNode> list = new List<MovableObjectNode>();
			if (currentPassage != null)
			{
				list = currentPassage.GetEnteredTargets(movable).ToList();
				for (int num = list.Count - 1; num >= 0; num--)
				{
					UnitModel unit = list[num].GetUnit();
					CreatureModel creatureModel = unit as CreatureModel;
					if (!IsHostile(list[num]))
					{
						list.RemoveAt(num);
					}
					else if (unit is Butterfly.ButterflyEffect)
					{
						list.RemoveAt(num);
					}
					else if (unit is SnowWhite.VineArea)
					{
						list.RemoveAt(num);
					}
					else if (unit is YoungPrinceFriend.Spore)
					{
						list.RemoveAt(num);
					}
					else if (!IsInRange(unit, 4f, model.GetDirection()))
					{
						list.RemoveAt(num);
					}
				}
				if (list.Count > 0)
				{
					// Prob(20) chooses a pierce; otherwise it makes a normal attack.
					if (Prob(20))
					{
						Pierce();
					}
					else
					{
						Attack();
					}
				}
				else if (!movable.IsMoving() && !movable.InElevator())
				{
					// A new roam starts only when it is idle and outside an elevator, so a walk in
					// progress is never re-targeted.
					MakeMovement();
				}
			}
			else if (!movable.IsMoving() && !movable.InElevator())
			{
				MakeMovement();
			}
		}
	}

	private void MakeMovement()
	{
		MapNode creatureRoamingPoint = MapGraph.instance.GetCreatureRoamingPoint();
		animScript.OnMove();
		model.MoveToNode(creatureRoamingPoint);
	}

	private void StopMovement()
	{
		animScript.OnStop();
		movable.StopMoving();
	}

	private float GetDist(UnitModel unit)
	{
		Vector3 currentViewPosition = unit.GetCurrentViewPosition();
		return Math.Abs(currentViewPosition.x - movable.GetCurrentViewPosition().x);
	}

	private bool IsInRange(UnitModel unit, float range)
	{
		// Range grows with the passage scale factor: 4 in a passage scaled 1.5 reaches 6 units of
		// x distance, and outside a passage the factor is 1.
		float num = 1f;
		if (currentPassage != null)
		{
			num = currentPassage.scaleFactor;
		}
		float dist = GetDist(unit);
		if (dist <= range * num)
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// Also requires the unit to be on the facing side; a unit at equal x passes either way.
	/// </summary>
	private bool IsInRange(UnitModel unit, float range, UnitDirection dir)
	{
		if (IsInRange(unit, range))
		{
			if (dir == UnitDirection.RIGHT)
			{
				Vector3 currentViewPosition = unit.GetCurrentViewPosition();
				if (currentViewPosition.x < movable.GetCurrentViewPosition().x)
				{
					return false;
				}
			}
			else
			{
				Vector3 currentViewPosition2 = unit.GetCurrentViewPosition();
				if (currentViewPosition2.x > movable.GetCurrentViewPosition().x)
				{
					return false;
				}
			}
			return true;
		}
		return false;
	}

	/// <summary>
	/// Every hostile within 4.5 scaled units ahead is collected first, then each takes 7 to 9 R.
	/// </summary>
	public void SkillDamage()
	{
		if (!(currentPassage == null))
		{
			List<UnitModel> list = new List<UnitModel>();
			UnitDirection direction = model.GetDirection();
			bool flag = false;
			foreach (MovableObjectNode enteredTarget in currentPassage.GetEnteredTargets(movable))
			{
				if (IsHostile(enteredTarget))
				{
					UnitModel unit = enteredTarget.GetUnit();
					if (IsInRange(unit, 4.5f, direction))
					{
						list.Add(unit);
					}
				}
			}
			foreach (UnitModel item in list)
			{
				flag = true;
				item.TakeDamage(model, new DamageInfo(RwbpType.R, pierceDmg));
				DamageParticleEffect.Invoker(item, RwbpType.R, model);
				if (!(item is WorkerModel))
				{
					continue;
				}
				WorkerModel workerModel = item as WorkerModel;
				// A worker killed by this hit bursts in the facing direction at twice the passage
				// scale, and its unit object is hidden.
				if (workerModel.IsDead())
				{
					float sizeFactor = 1f;
					if (currentPassage != null)
					{
						sizeFactor = currentPassage.scaleFactor;
					}
					MakeExplodeEffect(direction, workerModel, sizeFactor * 2f);
				}
			}
			// The sound plays only if at least one unit was hit.
			if (flag)
			{
				MakeSound("Atk1");
			}
		}
	}

	/// <summary>
	/// Hits all hostiles within 4.5 units ahead for 4 to 8 R each; attack type 1 plays Atk2, type 2
	/// plays Atk3, and any other type stays silent.
	/// </summary>
	public void AttackDamage()
	{
		if (!(currentPassage == null))
		{
			List<UnitModel> list = new List<UnitModel>();
			bool flag = false;
			foreach (MovableObjectNode enteredTarget in currentPassage.GetEnteredTargets(movable))
			{
				if (IsHostile(enteredTarget))
				{
					UnitModel unit = enteredTarget.GetUnit();
					if (IsInRange(unit, 4.5f, model.GetDirection()))
					{
						list.Add(unit);
					}
				}
			}
			foreach (UnitModel item in list)
			{
				flag = true;
				item.TakeDamage(model, new DamageInfo(RwbpType.R, attackDmg));
				DamageParticleEffect.Invoker(item, RwbpType.R, model);
			}
			if (flag)
			{
				switch (animScript.GetAttackType())
				{
				case 1:
					MakeSound("Atk2");
					break;
				case 2:
					MakeSound("Atk3");
					break;
				}
			}
		}
	}

	public void AttackEnd()
	{
		attackDelayTimer.StartTimer(1f);
	}

	private void Attack()
	{
		// The exclusive bound gives type 1 or 2, leaving 0 for Pierce.
		int behaviourType = UnityEngine.Random.Range(1, 3);
		StopMovement();
		animScript.OnAttack(behaviourType);
	}

	private void Pierce()
	{
		StopMovement();
		animScript.OnAttack(0);
	}

	public void MakeExplodeEffect(UnitDirection dir, WorkerModel target, float size)
	{
		ExplodeGutEffect effect = null;
		WorkerUnit workerUnit = target.GetWorkerUnit();
		// Nothing happens without a worker unit and its game object.
		if (!(workerUnit != null) || !(workerUnit.gameObject != null))
		{
			return;
		}
		if (ExplodeGutManager.instance.MakeEffects(workerUnit.gameObject.transform.position, ref effect))
		{
			effect.particleCount = UnityEngine.Random.Range(3, 9);
			effect.ground = target.GetMovableNode().GetCurrentViewPosition().y;
			float hMin = 0f;
			float hMax = 0f;
			effect.SetEffectSize(size);
			effect.Shoot(ExplodeGutEffect.Directional.DIRECTION, dir);
			if (target.GetMovableNode().GetPassage() != null)
			{
				target.GetMovableNode().GetPassage().GetVerticalRange(ref hMin, ref hMax);
				effect.SetCurrentPassage(target.GetMovableNode().GetPassage());
			}
		}
		// The worker object is hidden whether or not the effect was created.
		workerUnit.gameObject.SetActive(value: false);
	}

	public string GetSoundSrc(string key)
	{
		string value = string.Empty;
		model.metaInfo.soundTable.TryGetValue(key, out value);
		return value ?? string.Empty;
	}

	public override SoundEffectPlayer MakeSound(string src)
	{
		string soundSrc = GetSoundSrc(src);
		if (soundSrc == string.Empty)
		{
			return null;
		}
		// Unlike CircusDusk, this version does not catch playback errors.
		return SoundEffectPlayer.PlayOnce(soundSrc, model.Unit.transform.position);
	}

	private bool IsHostile(MovableObjectNode mov)
	{
		UnitModel unit = mov.GetUnit();
		CreatureModel creatureModel = unit as CreatureModel;
		if (unit.hp <= 0f)
		{
			return false;
		}
		if (!unit.IsAttackTargetable())
		{
			return false;
		}
		if (creatureModel != null && creatureModel.script is CircusOrdealCreature)
		{
			return false;
		}
		return true;
	}
}
