/*
 * Runs a creature that escapes when ActivateQliphothCounter runs, darks the passages of whatever
 * sefira it enters, and repeatedly casts an attract on workers in that sefira. OnFixedUpdate
 * handles the contained side: it runs the escape cooldown, then zeroes the counter at emergency
 * LEVEL_3 or higher. UniqueEscape is the escaped loop: it updates camera sensing, tracks passage
 * changes, and runs the motion-delay, dead-scene and cast steps before choosing where to move. The
 * animation script calls back into OnEndCast, OnEndDeadScene, OnStep and the sound methods. A
 * BossBird can take over the bird through MakeMoveToGate, OnArrivedAndHide and OnBossSuppressed,
 * and every fifth counted worker death lowers the counter.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;

#region Big Bird Creature
public class BigBird : BirdCreatureBase, IBirdControl, IObserver
{
	#region Special Parameters
	const int _qliphothMax = 5;

	/// <summary>
	/// Number of distinct non-execution worker deaths OnNotice must see before the counter drops by
	/// one.
	/// </summary>
	const int _subQliphothCondition = 5;

	/// <summary>
	/// Range of the delay after reset or suppression before OnFixedUpdate starts checking the
	/// emergency level.
	/// </summary>
	const float _escapeCoolTimeMin = 30f;

    const float _escapeCoolTimeMax = 40f;

	/// <summary>
	/// Delay range between attract attempts; the attractInit range only sets the first attempt
	/// after Escape.
	/// </summary>
	const float _attractCoolTimeMin = 10f;

	const float _attractCoolTimeMax = 12f;

	const float _attractInitTimeMin = 5f;

	const float _attractInitTimeMax = 7f;

	/// <summary>
	/// Range of the pause after a cast or dead scene ends; UniqueEscape holds the bird still until
	/// it expires.
	/// </summary>
	const float _motionDelayMin = 0.8f;

	const float _motionDelayMax = 1.2f;

	/// <summary>
	/// Channel time range of a cast; if a worker is still attractable when it expires, SuccessCast
	/// applies the attract.
	/// </summary>
	const float _attractTimeMin = 3f;

	const float _attractTimeMax = 5f;

	/// <summary>
	/// Dead-scene distance bounds in passage-scaled units, as computed by GetDistance; a minimum of
	/// 0 also admits workers at the bird's own position.
	/// </summary>
	const float _deadSceneRangeMax = 2.75f;

	const float _deadSceneRangeMin = 0.0f;

	/// <summary>
	/// Percent chance in TryAttract to prefer officers when the sefira holds both officers and
	/// agents.
	/// </summary>
	const int _attractOfficerProb = 40;

	/// <summary>
	/// Agents at or below this fraction of max HP become dead-scene candidates.
	/// </summary>
	const float _agentDeadSceneHpConditionRatio = 0.3f;

	/// <summary>
	/// Percent chance, rolled per officer on each CheckDeadScene call, that an officer in range
	/// becomes a candidate.
	/// </summary>
	const int _officeDeadSceneProb = 30;

	/// <summary>
	/// Enlarges the camera sensing rectangle to twice the sensing area's own extents.
	/// </summary>
	const float _cameraSensingScale = 2.0f;

	/// <summary>
	/// Movement scale while roaming; MakeMoveToGate switches to _specialSpeed.
	/// </summary>
	const float _defaultSpeed = 1.5f;

	const float _specialSpeed = 2.5f;

    /// <summary>
    /// Each read draws a new random value, so every StartTimer call with one of these properties
    /// gets a fresh duration.
    /// </summary>
    static float escapeCoolTime
    {
        get
        {
            return UnityEngine.Random.Range(_escapeCoolTimeMin, _escapeCoolTimeMax);
        }
    }

    static float attractCoolTime
    {
        get
        {
			return UnityEngine.Random.Range(_attractCoolTimeMin, _attractCoolTimeMax);
        }
    }

    static float attractInitTime
    {
        get
        {
			return UnityEngine.Random.Range(_attractInitTimeMin, _attractInitTimeMax);
        }
    }

    static float motionDelay
    {
        get
        {
            return UnityEngine.Random.Range(_motionDelayMin, _motionDelayMax);
        }
    }

    static float attractTime
    {
        get
        {
            return UnityEngine.Random.Range(_attractTimeMin, _attractTimeMax);
        }
    }

    /// <summary>
    /// Rect of the unit's camera sensing area, fetched again on every access.
    /// </summary>
    private UnityEngine.RectTransform rect
    {
        get
        {
            return Unit.cameraSensingArea.GetComponent<UnityEngine.RectTransform>();
        }
    }

    /// <summary>
    /// Camera of the creature canvas; its orthographic size and position decide cameraSensored.
    /// </summary>
    private UnityEngine.Camera sensor
    {
        get
        {
            return Unit.currentCreatureCanvas.worldCamera;
        }
    }

	const string _effect_src = "Effect/Creature/BigBird/";

	const string _effect_boom = "BigBirdAgentDeadEffect";

	const string _sound_attract = "attract";

	const string _sound_dead1 = "dead1";

	const string _sound_dead2 = "dead2";

	const string _sound_walk = "walk";
	#endregion

	#region Fields

	#region field - movable, target, etc ...
	/// <summary>
	/// Worker the bird is walking toward; StopMovement and StartDeadScene clear it, and
	/// MakeMovement picks a new one when it is null.
	/// </summary>
	WorkerModel moveTarget = null;

	/// <summary>
	/// Sefira whose passages are blacked out; MakeSefiraDarkly relights the old one before
	/// switching.
	/// </summary>
	Sefira prevSefira = null;

	/// <summary>
	/// Passage from the previous update, compared by reference to detect entering a new passage.
	/// </summary>
	PassageObjectModel oldPassage = null;
	#endregion

	#region field - timer
	Timer escapeCoolTimer = new Timer();

	Timer attractCoolTimer = new Timer();

	Timer motionDelayTimer = new Timer();

	Timer attractTimer = new Timer();
	#endregion

	#region field - bird's state checker
	/// <summary>
	/// True only while the camera is zoomed in and its position lies inside the enlarged sensing
	/// rect; enables the step recoil in OnStep.
	/// </summary>
	bool cameraSensored = false;

	/// <summary>
	/// Counts unique deaths toward _subQliphothCondition; reset by ParamInit and each time it
	/// triggers.
	/// </summary>
	int deadCnt = 0;

	/// <summary>
	/// Mirrors whether death notices are subscribed; Escape turns it off, so OnFixedUpdate does
	/// nothing more while escaped.
	/// </summary>
	bool observingDanger = false;

	/// <summary>
	/// Set by the boss; while true UniqueEscape returns at once and the collection window goes to
	/// the boss.
	/// </summary>
	bool boss_activated = false;
	#endregion

	#region list in sight
	/// <summary>
	/// Workers whose dead scene has started, in start order; each effect animation event dequeues
	/// one and spawns the effect on it.
	/// </summary>
	Queue<WorkerModel> deadScene = new Queue<WorkerModel>();

	/// <summary>
	/// Workers given this bird's attract buf; GetMoveTarget chooses among them and CancelAttract
	/// empties it.
	/// </summary>
	List<WorkerModel> attracted = new List<WorkerModel>();

	/// <summary>
	/// Officers already taken for a dead scene, so an officer is not picked again until the bird
	/// changes passage or a dead scene ends.
	/// </summary>
	List<OfficerModel> alive = new List<OfficerModel>();

	/// <summary>
	/// Workers whose death was already counted, so repeated notices count once; only OnStageStart
	/// resets it.
	/// </summary>
	List<WorkerModel> dead = new List<WorkerModel>();
	#endregion

	#region masters
	/// <summary>
	/// Bounds rebuilt on every UniqueEscape from the sensing rect, then tested against the camera
	/// position.
	/// </summary>
	CreatureBase.SensingModule sensing = new CreatureBase.SensingModule();

	BossBird boss = null;
	#endregion

	#region script masters
	/// <summary>
	/// Any value other than NORMAL makes the bird untargetable; MOVETOGATE also blocks casting and
	/// movement choices.
	/// </summary>
	BossBird.OtherBirdState _otherBirdState = BossBird.OtherBirdState.NORMAL;
	#endregion

	#region Script
	BigBirdAnim _animScript = null;

	/// <summary>
	/// Resolved lazily and cached: first from this unit's anim target, otherwise from the creature
	/// layer's unit with the same instance id; while both give null it retries on every access.
	/// </summary>
	public BigBirdAnim animScript
	{
		get
		{
			if (_animScript == null)
			{
				_animScript = Unit.animTarget as BigBirdAnim;
			}
			if (_animScript == null)
			{
				_animScript = CreatureLayer.currentLayer.GetCreature(model.instanceId).animTarget as BigBirdAnim;
			}
				
			return _animScript; 
		}
	}
	#endregion

	#endregion

	#region Properties
	/// <summary>
	/// A new Guid per bird, assigned in the constructor.
	/// </summary>
	public System.Guid InstanceID { get; private set; }

	public bool Boss_Activated
	{
		get
		{
			return boss_activated;
		}
	}

	public BossBird Boss
	{
		get
		{
			return boss;
		}
	}

	public BossBird.OtherBirdState OtherBirdState
	{
		get
		{
			return _otherBirdState;
		}
	}
	#endregion

	#region Constructor
	public BigBird()
    {
		InstanceID = System.Guid.NewGuid();
	}
	#endregion

	#region Override
	#region Qliphoth Counter
	/// <summary>
	/// Escape runs right after the base activation and returns early if the model already counts as
	/// escaped.
	/// </summary>
	public override void ActivateQliphothCounter()
    {
        base.ActivateQliphothCounter();
        this.Escape();
    }
    #endregion

    #region Attack/Damage Related
    public override bool IsAttackTargetable()
    {
        return _otherBirdState == BossBird.OtherBirdState.NORMAL && base.IsAttackTargetable();
    }
    /// <summary>
    /// Damage is refused during MOVETOGATE and during a dead scene, whereas IsAttackTargetable
    /// ignores the dead scene.
    /// </summary>
    public override bool CanTakeDamage(UnitModel attacker, DamageInfo dmg)
    {
        return _otherBirdState == BossBird.OtherBirdState.NORMAL && base.IsAttackTargetable() && !IsInDeadScene();
    }
    public override bool IsAutoSuppressable()
    {
        return _otherBirdState == BossBird.OtherBirdState.NORMAL && base.IsAttackTargetable();
    }
    public override bool IsSuppressable()
    {
        return _otherBirdState == BossBird.OtherBirdState.NORMAL && base.IsAttackTargetable() && !IsInDeadScene();
    }
    #endregion

    #region Unit Initializer
    /// <summary>
    /// SetScript must come before ParamInit, because ParamInit calls animScript.Init.
    /// </summary>
    public override void OnViewInit(CreatureUnit unit)
    {
        base.OnViewInit(unit);
        this.animScript.SetScript(this);
        this.ParamInit();
	}

	/// <summary>
	/// Returns the bird to its contained state: restarts the escape cooldown, resets the counter,
	/// suppresses the model if still escaped, subscribes again to death notices, and replaces the
	/// sight lists but not dead. It then stops the cast and pause timers and restores normal speed.
	/// View init, stage start, release, end and return all call it.
	/// </summary>
	public override void ParamInit()
	{
		base.ParamInit();

		escapeCoolTimer.StartTimer(escapeCoolTime);

		this.model.ResetQliphothCounter();

		if (model.state == CreatureState.ESCAPE)
		{
			model.Suppressed();
		}

		this.animScript.Init();

		if (!observingDanger)
			this.SetObserver(true);

		deadScene = new Queue<WorkerModel>();
		attracted = new List<WorkerModel>();
		alive = new List<OfficerModel>();

		moveTarget = null;
		prevSefira = null;
		oldPassage = null;
		cameraSensored = false;
		deadCnt = 0;

		motionDelayTimer.StopTimer();
		attractCoolTimer.StopTimer();
		attractTimer.StopTimer();

		if (prevSefira != null)
		{
			MakeSefiraBrightly(prevSefira);
		}

        // Shows the unit and movable node again after OnArrivedAndHide hid them; any exception
        // here is swallowed.
        try
        {
            this.animScript.gameObject.SetActive(true);
            model.GetMovableNode().SetActive(true);
        }
        catch (System.Exception)
        {
        }
        model.movementScale = _defaultSpeed;
    }

    /// <summary>
    /// Only stage start resets the boss-related state and the list of counted deaths.
    /// </summary>
    public override void OnStageStart()
    {
        base.OnStageStart();
        this.ParamInit();
		_otherBirdState = BossBird.OtherBirdState.NORMAL;
		dead = new List<WorkerModel>();
    }

    /// <summary>
    /// ParamInit subscribes the observer again, so SetObserver(false) must follow it to leave the
    /// bird unsubscribed.
    /// </summary>
    public override void OnStageRelease()
    {
        base.OnStageRelease();
        this.ParamInit();
        this.SetObserver(false);
    }

    /// <summary>
    /// Same order as OnStageRelease: unsubscribe after ParamInit.
    /// </summary>
    public override void OnStageEnd()
    {
        base.OnStageEnd();
        this.ParamInit();
        this.SetObserver(false);
    }
    #endregion

    #region Escape, Suppress, Return
    /// <summary>
    /// After the base call, stops if the model already reports escaped. Otherwise it marks the
    /// model escaped, starts moving, stops the escape cooldown and schedules the first attract in
    /// 5–7 s. It then unsubscribes from deaths, darks the sefira of the containment room's passage
    /// and tells the boss.
    /// </summary>
    public override void Escape()
    {
        base.Escape();
        if (model.IsEscaped())
        {
            return;
        }

        model.Escape();

        this.MakeMovement();
		escapeCoolTimer.StopTimer();
		attractCoolTimer.StartTimer(attractInitTime);

		SetObserver(false);

		animScript.OnEscape();

		Sefira sefira = SefiraManager.instance.GetSefira(model.roomNode.GetAttachedPassage().GetSefiraName());
		MakeSefiraDarkly(sefira);

		if (boss != null)
		{
			boss.OnBirdEscape(null, null, this);
		}
	}
    
    /// <summary>
    /// Relights the darked sefira, restarts the escape cooldown and releases every attracted worker
    /// before returning false.
    /// </summary>
    public override bool OnAfterSuppressed()
    {
		if (prevSefira != null)
		{
			MakeSefiraBrightly(prevSefira);
		}

		escapeCoolTimer.StartTimer(escapeCoolTime);

		CancelAttract();

        return false;
    }

    public override void OnReturn()
    {
        base.OnReturn();
        this.ParamInit();
    }
    #endregion

    #region Qliphoth counter system
    /// <summary>
    /// Only changes the counter while it is above zero: a GOOD result raises it, BAD lowers it, and
    /// any other state leaves it.
    /// </summary>
    public override void OnReleaseWork(UseSkill skill)
    {
        base.OnReleaseWork(skill);
        if (model.qliphothCounter <= 0)
            return;
        if (skill.GetCurrentFeelingState() == CreatureFeelingState.GOOD)
        {
            model.AddQliphothCounter();
        }
        else if(skill.GetCurrentFeelingState() == CreatureFeelingState.BAD)
        {
            model.SubQliphothCounter();
        }
    }
    #endregion

    #region Main Process
    /// <summary>
    /// Contained logic only, because escape turns off observingDanger. While the escape cooldown
    /// timer is started it is advanced; once it is not, each update zeroes the counter if the
    /// emergency level is LEVEL_3 or higher.
    /// </summary>
    public override void OnFixedUpdate(CreatureModel creature)
    {
        base.OnFixedUpdate(creature);

		if (!observingDanger)
		{
			return;
		}

		//Check emergency level
		if (escapeCoolTimer.started)
		{
			escapeCoolTimer.RunTimer();
		}
		else
		{
			EmergencyLevel level = PlayerModel.emergencyController.currentLevel;
			if (level >= EmergencyLevel.LEVEL_3)
			{
				model.SetQliphothCounter(0);
			}
		}
    }

    /// <summary>
    /// Order matters here. The camera check and passage tracking always run. Then the pause, an
    /// active dead scene, an elevator ride or having no passage each end the update early. After
    /// that comes the dead-scene check, and only then casting or roaming.
    /// </summary>
    public override void UniqueEscape()
    {
		if (model.hp <= 0f)
        {
            return;
        }

		if (boss_activated)
		{
			return;
		}

		base.UniqueEscape();

        this.model.CheckNearWorkerEncounting();

		// Example: a rect 4 wide and 2 high at x=10, y=0 with local scale 1 gives bounds x 6..14
		// and y −2..2, twice its real half-extents because of _cameraSensingScale.
		sensing.Set(rect.position.x - (rect.rect.width / 2f * this.Unit.transform.localScale.x * _cameraSensingScale),
					rect.position.x + (rect.rect.width / 2f * this.Unit.transform.localScale.x * _cameraSensingScale),
					rect.position.y - (rect.rect.height / 2f * this.Unit.transform.localScale.y * _cameraSensingScale),
					rect.position.y + (rect.rect.height / 2f * this.Unit.transform.localScale.y * _cameraSensingScale));

        // Only a zoomed-in camera, with orthographic size below 6, can count as sensing the bird.
        if(sensor.orthographicSize < 6f)
        {
            if (sensing.Check(sensor.transform.position))
            {
                cameraSensored = true;
            }
            else
            {
                cameraSensored = false;
            }
        }
        else
        {
            cameraSensored = false;
        }

        // Entering a new passage clears the officer memory and darks that passage's sefira if it
        // is not already the dark one.
        if (! object.ReferenceEquals(currentPassage, oldPassage))
        {
			//Clear OfficerWorker List in Alive property
			alive.Clear();

			oldPassage = currentPassage;

			if (currentPassage != null)
			{
				Sefira npcSef = SefiraManager.instance.GetSefira(currentPassage.GetSefiraName());
				if (! object.ReferenceEquals(npcSef, prevSefira))
				{
					MakeSefiraDarkly(npcSef);
				}
			}
		}

		//Motion delay
        if (motionDelayTimer.started)
        {
			// During the pause after a cast or dead scene, the bird is stopped on each update;
			// when the timer finishes it moves again unless it is heading to the gate.
			StopMovement();
			if (motionDelayTimer.RunTimer())
			{
				if (this.OtherBirdState != BossBird.OtherBirdState.MOVETOGATE)
				{
					MakeMovement();
				}
			}
            return;
        }

		//When this IN DEAD SCENE
		if (IsInDeadScene())
		{
			// The dead scene keeps the bird in place until the animation reports that it is over.
			StopMovement();
			return;
		}

		if (movable.InElevator())
		{
			return;
		}

		// With no current passage a running cast is cancelled, since TryAttract needs a passage to
		// find its sefira.
		if (currentPassage == null)
		{
			if (IsCasting())
			{
				CancelCast();
				MakeMovement();
			}

			return;
		}

		//Check Captured Officers
		CheckDeadScene();
		// CheckDeadScene may have just started a dead scene on a nearby worker; if so the rest of
		// the update is skipped.
		if (IsInDeadScene())
		{
			return;
		}

		// MakeMoveToGate has already set the movement, so no casting or retargeting happens.
		if (this.OtherBirdState == BossBird.OtherBirdState.MOVETOGATE)
		{
			return;
		}



		// A cast lasts only while some worker in the sefira is still attractable; SuccessCast
		// picks the target again, so the worker found here only serves as a check.
		if (IsCasting())
		{
			StopMovement();

			WorkerModel worker = null;

			if (!TryAttract(out worker))
			{
				//Cancel Casting...
				CancelCast();
				MakeMovement();
				return;
			}

			if (attractTimer.RunTimer())
			{
				SuccessCast();
			}
		}
		else
		{
			// Each cooldown expiry restarts it at 10–12 s whether or not a target is found, so
			// failed attempts are spaced out too.
			if (attractCoolTimer.RunTimer())
			{
				attractCoolTimer.StartTimer(attractCoolTime);

				//Cast!
				WorkerModel worker = null;

				if (TryAttract(out worker))
				{
					StartCast();
				}
				else
				{
					if (!movable.IsMoving() && !movable.InElevator())
					{
						MakeMovement();
					}
				}
			}
			else
			{
				if (!movable.InElevator())
				{
					//Move
					if (!movable.IsMoving())
					{
						MakeMovement();
					}
					else
					{
						//Check move target is valid
						if (moveTarget != null)
						{
							// A chased worker that died, started work or became untargetable is
							// dropped and a new target is chosen.
							if (!MoveTargetable(moveTarget))
							{
								StopMovement();
								MakeMovement();
							}
						}
					}
				}
			}
		}
     }
    #endregion


    #region Dead Scene
	bool IsInDeadScene()
	{
		return animScript.IsInDeadScene();
	}

	/// <summary>
	/// Removes the target from the attracted list and swaps its animator only if it has no
	/// uncontrollable action. It then hooks the worker's animation events to OnAgentAnimCalled,
	/// queues it for the effect and kills it; failures in the kill block are swallowed.
	/// </summary>
	void StartDeadScene(WorkerModel target)
	{
		animScript.OnStartDeadScene();

		if (attracted.Contains(target))
		{
			attracted.Remove(target);
		}

		if (target.unconAction == null)
		{
			//if not take uncontrollable action, change animator
			target.GetWorkerUnit().animChanger.ChangeAnimatorWithUniqueFace(WorkerSpine.AnimatorName.BigBirdAgentDead, false);
		}

		//Add Animation Callback
		target.GetWorkerUnit().animEventHandler.SetAnimEvent(OnAgentAnimCalled);

		moveTarget = null;

		//Add Agent to Queue
		deadScene.Enqueue(target);

		try
		{
			target.specialDeadScene = true;
			target.SetSpecialDeadScene(WorkerSpine.AnimatorName.BigBirdAgentDead, false);
			target.workerAnimator.SetBool("Dead", true);
			target.Die();
		}
		catch(System.Exception)
		{
		}
	}

	/// <summary>
	/// Called when the dead-scene animation ends: starts the pause and forgets the officers already
	/// taken.
	/// </summary>
	public void OnEndDeadScene()
	{
		motionDelayTimer.StartTimer(motionDelay);

		alive.Clear();
	}

	/// <summary>
	/// Only one event id is handled; it spawns the effect on the oldest queued worker.
	/// </summary>
	public void OnAgentAnimCalled(int i)
	{
		switch (i)
		{
			//DeadEffect
			case 100008:
				AgentDeadScene();
				break;

			default:
				break;

		}
	}

	/// <summary>
	/// Extra events on an empty queue do nothing.
	/// </summary>
	void AgentDeadScene()
	{
		if (deadScene.Count > 0)
		{
			WorkerModel worker = deadScene.Dequeue();

			MakeAgentDeadEffect(worker, _effect_boom);
		}
	}

	/// <summary>
	/// Loads the prefab under _effect_src and parents it to the worker's unit with zero offset,
	/// unit scale and no rotation. On failure it logs and returns whatever was created, which may
	/// be null.
	/// </summary>
	UnityEngine.GameObject MakeAgentDeadEffect(WorkerModel worker, string src)
	{
		UnityEngine.GameObject obj = null;
		try
		{
			// Small agent Dead
			obj = Prefab.LoadPrefab(_effect_src + src);
			obj.transform.SetParent(worker.GetWorkerUnit().gameObject.transform);
			obj.transform.localPosition = UnityEngine.Vector3.zero;
			obj.transform.localScale = UnityEngine.Vector3.one;
			obj.transform.localRotation = UnityEngine.Quaternion.identity;
		}
		catch(System.Exception exception)
		{
			UnityEngine.Debug.LogError(exception);
		}

		return obj;
	}
	#endregion

	#region Cast
	bool IsCasting()
	{
		return animScript.IsCasting();
	}

	/// <summary>
	/// Stops the bird, plays the cast and starts the 3–5 s channel timer that UniqueEscape checks.
	/// </summary>
	void StartCast()
	{
		StopMovement();

		animScript.OnStartCast();

		attractTimer.StartTimer(attractTime);
	}

	void CancelCast()
	{
		animScript.OnCancelCast();

		attractTimer.StopTimer();
	}

	/// <summary>
	/// Picks a target again at completion, so the attracted worker can differ from the one seen
	/// when the cast began; the success animation plays even if none is found.
	/// </summary>
	void SuccessCast()
	{
		WorkerModel worker = null;

		if (TryAttract(out worker))
        Attract(worker);

		animScript.OnSuccessCast();
	}

	//called when casting animation is ended
	public void OnEndCast()
	{
		// Like OnEndDeadScene, this starts the pause that holds the bird still.
		motionDelayTimer.StartTimer(motionDelay);

	}
	#endregion

	#region Move

	/// <summary>
	/// Also clears the move target, so the next MakeMovement chooses again.
	/// </summary>
	void StopMovement()
	{
		moveTarget = null;

		animScript.OnStop();

		movable.StopMoving();
	}

	/// <summary>
	/// Keeps the current move target or asks GetMoveTarget for one. A valid target is chased
	/// through its movable node; otherwise the bird heads to a roaming point from MapGraph.
	/// Exceptions are swallowed, leaving the movement as it was.
	/// </summary>
	void MakeMovement()
	{
		try
		{
		    if (OtherBirdState == BossBird.OtherBirdState.MOVETOGATE)
			{
		        return;
		    }

		    if (moveTarget == null)
		    {
		        moveTarget = GetMoveTarget();
		    }

		    if (MoveTargetable(moveTarget))
		    {
		        model.MoveToMovable(moveTarget.GetMovableNode());
		    }
		    else
		    {
		        MapNode node = MapGraph.instance.GetCreatureRoamingPoint();

		        model.MoveToNode(node);
		    }

		    animScript.OnMove();
		}
        catch (System.Exception)
        {

        }
	}

	//when birdface is moved (step like a bird)
	public void OnStep()
	{
		// The camera shakes on each step only while cameraSensored is true.
		if (cameraSensored)
		{
			CameraMover.instance.Recoil(1, 0.3f, 4, 0.4f);
		}

		this.MakeSound(_sound_walk);
	}

	public void OnAttractSound()
	{
		this.MakeSound(_sound_attract);
	}

	public void OnDeadSceneSound_1()
	{
		this.MakeSound(_sound_dead1);
	}

	public void OnDeadSceneSound_2()
	{
		this.MakeSound(_sound_dead2);
	}

	
	#endregion

	#region Attract
	/// <summary>
	/// Starts a dead scene on at most one worker in range per call, and does nothing while casting.
	/// Priority is a random attracted worker, then the endangered agent with the lowest HP, then a
	/// random officer that passed its roll. Example: with nothing attracted, agents at 20/100 and
	/// 25/100 HP both qualify, and the 20 HP agent is chosen.
	/// </summary>
	void CheckDeadScene()
	{
		if (IsCasting())
		{
			return;
		}

		//Get Workers In Range
		List<WorkerModel> workers = new List<WorkerModel>(GetWorkersInRange(_deadSceneRangeMax, _deadSceneRangeMin, true));

		// The facing-filtered workers within 2.75 scaled units are sorted into these three pools.
		List<WorkerModel> agentsAttracted = new List<WorkerModel>();
		List<WorkerModel> agentsDanger = new List<WorkerModel>();
		List<WorkerModel> officersCandi = new List<WorkerModel>();

		WorkerModel deadSceneTarget = null;

		foreach (WorkerModel worker in workers)
		{
			if (worker.HasUnitBuf(UnitBufType.BIGBIRD_ATTRACT))
			{
				agentsAttracted.Add(worker);
				continue;
			}

			if (worker is AgentModel)
			{
				// Uses current over max HP; an agent at exactly 30% qualifies.
				if ((worker.hp / worker.maxHp) <= _agentDeadSceneHpConditionRatio)
				{
					if (!worker.invincible)
					{
						agentsDanger.Add(worker);
					}
				}
			}
			else if (worker is OfficerModel)
			{
				OfficerModel old = worker as OfficerModel;

				if (alive.Contains(old))
				{
					continue;
				}

				if (old.invincible)
				{
					continue;
				}

				if (this.Prob(_officeDeadSceneProb))
				{
					officersCandi.Add(worker);
				}
			}
		}

		if (agentsAttracted.Count > 0)
		{
			deadSceneTarget = agentsAttracted[UnityEngine.Random.Range(0, agentsAttracted.Count)];
		}
		else if (agentsDanger.Count > 0)
		{
			//Find Minimum
			WorkerModel targetW = null;
			// Starting value for the minimum search; agents with 10000 HP or more are never
			// picked.
			float hp = 10000f;

			foreach (WorkerModel worker in agentsDanger)
			{
				if (worker.hp < hp)
				{
					targetW = worker;
					hp = worker.hp;
				}
			}

			deadSceneTarget = targetW;
		}
		else if (officersCandi.Count > 0)
		{
			deadSceneTarget = officersCandi[UnityEngine.Random.Range(0, officersCandi.Count)];
			// Recorded so the same officer is not picked again until alive is cleared.
			alive.Add(deadSceneTarget as OfficerModel);
		}

		if (deadSceneTarget != null)
		{
			// Control is taken before the dead scene starts.
			deadSceneTarget.LoseControl();
			StartDeadScene(deadSceneTarget);
		}

	}

	public void CancelAttract()
	{
		// Iterates over a copy because CancelAttract(worker) removes entries from attracted.
		List<WorkerModel> list = new List<WorkerModel>(attracted);

		foreach (WorkerModel worker in list)
		{
			CancelAttract(worker);
		}
	}

	/// <summary>
	/// Ignores workers that were never attracted. For a living worker it ends any uncontrollable
	/// action, restores control and animator, and removes the attract buf; dead or alive, the
	/// worker leaves the list.
	/// </summary>
	public void CancelAttract(WorkerModel worker)
	{
		if (!attracted.Contains(worker))
			return;

		if (!worker.IsDead())
		{
			if (worker.unconAction != null)
			{
				worker.ClearUnconCommand();
				worker.StopAction();
				worker.GetControl();
				worker.GetWorkerUnit().animChanger.ChangeAnimator();
			}

			worker.RemoveUnitBuf(worker.GetUnitBufByType(UnitBufType.BIGBIRD_ATTRACT));
		}

		attracted.Remove(worker);
	}

	/// <summary>
	/// Searches the whole sefira of the current passage. Officers are chosen at random with a 40%
	/// roll or when no agents are present; otherwise the attractable agent with the lowest max HP
	/// wins. Example: with the roll failing, agents with max HP 80 and 120 give the 80 one.
	/// </summary>
	bool TryAttract(out WorkerModel target)
	{
		target = null;

		if (currentPassage == null)
			return false;

		Sefira sefira = SefiraManager.instance.GetSefira(currentPassage.GetSefiraName());

		//Get officer
		List<WorkerModel> officerCands = new List<WorkerModel>();
		List<AgentModel> agents = new List<AgentModel>();
		List<OfficerModel> officers = new List<OfficerModel>();
		if (!GetWorkersInSefira(sefira, ref agents, ref officers))
			return false;

		bool Officer = Prob(_attractOfficerProb);

		if (officers.Count > 0 && (Officer || (!Officer && agents.Count <= 0)))
		{
			foreach (OfficerModel worker in officers)
			{
				if (!CheckAttractCondition(worker))
					continue;

				officerCands.Add(worker);
			}

			target = officerCands[UnityEngine.Random.Range(0, officerCands.Count)];
		}
		else if (agents.Count > 0)
		{
			//Get Lowest level agent
			AgentModel agent = null;
			// Tracks the lowest maxHp seen so far.
			float workLv = 10000f;

			foreach (AgentModel worker in agents)
			{
				if (!CheckAttractCondition(worker))
					continue;

				if (worker.maxHp < workLv)
				{
					agent = worker;
					workLv = worker.maxHp;
				}
			}

			target = agent;
		}

		return target != null;
	}

	void Attract(WorkerModel target)
	{
		if (attracted.Contains(target))
			return;

		// The buf holds a reference to this bird; the Contains check above makes duplicate calls
		// do nothing.
		target.AddUnitBuf(new BigBirdAttractBuf(this));
		attracted.Add(target);
	}

	/// <summary>
	/// Adds attractable workers from every passage of the sefira to the given lists and reports
	/// whether any were found; iterates a copy of the passage list.
	/// </summary>
	bool GetWorkersInSefira(Sefira sefira, ref List<AgentModel> agents, ref List<OfficerModel> officers)
	{
		List<PassageObjectModel> passages = new List<PassageObjectModel>(sefira.passageList);

		foreach (PassageObjectModel passage in passages)
		{
			foreach (MovableObjectNode node in passage.GetEnteredTargets())
			{
				WorkerModel worker = node.GetUnit() as WorkerModel;

				if (worker == null)
					continue;

				if (!CheckAttractCondition(worker))
					continue;

				if (worker is AgentModel)
					agents.Add(worker as AgentModel);
				else if (worker is OfficerModel)
					officers.Add(worker as OfficerModel);
			}
		}

		if ((agents.Count + officers.Count) <= 0)
			return false;

		return true;
	}
	#endregion

	#region Ranged Workers
	/// <summary>
	/// With no current passage, scans all workers and keeps those on the same edge as the bird, or
	/// on the same node if the bird is not on an edge. Otherwise it scans the units inside the
	/// passage. Either way dead, invincible and betrayer-buffed workers are skipped.
	/// </summary>
	List<WorkerModel> GetWorkersInRange(float rangeMax, float rangeMin = 0f, bool hasDir = true)
    {
        List<WorkerModel> workers = new List<WorkerModel>();

        //Get Workers From Current Passage...
        if (currentPassage == null)
        {
            List<WorkerModel> list = new List<WorkerModel>(WorkerManager.instance.GetWorkerList());

            foreach (WorkerModel worker in list)
            {
                if (worker.IsDead())
                {
                    continue;
                }

                if (worker.invincible)
                {
                    continue;
                }

                if (worker.HasUnitBuf(UnitBufType.DEATH_ANGEL_BETRAYER))
                {
                    continue;
                }

                if (!IsInRange(worker, rangeMax, rangeMin, hasDir))
                {
                    continue;
                }

                if (movable.currentEdge != null)
                {
                    if (movable.currentEdge == worker.GetMovableNode().currentEdge)
                    {
                        workers.Add(worker);
                    }
                }
                else if (movable.currentNode != null)
                {
                    if(movable.currentNode == worker.GetMovableNode().currentNode)
                    {
                        workers.Add(worker);
                    }
                }
            }

            return workers;
        }

        foreach (MovableObjectNode node in currentPassage.GetEnteredTargets())
        {
            WorkerModel worker = node.GetUnit() as WorkerModel;

            if (worker == null)
            {
                continue;
            }

            if (worker.IsDead())
            {
                continue;
            }

            if (worker.invincible)
            {
                continue;
            }

            if (worker.HasUnitBuf(UnitBufType.DEATH_ANGEL_BETRAYER))
            {
                continue;
            }

            if (!IsInRange(worker, rangeMax, rangeMin, hasDir))
            {
                continue;
            }

            workers.Add(worker);
        }

        return workers;
    }

    /// <summary>
    /// With hasDir, workers behind the bird's facing are rejected: facing LEFT rejects a larger x,
    /// and a worker at the same x passes. The distance must then lie within rangeMin..rangeMax
    /// inclusive.
    /// </summary>
    bool IsInRange(WorkerModel target, float rangeMax, float rangeMin = 0f, bool hasDir = true)
    {
        float x;

        UnityEngine.Vector3 workerViewPos = target.GetCurrentViewPosition();
        x = workerViewPos.x;

        float birdX = model.GetCurrentViewPosition().x;
        if (hasDir)
        {
            if (model.GetDirection() == UnitDirection.LEFT)
            {
                if (x > birdX)
                {
                    return false;
                }
            }
            else
            {
                if (x < birdX)
                {
                    return false;
                }
            }
        }

        if (GetDistance(target) > rangeMax)
        {
            return false;
        }
        if (GetDistance(target) < rangeMin)
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// Divides the view distance by the passage scale factor, or by 1 without a passage. Example:
    /// 5.5 units apart in a passage with scale 2 gives 2.75, just inside the dead-scene range.
    /// </summary>
    float GetDistance(WorkerModel target)
    {
        UnityEngine.Vector2 targetPos = target.GetCurrentViewPosition();
        UnityEngine.Vector2 birdPos = movable.GetCurrentViewPosition();

        UnityEngine.Vector2 workerBirdDistance = targetPos - birdPos;

        float distance = workerBirdDistance.magnitude;

        float scale = 1f;
        if (currentPassage != null)
            scale = currentPassage.scaleFactor;

        return distance / scale;
    }

    /// <summary>
    /// Any living, non-null worker counts.
    /// </summary>
    bool IsHostile(WorkerModel worker)
    {
        if(worker == null)
        {
            return false;
        }
        if (worker.IsDead())
        {
            return false;
        }

        return true;
    }
    #endregion
    
    #region GoMoveToGate
    /// <summary>
    /// Attractable means alive, not already attracted, not under an uncontrollable action, not
    /// invincible and without the betrayer buf; agents must also not be working and must be
    /// attack-targetable.
    /// </summary>
    bool CheckAttractCondition(WorkerModel worker)
    {
        if (!IsHostile(worker))
        {
            return false;
        }
        
        if (attracted.Contains(worker))
        {
            return false;
        }

        if (worker.unconAction != null)
        {
            return false;
        }

        if (worker.invincible)
        {
            return false;
        }

        if (worker.HasUnitBuf(UnitBufType.DEATH_ANGEL_BETRAYER))
        {
            return false;
        }

        if (worker is AgentModel)
        {
            AgentModel agent = worker as AgentModel;

            if (agent.currentSkill != null)
            {
                return false;
            }

            if (agent.cannotBeAttackTargetable)
            {
                return false;
            }
            
        }

        return true;
    }

    /// <summary>
    /// Picks at random among attracted workers that can be chased and carry the buf, preferring
    /// phase THIRD, then SECOND, then FIRST; returns null if there are none.
    /// </summary>
    WorkerModel GetMoveTarget()
    {
        WorkerModel worker = null;

        List<WorkerModel> first = new List<WorkerModel>();
        List<WorkerModel> second = new List<WorkerModel>();
        List<WorkerModel> third = new List<WorkerModel>();

        foreach (WorkerModel candidate in attracted)
        {
            if (MoveTargetable(candidate))
            {
                if (candidate.HasUnitBuf(UnitBufType.BIGBIRD_ATTRACT))
                {
                    BigBirdAttractBuf buff = candidate.GetUnitBufByType(UnitBufType.BIGBIRD_ATTRACT) as BigBirdAttractBuf;
                    
                    switch (buff.phase)
                    {
                        case BigBirdAttractBuf.Phase.THIRD:
                            {
                                first.Add(candidate);

                                break;
                            }

                        case BigBirdAttractBuf.Phase.SECOND:
                            {
                                second.Add(candidate);
                                
                                break;
                            }

                        case BigBirdAttractBuf.Phase.FIRST:
                            {
                                third.Add(candidate);

                                break;
                            }

                        default:
                            break;
                    }

                    continue;
                }
            }
        }

        if (first.Count > 0)
        {
            worker = first[UnityEngine.Random.Range(0, first.Count)];
        }
        else if (second.Count > 0)
        {
            worker = second[UnityEngine.Random.Range(0, second.Count)];
        }
        else if (third.Count > 0)
        {
            worker = third[UnityEngine.Random.Range(0, third.Count)];
        }

        return worker;
    }

    /// <summary>
    /// Null or dead workers are never chased, and neither are agents that are working or
    /// untargetable; officers only need to be alive.
    /// </summary>
    bool MoveTargetable(WorkerModel worker)
    {
        AgentModel agent = worker as AgentModel;
        if(worker == null)
        {
            return false;
        }

        if (worker.IsDead())
        {
            return false;
        }

        if (agent != null)
        {
            if (agent.currentSkill != null)
            {
                return false;
            }

            if (agent.cannotBeAttackTargetable)
            {
                return false;
            }
        }

        return true;
    }
    #endregion

    #region Observer
    /// <summary>
    /// Subscribes to or unsubscribes from agent and officer death notices, and records the state in
    /// observingDanger.
    /// </summary>
    void SetObserver(bool active)
    {
        if (active)
        {
            Notice.instance.Observe(NoticeName.OnAgentDead, this);
            Notice.instance.Observe(NoticeName.OnOfficerDie, this);
        }
        else
        {
            Notice.instance.Remove(NoticeName.OnAgentDead, this);
            Notice.instance.Remove(NoticeName.OnOfficerDie, this);
        }

        observingDanger = active;
    }

    /// <summary>
    /// Ignored once the counter is zero. Each agent or officer death not caused by execution and
    /// not yet counted adds one; every fifth lowers the counter and restarts the count. Example:
    /// five distinct deaths with the counter at 3 leave it at 2.
    /// </summary>
    public void OnNotice(string notice, params object[] param)
    {
        if (model.qliphothCounter <= 0)
            return;

        if (notice == NoticeName.OnAgentDead)
        {
            AgentModel worker = param[0] as AgentModel;

            if (worker == null)
            {
                return;
            }

            if (worker.DeadType == DeadType.EXECUTION)
            {
                return;
            }

			if (dead.Contains(worker))
			{
				return;
			}

            dead.Add(worker);

            deadCnt++;
            if (deadCnt >= _subQliphothCondition)
            {
                deadCnt = 0;
                model.SubQliphothCounter();
            }
        }
        else if (notice == NoticeName.OnOfficerDie)
        {
            OfficerModel worker = param[0] as OfficerModel;

            if (worker == null)
            {
                return;
            }

            if (worker.DeadType == DeadType.EXECUTION)
            {
                return;
            }

			if (dead.Contains(worker))
			{
				return;
			}

			dead.Add(worker);

            deadCnt++;
            if (deadCnt >= _subQliphothCondition)
            {
                deadCnt = 0;
                model.SubQliphothCounter();
            }
        }
    }
    #endregion

    #region bidirectional passage for light number 6 - [Sefira] Casting
    /// <summary>
    /// Relights the previous sefira if it differs, sends a blackout notice for each passage of the
    /// target, and records the target as prevSefira.
    /// </summary>
    public void MakeSefiraDarkly(Sefira targetSefira)
	{
		if (prevSefira != null && !object.ReferenceEquals(prevSefira, targetSefira))
			MakeSefiraBrightly(prevSefira);

		foreach (PassageObjectModel passage in targetSefira.passageList)
		{
			Notice.instance.Send(NoticeName.PassageBlackOut, passage);
		}

		prevSefira = targetSefira;
	}

	/// <summary>
	/// Sends the relight notice for each passage and leaves prevSefira unchanged.
	/// </summary>
	private void MakeSefiraBrightly(Sefira targetSefira)
	{
		foreach (PassageObjectModel passage in targetSefira.passageList)
		{
			Notice.instance.Send(NoticeName.PassageWhitle, passage);
		}
	}
	#endregion
	#endregion




	#region Sound source
	/// <summary>
	/// Looks the key up in the creature's sound table; a missing or null entry gives an empty
	/// string.
	/// </summary>
	public string GetSoundSrc(string key)
	{
		string src = string.Empty;

		if (model.metaInfo.soundTable.TryGetValue(key, out src))
		{
			//do nothing
		}

		return src ?? string.Empty;
	}

	/// <summary>
	/// Plays once at the unit's position; a key with no entry returns null without playing.
	/// </summary>
	public override SoundEffectPlayer MakeSound(string src, float vol)
	{
		string effectSrc = GetSoundSrc(src);

		if (effectSrc == string.Empty)
		{
			return null;
		}

		return SoundEffectPlayer.PlayOnce(effectSrc, model.Unit.gameObject.transform.position, vol);
	}
	/// <summary>
	/// Same lookup as the overload above, without passing a volume.
	/// </summary>
	public override SoundEffectPlayer MakeSound(string src)
	{
		string effectSrc = GetSoundSrc(src);

		if (effectSrc == string.Empty)
		{
			return null;
		}

		return SoundEffectPlayer.PlayOnce(effectSrc, model.Unit.gameObject.transform.position);
	}

    #endregion

    #region MoveToGate
    public void SetBoss(BossBird boss)
    {
        this.boss = boss;
    }
    
    /// <summary>
    /// Sets MOVETOGATE first, so even an inactive unit leaves normal targeting. An active unit
    /// speeds up, cancels its cast and attracts, and escapes if not already escaped. Unless a dead
    /// scene is running, it is then sent to dest with OnArrivedAndHide as the move's end callback,
    /// and suppression is cancelled. A dead scene returns before both of those steps.
    /// </summary>
    public void MakeMoveToGate(MapNode dest)
    {
		_otherBirdState = BossBird.OtherBirdState.MOVETOGATE;

		if (!Unit.gameObject.activeInHierarchy)
		{
			return;
		}

        model.movementScale = _specialSpeed;

        CancelCast();
        CancelAttract();

        if (!model.IsEscapedOnlyEscape())
        {
            model.SetQliphothCounter(0);
            this.Escape();
        }

		if (IsInDeadScene())
		{
			StopMovement();
			return;
		}

		model.MoveToNode(dest);

		// The end callback is attached only when MoveToNode produced a MoveCreatureCommand.
		if (model.GetCurrentCommand() is MoveCreatureCommand)
		{
			MoveCreatureCommand mv = model.GetCurrentCommand() as MoveCreatureCommand;
			mv.SetEndCommand(this.OnArrivedAndHide);
		}

        model.ForcelyCancelSuppress();
    }

    /// <summary>
    /// Reports arrival, hides the unit and movable node, and relights the sefira; OnBossSuppressed
    /// or ParamInit shows them again.
    /// </summary>
    public void OnArrivedAndHide()
    {
        boss.OnBirdArrived(this);

        Unit.gameObject.SetActive(false);
        model.GetMovableNode().SetActive(false);

		//Revert light number 6
		if (prevSefira != null)
			MakeSefiraBrightly(prevSefira);
    }

    public void OnBossActivate()
    {
		boss_activated = true;
    }

    /// <summary>
    /// Returns the bird to NORMAL, suppresses the model and shows the unit again.
    /// </summary>
    public void OnBossSuppressed()
	{
		this._otherBirdState = BossBird.OtherBirdState.NORMAL;
		boss_activated = false;
        model.Suppressed();
        this.Unit.gameObject.SetActive(true);
        model.GetMovableNode().SetActive(true);
    }

	/// <summary>
	/// While the boss is active, its collection opens instead and false is returned.
	/// </summary>
	public override bool OnOpenCollectionWindow() {
		if (boss_activated) {
			boss.OpenBossBirdCollection();
		}

		return !boss_activated;
	}

    public void OnGateSuppressed()
    {
        OnBossSuppressed();
    }
    #endregion
}
#endregion
