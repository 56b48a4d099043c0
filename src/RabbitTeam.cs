/*
 * Runs one team of four rabbits, one per RwbpType, spawned around the area's summon node and
 * registered with RabbitManager. At most once per aiFreq the team picks, at random, one of its
 * corridors holding an attackable non-rabbit unit and orders every living rabbit to move to it and
 * attack. When no corridor holds a target, a closeFreq timer starts; if it runs out before a new
 * target appears, the team marks itself cleared, which RabbitManager reads to clear the squad.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class RabbitTeam
{
	public RabbitTeam()
	{
		rabbits = new List<RabbitModel>();
		_aiTimer = new Timer();
		_clearTimer = new Timer();
	}

	public bool IsCleared
	{
		get
		{
			return _cleared;
		}
	}

	public void Init(RabbitOperationArea area)
	{
		_area = area;
		RabbitModel rabbitModel = new RabbitModel(RwbpType.R);
		RabbitModel rabbitModel2 = new RabbitModel(RwbpType.W);
		RabbitModel rabbitModel3 = new RabbitModel(RwbpType.B);
		RabbitModel rabbitModel4 = new RabbitModel(RwbpType.P);
		MovableObjectNode movableObjectNode = new MovableObjectNode(false);
		movableObjectNode.SetCurrentNode(area.summonNode);
		// Two rabbits stand on the left of the summon node and two on the right, each at a random
		// offset between 0 and 1.
		rabbitModel.GetMovableNode().Assign(movableObjectNode.GetSideMovableNode(UnitDirection.LEFT, UnityEngine.Random.Range(0f, 1f)));
		rabbitModel2.GetMovableNode().Assign(movableObjectNode.GetSideMovableNode(UnitDirection.LEFT, UnityEngine.Random.Range(0f, 1f)));
		rabbitModel3.GetMovableNode().Assign(movableObjectNode.GetSideMovableNode(UnitDirection.RIGHT, UnityEngine.Random.Range(0f, 1f)));
		rabbitModel4.GetMovableNode().Assign(movableObjectNode.GetSideMovableNode(UnitDirection.RIGHT, UnityEngine.Random.Range(0f, 1f)));
		RabbitManager.instance.RegisterRabbit(rabbitModel);
		RabbitManager.instance.RegisterRabbit(rabbitModel2);
		RabbitManager.instance.RegisterRabbit(rabbitModel3);
		RabbitManager.instance.RegisterRabbit(rabbitModel4);
		rabbits.Add(rabbitModel);
		rabbits.Add(rabbitModel2);
		rabbits.Add(rabbitModel3);
		rabbits.Add(rabbitModel4);
		UpdateTargetPassage();
	}

	/// <summary>
	/// Returns the first non-rabbit unit in the corridor that is attack-targetable, or null if
	/// there is none.
	/// </summary>
	private UnitModel GetRabbitsTarget(PassageObjectModel p)
	{
		foreach (MovableObjectNode movableObjectNode in p.GetEnteredTargets())
		{
			UnitModel unit = movableObjectNode.GetUnit();
			if (unit == null)
			{
				continue;
			}
			if (!(unit is RabbitModel))
			{
				if (unit.IsAttackTargetable())
				{
					return unit;
				}
			}
		}
		return null;
	}

	public bool ExistsTargetPassage()
	{
		return !(_currentTargetPassage == null);
	}

	private void UpdateTargetPassage()
	{
		List<PassageObjectModel> list = new List<PassageObjectModel>();
		foreach (PassageObjectModel p in _area.passages)
		{
			if (GetRabbitsTarget(p) != null)
			{
				list.Add(p);
			}
		}
		if (0 < list.Count)
		{
			// Every living rabbit gets the first target of the chosen corridor, each through its
			// own node copy, and any pending clear countdown is stopped.
			_currentTargetPassage = list[UnityEngine.Random.Range(0, list.Count)];
			using (List<RabbitModel>.Enumerator enumerator = rabbits.GetEnumerator())
			{
				while (enumerator.MoveNext())
				{
					RabbitModel rabbitModel = enumerator.Current;
					if (!rabbitModel.IsDead())
					{
						UnitModel rabbitsTarget = GetRabbitsTarget(_currentTargetPassage);
						if (rabbitsTarget == null)
						{
							break;
						}
						MovableObjectNode movableObjectNode = new MovableObjectNode(false);
						movableObjectNode.Assign(rabbitsTarget.GetMovableNode());
						rabbitModel.SetCommand(new RabbitMovingAttackCommand(movableObjectNode));
						_clearTimer.StopTimer();
					}
				}
				return;
			}
		}
		_currentTargetPassage = null;
		// The countdown is not restarted while it is running, so it measures from the first check
		// that found no target.
		if (!_clearTimer.started)
		{
			_clearTimer.StartTimer(closeFreq);
		}
	}

	public void OnFixedUpdate()
	{
		// Cleared is permanent: once the countdown ends, the team stops choosing targets for good.
		if (_clearTimer.RunTimer())
		{
			_cleared = true;
		}
		if (_cleared)
		{
			return;
		}
		_aiTimer.RunTimer();
		// Retargeting runs only when the aiTimer isn't running, so at most once per aiFreq
		// seconds, and a current corridor is kept while it still holds a target.
		if (_aiTimer.started)
		{
			return;
		}
		if (_currentTargetPassage != null)
		{
			if (GetRabbitsTarget(_currentTargetPassage) == null)
			{
				UpdateTargetPassage();
			}
		}
		else
		{
			UpdateTargetPassage();
		}
		_aiTimer.StartTimer(aiFreq);
	}

	/// <summary>
	/// A team with no rabbits also counts as all dead.
	/// </summary>
	public bool IsDeadAll()
	{
		foreach (RabbitModel rabbitModel in rabbits)
		{
			if (!rabbitModel.IsDead())
			{
				return false;
			}
		}
		return true;
	}

	public void ClearOperation()
	{
		foreach (RabbitModel rabbitModel in rabbits)
		{
			if (!rabbitModel.IsDead())
			{
				rabbitModel.ClearOperation();
			}
		}
	}

	public SefiraEnum sefira;

	private const float aiFreq = 1f;

	private const float closeFreq = 10f;

	private RabbitOperationArea _area;

	public List<RabbitModel> rabbits;

	private Timer _aiTimer;

	private Timer _clearTimer;

	private PassageObjectModel _currentTargetPassage;

	private bool _cleared;
}
