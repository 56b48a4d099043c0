/*
 * A gate creature that levels up as birds enter and keeps calling the birds toward itself.
 * SetBirds must supply all four bird scripts before the first check. OnFixedUpdate runs that check
 * every five seconds while the gate stands in a passage and has health left. Each OnEnterBird call
 * advances the gate one level, and the third arrival drops it to LV4 and suppresses it. Only a
 * suppression that happens before LV4 is reported to the boss bird.
 */
using System.Collections.Generic;

public class BossGateWay : BirdCreatureBase
{
	public enum GateWayState
	{
		LV1,
		LV2,
		LV3,
		LV4
	}

	private const float stateCheckFreq = 5f;

	private GateWayState __GatewayState;

	private BossGateWayAnim _animScript;

	private BossBird bossBird;

	private BigBird bigBird;

	private SmallBird smallBird;

	private LongBird longBird;

	private Timer stateChecker = new Timer();

	public GateWayState gateWayState => __GatewayState;

	public BossGateWayAnim animScript
	{
		get
		{
			if (_animScript == null)
			{
				// The anim script is fetched once from the view unit and then cached.
				_animScript = (Unit.animTarget as BossGateWayAnim);
			}
			return _animScript;
		}
	}

	public override void OnInit()
	{
		base.OnInit();
		stateChecker.StartTimer(5f);
	}

	public override void OnViewInit(CreatureUnit unit)
	{
		base.OnViewInit(unit);
		animScript.SetScript(this);
		List<string> list = new List<string>();
		list.Add(CreatureModel.regionName[0]);
		list.Add(CreatureModel.regionName[1]);
		using (List<string>.Enumerator enumerator = list.GetEnumerator())
		{
			while (enumerator.MoveNext())
			{
				string current = enumerator.Current;
				model.observeInfo.OnObserveRegion(current);
			}
		}
	}

	public void SetBirds(BigBird big, SmallBird small, LongBird @long, BossBird boss)
	{
		bigBird = big;
		smallBird = small;
		longBird = @long;
		bossBird = boss;
	}

	public void OnEnterBird()
	{
		// LV1 and LV2 refill health and play the level-up animation. LV3 ends the gate. Further
		// calls in LV4 do nothing.
		switch (gateWayState)
		{
		case GateWayState.LV1:
			__GatewayState = GateWayState.LV2;
			OnSetState();
			break;
		case GateWayState.LV2:
			__GatewayState = GateWayState.LV3;
			OnSetState();
			break;
		case GateWayState.LV3:
			__GatewayState = GateWayState.LV4;
			model.hp = 0f;
			model.Suppressed();
			break;
		}
	}

	private void OnSetState()
	{
		// Restoring full health here throws away any damage dealt before the level-up.
		model.hp = model.maxHp;
		animScript.OnEnterBird();
	}

	private void BirdsCheck()
	{
		MapNode currentNode = movable.GetCurrentNode();
		bigBird.MakeMoveToGate(currentNode);
		smallBird.MakeMoveToGate(currentNode);
		longBird.MakeMoveToGate(currentNode);
	}

	public override void OnFixedUpdate(CreatureModel model)
	{
		if (!(currentPassage == null) && !(model.hp <= 0f) && stateChecker.RunTimer())
		{
			stateChecker.StartTimer(5f);
			BirdsCheck();
		}
	}

	public override bool OnAfterSuppressed()
	{
		if (gateWayState != GateWayState.LV4)
		{
			bossBird.OnGateWaySuppressed();
		}
		return false;
	}

	public override float GetRadius()
	{
		return 1f;
	}
}
