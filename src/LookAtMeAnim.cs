/*
 * Animates the Look At Me creature with its attack and skill effects, and feeds its events back to
 * LookAtMe. The animator's Attack, Skill, Dead and Transform bools double as state that
 * IsAttacking, IsCasting and IsTransforming read. skillSound is the one looping skill sound:
 * SetEffect(true) starts it, and Init, EndSkill, OnDie and SetEffect(false) stop and clear it.
 * SetScript hands the camera inspectors to the script, builds the Spine module and calls Init.
 */
using System;
using UnityEngine;
using CreatureCameraUtil;

public class LookAtMeAnim : CreatureAnimEventCalled
{
	public CreatureCameraUtil_Inspector nonEscapedUtil;
	public CreatureCameraUtil_Inspector escapedUtil;
	public GameObject[] sparks;
	public GameObject[] elecs;
	public GameObject[] bloods;
	/// <summary>
	/// Non-null only while the skill loop plays.
	/// </summary>
	SoundEffectPlayer skillSound = null;

	LookAtMe script;

	private SpineOptimizerModule _module;

	public void SetScript (LookAtMe script)
	{
		this.script = script;
		script.SetUtilInspector (nonEscapedUtil, escapedUtil);
		this._module = new SpineOptimizerModule(
			animator.GetComponent<Spine.Unity.SkeletonRenderer>(),
			script.model,
			1f);
		Init ();
	}

	void Update()
	{
		if (this._module != null)
		{
			this._module.Update();
		}
	}

	public void Init ()
	{
		// Clears all state bools, so IsAttacking, IsCasting and IsTransforming read false
		// afterwards.
		animator.SetBool ("Attack", false);
		animator.SetBool ("Skill", false);
		animator.SetBool ("Dead", false);
		animator.SetBool ("Transform", false);

		SetEffect (false);
		foreach (var blood in bloods)
		{
			ParticleSystem p = blood.GetComponent<ParticleSystem> ();
			ParticleSystem.EmissionModule em = p.emission;
			em.enabled = false;
		}

		if (skillSound != null)
		{
			skillSound.Stop ();
			skillSound = null;
		}
	}

	/// <summary>
	/// Runs every physics step. Animator speed is forced to 1 or 0, not restored to an earlier
	/// value, and the skill loop is paused rather than stopped so it resumes where it was.
	/// </summary>
	protected override void FixedUpdate ()
	{
		base.FixedUpdate ();
		if (script.IsInCamera ())
		{
			animator.speed = 1;
			if (skillSound != null)
			{
				skillSound.src.UnPause ();
			}
		}else
		{
			animator.speed = 0;
			if (skillSound != null)
			{
				skillSound.src.Pause ();
			}
		}

		// Only bloods[0] takes gravity from the passage scale: scaleFactor 0.5 gives gravity 1.5.
		// bloods must be non-empty whenever the creature is in a passage.
		if (script.currentPassage != null)
		{
			ParticleSystem ps = bloods [0].GetComponent<ParticleSystem> ();
			ParticleSystem.MainModule main = ps.main;
			var gravity = main.gravityModifier;
			gravity.constant = script.currentPassage.scaleFactor * 3;
			main.gravityModifier = gravity;
		}
	}

	public override void OnCalled (int i)
	{
		// Events: 0 and 1 end attack and skill, 2 deals skill damage, 3 and 4 switch the effect on
		// and off, 5 starts blood emission, 10 to 13 play sounds; other numbers do nothing here.
		base.OnCalled (i);
		switch (i) {
		case 0:
			EndAttack ();
			break;
		case 1:
			EndSkill();
			break;
		case 2:
			SkillDamage ();
			break;
		case 3:
			SetEffect (true);
			break;
		case 4:
			SetEffect (false);
			break;
		case 5:
			foreach (var blood in bloods)
			{
				ParticleSystem p = blood.GetComponent<ParticleSystem> ();
				ParticleSystem.EmissionModule em = p.emission;
				em.enabled = true;
			}
			break;
		case 10:
			script.MakeSound ("Dead1");
			break;
		case 11:
			script.MakeSound ("Attack");
			break;
		case 12:
			script.MakeSound ("SkillStart");
			break;
		case 13:
			script.MakeSound ("SkillEnd");
			break;
		}

	}

	public override void AttackDamageTimeCalled ()
	{
		base.AttackDamageTimeCalled ();
		script.GiveAttackDamage ();
	}

	void SkillDamage ()
	{
		script.GiveSkillDamage ();
	}

	public void Transform ()
	{
		script.MakeSound ("Transform");
		animator.SetBool ("Transform", true);
	}

	public bool IsTransforming ()
	{
		return animator.GetBool ("Transform");
	}

	public void OnStartAttack ()
	{
		// Pattern is 0 or 1, picked at random before the Attack bool is raised.
		animator.SetInteger ("Pattern", UnityEngine.Random.Range (0, 2));
		animator.SetBool ("Attack", true);
	}

	private void EndAttack ()
	{
		animator.SetBool ("Attack", false);
		script.OnEndAttack ();
	}

	public void OnStartSkill ()
	{
		animator.SetBool ("Skill", true);
	}

	/// <summary>
	/// Only requests the end animation; the Skill bool stays true until event 1 calls EndSkill.
	/// </summary>
	public void EndSkillStart()
	{
		animator.SetTrigger ("SkillEnd");
	}

	void EndSkill ()
	{
		animator.SetBool ("Skill", false);
		script.OnEndSkill ();
		if (skillSound != null)
		{
			skillSound.Stop ();
			skillSound = null;
		}
	}

	public bool IsAttacking ()
	{
		return animator.GetBool ("Attack");
	}

	public bool IsCasting ()
	{
		return animator.GetBool ("Skill");
	}

	/// <summary>
	/// Raises Dead and shuts off the electric, spark and blood effects along with the skill loop.
	/// </summary>
	public void OnDie ()
	{
		animator.SetBool ("Dead", true);

		SetEffect (false);
		foreach (var blood in bloods)
		{
			ParticleSystem p = blood.GetComponent<ParticleSystem> ();
			ParticleSystem.EmissionModule em = p.emission;
			em.enabled = false;
		}

		if (skillSound != null)
		{
			skillSound.Stop ();
			skillSound = null;
		}
	}

	void SetEffect (bool active)
	{
		// Electric objects are toggled by activation, sparks by their emission.
		foreach (var elec in elecs)
		{
			elec.SetActive (active);
		}
		foreach (var spark in sparks)
		{
			var p = spark.GetComponent<ParticleSystem> ();
			ParticleSystem.EmissionModule em = p.emission;
			em.enabled = active;
		}

		if (active)
		{
			skillSound = script.MakeSoundLoop ("Skill");
		}
		else if (skillSound != null)
		{
			skillSound.Stop ();
			skillSound = null;
		}
	}

	/// <summary>
	/// Stops effects and blood emission without touching the animator bools.
	/// </summary>
	public void OnStageEnd ()
	{
		SetEffect (false);
		foreach (var blood in bloods)
		{
			ParticleSystem p = blood.GetComponent<ParticleSystem> ();
			ParticleSystem.EmissionModule em = p.emission;
			em.enabled = false;
		}
	}
}
