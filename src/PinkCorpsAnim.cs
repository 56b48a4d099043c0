/*
 * Animates the PinkCorps creature and its request UI. Start hides the UI and routes the event
 * handler's attack-end, animation and damage events here. Attack stores the attack type, so
 * OnAttackEnd reports it and OnGiveDamage recovers globally only for type 0. OnCalled maps event
 * numbers to PinkCorpsAnimKey and calls the matching script method.
 */
using UnityEngine;

public class PinkCorpsAnim : CreatureAnimEventCalled
{
	private enum PinkCorpsAnimKey
	{
		/// <summary>
		/// Value 0 matches no case in OnCalled, so event 0 does nothing.
		/// </summary>
		Empty,
		ChangeToBlack,
		DeadAnimPlayed,
		RecoverAnimPlayed,
		ExplosionSound,
		ChangeSound
	}

	private SpineOptimizerModule _module;

	public GameObject PinkActiveControl;

	public AnimatorEventHandler _eventHandler;

	public PinkCorpsRequestUI requestUI;

	public PinkCorps Script { get; private set; }

	/// <summary>
	/// Set only by Attack. It starts at 0, so damage events before any Attack take the recover
	/// path.
	/// </summary>
	public int CurrentAttackAnimType { get; private set; }

	public void SetScript(PinkCorps script)
	{
		Script = script;
		requestUI.SetPinkCorpsAnim(this);
		_module = new SpineOptimizerModule(((Component)animator).GetComponent<Spine.Unity.SkeletonRenderer>(), script.model, 1f);
	}

	private void Start()
	{
		((Component)requestUI).gameObject.SetActive(false);
		_eventHandler.SetAttackEndEvent(OnAttackEnd);
		_eventHandler.SetAnimEvent(OnCalled);
		_eventHandler.SetDamageEvent(OnGiveDamage);
	}

	private void Update()
	{
		if (_module != null)
		{
			_module.Update();
		}
	}

	public void OnSetState(PinkCorps.PinkCorpsState state)
	{
	}

	public void OnAttackEnd()
	{
		Script.OnAttackEnd(CurrentAttackAnimType);
	}

	public void OnGiveDamage()
	{
		if (CurrentAttackAnimType == 0)
		{
			Script.RecoverGlobal();
		}
	}

	public override void OnCalled(int i)
	{
		switch ((PinkCorpsAnimKey)i)
		{
		case PinkCorpsAnimKey.ChangeToBlack:
			Script.MakeBlackCorps();
			break;
		case PinkCorpsAnimKey.DeadAnimPlayed:
			Script.RequestReturn();
			break;
		case PinkCorpsAnimKey.RecoverAnimPlayed:
			Script.RecoverAnimEnd();
			break;
		case PinkCorpsAnimKey.ExplosionSound:
			Script.MakeSound("Dead");
			break;
		case PinkCorpsAnimKey.ChangeSound:
			Script.MakeSound("Change");
			break;
		}
	}

	public void OpenRequestUI()
	{
		((Component)requestUI).gameObject.SetActive(true);
		// The UI object is activated before OpenRequest runs on it.
		requestUI.OpenRequest();
	}

	public void CloseRequestUI()
	{
		((Component)requestUI).gameObject.SetActive(false);
	}

	public void Attack(int attackType)
	{
		CurrentAttackAnimType = attackType;
		animator.SetInteger("AttackType", attackType);
		animator.SetTrigger("Attack");
	}

	public void ResetAnim()
	{
		animator.SetTrigger("Reset");
	}

	public void ChangeToBlack()
	{
		animator.SetTrigger("Change");
	}

	public void DeadAnim()
	{
		animator.SetTrigger("Dead");
	}
}
