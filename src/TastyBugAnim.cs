using System;
using UnityEngine.UI;
using UnityEngine;
using UnityEngine.Audio;

// Token: 0x0200053F RID: 1343
public class TastyBugAnim : StandingItemAnim, IAnimatorEventCalled, IOverlapOnclick
{
	// Token: 0x17000380 RID: 896
	// (get) Token: 0x06002EC0 RID: 11968 RVA: 0x002FAA2E File Offset: 0x002F8C2E
	public TastyBug.BugType Type
	{
		get
		{
			// Reads through script, so it is only valid after SetScript.
			return this.script.Type();
		}
	}

	// Token: 0x06002EC1 RID: 11969 RVA: 0x002FAA3B File Offset: 0x002F8C3B
	public void SetScript(TastyBug script)
	{
		this.script = script;
	}

	// Token: 0x06002EC2 RID: 11970 RVA: 0x002FAA44 File Offset: 0x002F8C44
	public void SoundMake(string src)
	{
		// Sounds and the effect are skipped when the bug is off camera. The effect prefab is
		// chosen by bug type and placed 1.5 below the unit.
		if (!this.script.CanRangeInCamera())
		{
			return;
		}
		this.src.Stop();
		AudioClip clip = Resources.Load<AudioClip>("Sounds/" + src);
		this.src.PlayOneShot(clip);
		GameObject gameObject = Prefab.LoadPrefab("Effect/RandomEvent/TastyBugs/Effect_" + this.script.Type());
		gameObject.transform.SetParent(this.script.Model.unit.gameObject.transform);
		gameObject.transform.localPosition = new Vector3(0f, -1.5f, 0f);
		gameObject.transform.localScale = Vector3.one;
		gameObject.transform.localRotation = Quaternion.identity;
	}

	// Token: 0x06002EC3 RID: 11971 RVA: 0x002FAB23 File Offset: 0x002F8D23
	public void Dead()
	{
		this.animator.SetBool("Dead", true);
	}

	// Token: 0x06002EC4 RID: 11972 RVA: 0x002FAB36 File Offset: 0x002F8D36
	public void AnimReset()
	{
		this.animator.SetBool("Dead", false);
	}

	// Token: 0x06002EC5 RID: 11973 RVA: 0x00049E1B File Offset: 0x0004801B
	public void AgentReset()
	{
	}

	// Token: 0x06002EC6 RID: 11974 RVA: 0x00049E1B File Offset: 0x0004801B
	public void AnimatorEventInit()
	{
	}

	// Token: 0x06002EC7 RID: 11975 RVA: 0x00049E1B File Offset: 0x0004801B
	public void AttackCalled(int i)
	{
	}

	// Token: 0x06002EC8 RID: 11976 RVA: 0x00049E1B File Offset: 0x0004801B
	public void AttackDamageTimeCalled()
	{
	}

	// Token: 0x06002EC9 RID: 11977 RVA: 0x00049E1B File Offset: 0x0004801B
	public void CreatureAnimCall(int i, CreatureBase script)
	{
	}

	// Token: 0x06002ECA RID: 11978 RVA: 0x002FAB44 File Offset: 0x002F8D44
	public void OnCalled()
	{
		Debug.Log("Pop");
	}

	// Token: 0x06002ECB RID: 11979 RVA: 0x00049E1B File Offset: 0x0004801B
	public void OnCalled(int i)
	{
	}

	// Token: 0x06002ECC RID: 11980 RVA: 0x00049E1B File Offset: 0x0004801B
	public void SimpleReset()
	{
	}

	// Token: 0x06002ECD RID: 11981 RVA: 0x002FAB50 File Offset: 0x002F8D50
	public void OnClick()
	{
		if (Time.timeScale == 0f)
		{
			return;
		}
		// A dead bug ignores clicks, so no gunshot and no damage after death.
		if (this.script.Model.hp <= 0f)
		{
			return;
		}
		OverlappedUIElement.MakeGunShot();
		this.script.Model.TakeDamage(new DamageInfo(RwbpType.R, 20f));
		// When this shot kills the bug the scope cursor is reset, since OnExit may never come once
		// the bug is gone.
		if (this.script.Model.hp <= 0f)
		{
			CursorManager.instance.CursorSet(MouseCursorType.NORMAL);
		}
	}

	// Token: 0x06002ECE RID: 11982 RVA: 0x002FABD0 File Offset: 0x002F8DD0
	public void OnEnter()
	{
		// A dead bug does not show the scope cursor.
		if (this.script.Model.hp <= 0f)
		{
			return;
		}
		CursorManager.instance.CursorSet(MouseCursorType.SCOPE);
	}

	// Token: 0x06002ECF RID: 11983 RVA: 0x002FAC00 File Offset: 0x002F8E00
	public void OnExit()
	{
		CursorManager.instance.CursorSet(MouseCursorType.NORMAL);
	}

	// Token: 0x04004960 RID: 18784
	public TastyBug script;

	// Token: 0x04004961 RID: 18785
	public SpineSpriteChanger spriteChanger;

	// Token: 0x04004962 RID: 18786
	public AudioSource src;

	// Token: 0x04004963 RID: 18787
	public GameObject center;

	// Token: 0x04004964 RID: 18788
	public GameObject click;
}
