/*
 * Runs an ordeal machine that waits out a cooldown, sets IsAvailable, and then spawns weaker
 * ordeal machines when CreateStart is called. The animation script calls OnSpawn once per spawn
 * and OnSpawnEnd when done, and OnSpawnEnd restarts the cooldown. Damage is blocked whenever the
 * animation reports spawning.
 */
using System;
using UnityEngine;

public class MachineDusk : MachineOrdealCreature
{
	private int spawnNum;

	private bool _isAvailable;

	private const float _createCoolTimeMax = 45f;

	private const float _createCoolTimeMIn = 60f;

	private const float _createInitCoolTimeMax = 12f;

	private const float _createInitCoolTimeMin = 6f;

	private const int _spawnDawnProb = 50;

	private const float _radius = 1.75f;

	private Timer spawnCoolTimer = new Timer();

	private MachineDuskAnim _animScript;

	private static float createCoolTime => UnityEngine.Random.Range(60f, 45f);

	private static float createInitCoolTime => UnityEngine.Random.Range(6f, 12f);

	public bool IsAvailable
	{
		get
		{
			return _isAvailable;
		}
		set
		{
			_isAvailable = value;
		}
	}

	public MachineDuskAnim animScript
	{
		get
		{
			if (_animScript == null)
			{
				_animScript = base.Unit.animTarget as MachineDuskAnim;
			}
			return _animScript;
		}
	}

	public override void OnViewInit(CreatureUnit unit)
	{
		base.OnViewInit(unit);
		animScript.SetScript(this);
		// The first spawn window opens 6 to 12 seconds after the view is set up.
		spawnCoolTimer.StartTimer(createInitCoolTime);
	}

	public override void OnFixedUpdate(CreatureModel creature)
	{
		base.OnFixedUpdate(creature);
		if (!(model.hp <= 0f))
		{
			model.CheckNearWorkerEncounting();
			if (spawnCoolTimer.RunTimer())
			{
				IsAvailable = true;
			}
		}
	}

	public override bool CanTakeDamage(UnitModel attacker, DamageInfo dmg)
	{
		if (base.CanTakeDamage(attacker, dmg))
		{
			// Base checks apply first; the machine is immune only while the animation is spawning.
			return !IsSpawning();
		}
		return false;
	}

	public override bool OnAfterSuppressed()
	{
		// Runs OnDie itself and returns false.
		OnDie();
		return false;
	}

	public void CreateStart(int spawnNum)
	{
		IsAvailable = false;
		animScript.OnCreateStart();
		this.spawnNum = spawnNum;
	}

	public void OnSpawnStart()
	{
	}

	public void OnSpawn()
	{
		// Each call spawns one creature at the current node, half DAWN and half NOON. After
		// CreateStart(3), only the first three calls spawn, and nothing spawns while the game is
		// stopped.
		if (GameManager.currentGameManager.state != GameState.STOP && spawnNum > 0)
		{
			spawnNum--;
			OrdealLevel ordealLevel = OrdealLevel.NOON;
			if (Prob(50))
			{
				ordealLevel = OrdealLevel.DAWN;
			}
			_ordealScript.MakeOrdealCreature(ordealLevel, movable.currentNode);
			animScript.MakeSpawnEffect();
		}
	}

	public void OnSpawnEnd()
	{
		// IsAvailable stays false from CreateStart until this cooldown runs out.
		spawnCoolTimer.StartTimer(createCoolTime);
	}

	private bool IsSpawning()
	{
		return animScript.IsSpawning();
	}

	public override float GetRadius()
	{
		return 1.75f;
	}
}
