/*
 * Animates the Dango creature, whose body slides between three level pivots as it grows. SetLevel
 * picks the pivot and shadows for the new level and starts a one second slide. FixedUpdate
 * advances the slide only while the movable node is moving; when the slide ends, the body snaps to
 * the pivot and the left and right edge pivots are recomputed. _attackState tracks an attack from
 * StartAttack until AttackEnd, SetLevel or ResetAnim. SetScript must run first, since it sets the
 * starting pivot and the updates read script.
 */
using UnityEngine;

public class DangoCreatureAnim : CreatureAnimEventCalled
{	
	public const float PivotChangeTime = 1.0f;
	public const float zeroFix = 0.5f;

	public const string GutEffectSrc = "Effect/Creature/DangoCreature/DangoLv3";

	public Transform Level1Pivot;
	public Transform Level2Pivot;
	public Transform Level3Pivot;

	public Transform LeftPivot;
	public Transform RightPivot;

	[Header ("EventHandler")]
	public DangoCreatureEventHandler eventHandler;

	[Header ("Shadow")]
	public GameObject Shadow_lv2;
	public GameObject Shadow_lv3;

	[Header ("Effect")]
	public Transform GutEffectPivot;

	private Transform StartPivot;
	private Transform CurrentPivot;

	private Timer PivotChangeTimer = new Timer();

	DangoCreature script;

	SpineOptimizerModule _module;

	public Transform DangoTr
	{
		get { return animator.transform; }
	}

	public void SetScript(DangoCreature dangoCreature)
	{
		script = dangoCreature;
		CurrentPivot = Level1Pivot;
		StartPivot = Level1Pivot;
		
		PivotDataUpdate();

		eventHandler.SetAttackEndEvent(AttackEnd);
		eventHandler.SetDamageEvent(DamageInvoke);

		Shadow_lv2.SetActive(false);
		Shadow_lv3.SetActive(false);

		_module = new SpineOptimizerModule(animator.GetComponent<Spine.Unity.SkeletonRenderer>(), script.model);
	}

	bool _attackState = false;

	void Update()
	{
		if(_module != null) _module.Update();
	}

	public void AttackEnd()
	{
		animator.SetInteger("AttackType", 0);
		script.EndAttack();
		_attackState = false;
	}

	public void DamageInvoke()
	{
		// Passes the AttackType current at the damage frame; AttackEnd sets it back to 0.
		script.AttackDamageInvoke(animator.GetInteger("AttackType"));
	}

	public void MakeGutEffect()
	{
		GameObject effect = Prefab.LoadPrefab(GutEffectSrc);
		effect.transform.position = GutEffectPivot.position;
		effect.transform.localScale = Vector3.one;

		if(script.model.GetMovableNode().GetDirection() == UnitDirection.LEFT)
		{
			effect.transform.localRotation = Quaternion.Euler(new Vector3(0.0f, 0.0f, 180.0f));
		}
		else
		{
			effect.transform.localRotation = Quaternion.Euler(new Vector3(0.0f, 0.0f, -45.0f));
		}
	}

	public bool IsAttacking()
	{
		return _attackState;
	}

	public void StartAttack(int type = 0)
	{
		animator.SetInteger("AttackType",type);
		animator.SetTrigger("Attack");
		_attackState = true;
	}

	//단계별로 피벗을 변경해준다.
	public void SetLevel(string paramName, int level)
	{
		animator.SetInteger("Level", level);
		animator.SetTrigger(paramName);

		// A level below 2 uses pivot 1 with no shadows, level 2 uses pivot 2 with the level 2
		// shadow, and level 3 or more uses pivot 3 with both shadows.
		if(level < 2)
		{
			CurrentPivot = Level1Pivot;
			Shadow_lv2.SetActive(false);
			Shadow_lv3.SetActive(false);
		}
		else if(level < 3)
		{
			CurrentPivot = Level2Pivot;
			Shadow_lv2.SetActive(true);
			Shadow_lv3.SetActive(false);
		}
		else
		{
			CurrentPivot = Level3Pivot;
			Shadow_lv2.SetActive(true);
			Shadow_lv3.SetActive(true);
		}

		PivotChangeTimer.StartTimer(PivotChangeTime);
		_attackState = false;
	}

	public void ResetPivot()
	{
		CurrentPivot = Level1Pivot;
		StartPivot = CurrentPivot;
		// Snaps at once; a slide still running sees StartPivot equal to CurrentPivot on its next
		// step and stops.
		DangoTr.localPosition = CurrentPivot.localPosition;

		PivotDataUpdate();
	}

	override protected void FixedUpdate()
	{
		base.FixedUpdate();

		if(PivotChangeTimer.started && script.model.GetMovableNode().IsMoving())
			PivotChangeUpdate();
	}

	void PivotChangeUpdate()
	{
		//거리가 다르지 않다면 넘어감
		if(StartPivot == CurrentPivot)
		{
			PivotChangeTimer.StopTimer();
			return;
		}

		float lerpedX;
		// Only x is interpolated during the slide; y and z are set from the pivot when the slide
		// finishes.
		lerpedX = Mathf.Lerp(StartPivot.localPosition.x, CurrentPivot.localPosition.x, PivotChangeTimer.Rate);

		Vector3 pos = DangoTr.localPosition;
		pos.x = lerpedX;	//선형보간 및 이동
		DangoTr.localPosition = pos;

		if(PivotChangeTimer.RunTimer())
		{
			StartPivot = CurrentPivot;
			DangoTr.localPosition = CurrentPivot.localPosition;

			PivotDataUpdate();
		}
	}

	void PivotDataUpdate()
	{
		Vector3 left = Vector3.zero;
		Vector3 right = Vector3.zero;

		// Both edge pivots keep Level1Pivot's y and z; only x is changed.
		left = Level1Pivot.localPosition;
		right = Level1Pivot.localPosition;

		//레벨일떈 0.5
		//아닐때 +0.5
		if(CurrentPivot == Level1Pivot)
		{
			left.x = -zeroFix;
			right.x = zeroFix;
		}
		else
		{
			// The half width is the pivot's distance from the centre plus zeroFix, so a pivot at x
			// -1.2 gives edges at -1.7 and 1.7, while level 1 gives -0.5 and 0.5.
			float dis = Mathf.Abs(CurrentPivot.localPosition.x) + zeroFix;

			left.x = -dis;
			right.x = dis;
		}

		LeftPivot.localPosition = left;
		RightPivot.localPosition = right;
	}

	public void ResetAnim()
	{
		animator.SetInteger("Level", 0);
		animator.SetInteger("AttackType",0);
		animator.SetTrigger("Reset");
		_attackState = false;
	}

	public Transform GetLeft()
	{
		// Left and right are swapped when not facing right, so they are relative to facing.
		if(script.model.GetDirection() == UnitDirection.RIGHT)
			return LeftPivot;
		else
			return RightPivot;
	}

	public Transform GetRight()
	{
		if(script.model.GetDirection() == UnitDirection.RIGHT)
			return RightPivot;
		else
			return LeftPivot;
	}

	public override bool HasDeadMotion()
	{
		return true;
	}

	public override void PlayDeadMotion()
	{
		animator.SetTrigger("Dead");
	}
}
