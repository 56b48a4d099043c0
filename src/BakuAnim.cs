/*
 * Animates a monster with two bodies, a sheep and a chicken, by toggling which object is active.
 * Chicken-only parameters are guarded by CheckChicken, so those calls do nothing in sheep form.
 * Animation events arrive through OnCalled. They either go to the Baku logic (skill end, crying,
 * cry damage) or become sounds looked up in the model's sound table.
 */
using System;
using UnityEngine;

public class BakuAnim : CreatureAnimEventCalled
{
    public GameObject sheep;
    public GameObject chicken;

	public GameObject mouth;
	public GameObject body;

	const string _sound_trans = "transform";
	const string _sound_def1 = "default1";
	const string _sound_def2 = "default2";
	const string _sound_cry = "cry";
	const string _sound_skill = "skill";

	/// <summary>
	/// Uses the sheep's own Animator while the sheep is active, and falls back to the shared
	/// animator otherwise.
	/// </summary>
	private Animator animSheep
	{
		get
		{
			if (sheep.activeInHierarchy) {
				return sheep.GetComponent<Animator> ();
			}
			return this.animator;
		}
	}

    private Baku script;

    private SpineOptimizerModule _module;

	/// <summary>
	/// The script must be set before Init, because Init builds the optimizer from script.model.
	/// </summary>
	public void SetScript(Baku script)
    {
        this.script = script;
        Init();    
    }

    public void Init()
    {
        // The reset runs before the sheep form is restored, so it clears the chicken flags only if
        // the chicken was active at that moment.
        this.InitAnimator();
        TransformToSheep();
		this._module = new SpineOptimizerModule(animator.GetComponent< Spine.Unity.SkeletonRenderer> (), script.model);
    }

    void InitAnimator()
    {
        if (this.CheckChicken())
        {
            animator.SetBool("Move", false);
            animator.SetBool("Dead", false);
            animator.SetBool("Crying", false);
            animator.SetBool("IsInSkill", false);
            animator.ResetTrigger("CryEnd");
        }
    }

	void Update()
    {
        if (this._module != null)
        {
            this._module.Update();
        }
    }

	public void OnEscape()
    {
        if (sheep.activeInHierarchy)
		    animSheep.SetBool("Escape", true);        
    }

    public void TransformToSheep()
    {
        sheep.SetActive(true);
        chicken.SetActive(false);
        animSheep.SetBool("Escape", false);
    }

    public void TransformToChicken()
    {
        sheep.SetActive(false);
        chicken.SetActive(true);
        // The chicken is activated first, so CheckChicken passes and its flags start cleared.
        this.InitAnimator();
    }

    public void OnMove()
	{
        if (!this.CheckChicken())
            return;
		this.animator.SetBool ("Move", true);
	}

	public void OnStop()
	{
        if (!this.CheckChicken())
            return;
        this.animator.SetBool ("Move", false);
	}

	public void OnStartSkill()
	{
        if (!this.CheckChicken())
            return;
        this.animator.SetBool ("IsInSkill", true);
	}

	/// <summary>
	/// Raised by animation event 1: sets Crying, then notifies the script.
	/// </summary>
	void StartCrying()
	{
        this.animator.SetBool("Crying", true);
        this.script.OnStartCrying();
    }

    public void EndCrying()
    {
        if (!this.CheckChicken())
            return;
        this.animator.SetBool("Crying", false);
        this.animator.SetTrigger("CryEnd");
    }

    /// <summary>
    /// The script hears of the skill end before IsInSkill is cleared.
    /// </summary>
    void SkillEnd()
    {
        if (!this.CheckChicken())
            return;     
        this.script.OnSkillEnd();
        this.animator.SetBool("IsInSkill", false);
    }

    bool CheckChicken()
    {
        return chicken.activeInHierarchy;
    }

	public bool IsInSkill()
	{
        if (!this.CheckChicken())
            return false;
		return animator.GetBool ("IsInSkill");
	}

    public bool IsCrying()
    {
        if (!this.CheckChicken())
            return false;
        return animator.GetBool("Crying");
    }

	void CryDamage()
	{
		this.script.OnCryDamage ();
	}

	public void OnActivateSkill_Sheep()
	{
		Vector3 mouthPos = this.transform.position;
		MakeSound (_sound_skill, mouthPos);
	}

	string GetSoundSrc(string key)
	{
		// With no script there is no sound table, so the empty string is returned and MakeSound
		// plays nothing.
		string src = string.Empty;
		if (script == null) {
			return src;
		}
		if (this.script.model.metaInfo.soundTable.TryGetValue (key, out src)) {
		}
		return src;
	}

	/// <summary>
	/// src is a sound-table key, not a path; an empty lookup result returns null without playing
	/// anything.
	/// </summary>
	public SoundEffectPlayer MakeSound(string src, Vector3 position, float vol = 1)
	{	
		src = this.GetSoundSrc (src);
		if (string.IsNullOrEmpty (src)) {
			return null;
		}
        return SoundEffectPlayer.PlayOnce(src, position, vol);	
	}

	void TransformSound()
	{
		Vector3 mouthPos = this.transform.position;
		MakeSound (_sound_trans, mouthPos);
		MakeSound (_sound_def1, mouthPos);
	}
	void CrySound()
	{
		Vector3 mouthPos = this.transform.position;
		MakeSound (_sound_cry, mouthPos);
	}
	void DeadSound()
	{
		Vector3 mouthPos = this.transform.position;
		MakeSound (_sound_trans, mouthPos);
	}

	public void ChickenSound()
	{
		Vector3 mouthPos = this.transform.position;
		// Random.value lies in [0, 1], so values below 0.5 pick default2 and the rest pick
		// default1, about evenly.
		float rand = UnityEngine.Random.value;
		string name = _sound_def1;
		if (rand < 0.5f) {
			name = _sound_def2;
		}
		MakeSound (name, mouthPos);
	}

    public override bool HasDeadMotion()
    {
        return this.CheckChicken();
    }

    /// <summary>
    /// The base dead handling always runs; the Dead flag is set only for the chicken, matching
    /// HasDeadMotion.
    /// </summary>
    public override void PlayDeadMotion()
    {
        base.PlayDeadMotion();
        if (!this.CheckChicken())
            return;
        this.animator.SetBool("Dead", true);
    }

    /// <summary>
    /// Event ids 0–2 drive game logic and 20–22 play sounds; any other id reaches only the base
    /// handler.
    /// </summary>
    public override void OnCalled(int i)
	{
        base.OnCalled(i);
		switch (i) {
		case 0:
			this.SkillEnd ();
			break;
		case 1:
			this.StartCrying ();
			break;
		case 2:
			this.CryDamage ();
			break;
		case 20:
			this.TransformSound ();
			break;
		case 21:
			this.CrySound ();
			break;
		case 22: // DEAD
			this.DeadSound ();
			break;
		}
	}
}
