/*
 * Wraps an Animator with named setters for battle, panic, work, movement and weapon parameters,
 * and routes death through a delegate chosen beforehand. SetDeadType picks the routine that OnDie
 * runs, and Awake selects the normal death so OnDie always has a target. anim must be assigned
 * before Awake, since every method writes to it.
 */
using UnityEngine;
/// <summary>
/// UnitAnimatorController
/// managing animator's base parameters
/// </summary>
public class UnitAnimatorController : MonoBehaviour {
	public delegate void DeadMotionDelegate();
	DeadMotionDelegate _deadFunc;
	public Animator anim;

	public void Awake() {
		SetDeadType(DeadType.NORMAL);
		anim.SetBool("BattleReady", false);
		anim.SetBool("Battle", false);
		// Range(0, 2) excludes 2, so WorkType is 0 or 1.
		anim.SetInteger("WorkType", UnityEngine.Random.Range(0, 2));
	}

	public void SetBattleReady(bool b) {
		anim.SetBool("BattleReady", b);
	}

	public void SetPanic(bool b) {
		// Entering panic clears Battle first; leaving panic does not restore it.
		if(b)
			anim.SetBool("Battle", false);
		anim.SetBool("Panic", b);
	}

	public void SetOfficerPanic(bool b) {
		anim.SetBool("OfficerPanic", b);
	}


	#region Dead-Related
	#region Set Function
	public void SetDeadType(DeadType type) {
		// NORMAL, PANIC and SPECIAL share the normal death, and a value with no case keeps the
		// earlier routine.
		switch(type) {
		case DeadType.NORMAL:
			_deadFunc = DieNormal;
			break;
		case DeadType.PANIC:
			_deadFunc = DieNormal;
			break;
		case DeadType.PANIC_SUICIDE:
			_deadFunc = DiePanic;
			break;
		case DeadType.PANIC_SUICIDE_OFFICER:
			_deadFunc = DiePanicOfficer;
			break;
		case DeadType.EXECUTION:
			_deadFunc = DieExecution;
			break;
		case DeadType.SPECIAL:
			_deadFunc = DieNormal;
			break;
		}
	}
	#endregion
	public void OnDie() {
		_deadFunc();
	}

	void DieNormal() {
		anim.SetBool("Battle", false);
		anim.SetBool("BattleReady", false);
		// DeadType is drawn as 1, 2 or 3 on each death, and WorkStart is reset so a pending work
		// trigger is cleared after Dead.
		anim.SetInteger("DeadType", UnityEngine.Random.Range(1, 4));
		anim.SetBool("Move", false);
		anim.SetBool("Panic", false);
		anim.SetTrigger("Dead");
		anim.ResetTrigger("WorkStart");
	}

	void SuicideAgent() {
		anim.SetBool("Suicide", true);
	}

	void DiePanic() {
		anim.SetBool("Battle", false);
		anim.SetBool("BattleReady", false);
		anim.SetBool("Panic", true);
		anim.SetTrigger("Suicide");
		anim.SetBool("Move", false);
		anim.SetInteger("DeadType", 1); //move to idle!
		anim.SetBool("OfficerPanic", false); //without doubt
		Debug.Log("SucideAnim");
	}

	void DiePanicOfficer() {
		anim.SetBool("Battle", false);
		anim.SetBool("BattleReady", false);
		anim.SetBool("Panic", true);
		anim.SetTrigger("Suicide");
		anim.SetBool("Move", false);
		anim.SetInteger("DeadType", 1); //move to idle!
		// Differs from DiePanic only here, by setting OfficerPanic to true.
		anim.SetBool("OfficerPanic", true); //without doubt
		Debug.Log("SucideAnim");
	}

	/// <summary>
	/// Sets no Dead trigger. The death is shown by a WorkerExecutionEffect added to the unit's
	/// animRoot and initialised with its workerModel; without a WorkerUnit only a log line results.
	/// </summary>
	void DieExecution() {
		anim.SetBool("Battle", false);
		anim.SetBool("BattleReady", false);
		anim.SetBool("Move", false);
		anim.SetBool("Panic", false);
		WorkerUnit wu = this.gameObject.GetComponent<WorkerUnit>();
		if(wu != null) {
			DeadEffect.WorkerExecutionEffect effect = wu.animRoot.gameObject.AddComponent<DeadEffect.WorkerExecutionEffect>();
			if(effect != null) {
				effect.Init(wu.workerModel);
			}
		} else {
			Debug.Log("Failed to load Unit");
		}
	}
	#endregion
	#region Set Function

	public void SetBattle(bool b) {
		anim.SetBool("Battle", b);
	}

	public void SetAttackType(int v) {
		anim.SetInteger("AttackType", v);
	}

	public void SetMove(bool b)
    {
		// Move is the only parameter checked before writing, so this setter tolerates controllers
		// that lack it.
		if(AnimatorUtil.HasParameter(anim, "Move"))
        {
			anim.SetBool("Move", b);
		}
	}

	public void SetWeaponId(int id)
    {
		anim.SetInteger("WeaponId", id);
	}

	public void SetAttackSpeed(float speed)
    {
		anim.SetFloat("AttackSpeed", speed);
	}

	public void SetWork(bool b)
    {
		anim.SetBool("Work", b);
	}

	public void StartWork() {
		anim.SetTrigger("WorkStart");
	}

	public void SetDirection(UnitDirection direction)
    {
    }
	#endregion
}
