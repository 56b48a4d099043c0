/*
 * Controls a wolf with two bodies, normal and transformed, plus a moon object moved onto the
 * effect layer and placed over the monster's department. SetScript resets everything to the normal
 * form. It also wires the event handler: damage and attack-end go to the BigBadWolf logic, and
 * animation events come back to OnCalled. On escape the change filter is shown, then animation
 * event 0 swaps the animator to the transformed body. Parameters are set only when the current
 * animator has them.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class BigBadWolfAnim : CreatureAnimEventCalled
{
    public BigBadWolfSense sense;

    public Animator _changeFilter;
    public GameObject _normalWolf;
    public GameObject _badassWolf;
    public GameObject _moonObject;
    public Material _defaultMaterial;
	public AnimatorEventHandler _eventHnadler;

	public SpriteRenderer[] WorkerEatenSpriteRenderer;

    public MeshRenderer _castingAttackMeshRenderer;
    public Transform _effectHeight;

    public GameObject _escapeParticle;
    public GameObject _escapeCloseParticle;


    private BigBadWolf script;
    private Timer _castingAttackDuration = new Timer();
    private Timer _castingAttackEffectFreq = new Timer();
    private Timer _castingAttackEnable = new Timer();
    private bool _castingMiddle = false;
    private bool _isMoonRed = false;

    public Animator MoonAnimator
    {
        get
        {
            return _moonObject.GetComponent<Animator>();
        }
    }

    /// <summary>
    /// Each read returns a fresh random value, in 0.5–1.0 here and in 0.2–0.5 below.
    /// </summary>
    private float _castingFreq
    {
        get
        {
            return UnityEngine.Random.Range(0.5f, 1.0f);
        }
    }
    private float _castingEnableFreq
    {
        get
        {
            return UnityEngine.Random.Range(0.2f, 0.5f);
        }
    }

    /// <summary>
    /// Serializable, so moonPosList entries can be edited in the Unity inspector; each entry pairs
    /// a department with an absolute moon position.
    /// </summary>
    [Serializable]
    public class MoonPos
    {
        public Vector3 position;
        public SefiraEnum sefira = SefiraEnum.DUMMY;
    }

    public void SetScript(BigBadWolf wolf)
    {
        this.script = wolf;
        this._changeFilter.gameObject.SetActive(false);
        this._normalWolf.SetActive(true);
        this._badassWolf.SetActive(false);
        // The moon is reparented before SetMoon, so its world position is set under the effect
        // layer; it stays hidden until escape.
        _moonObject.transform.SetParent(EffectLayer.currentLayer.transform);
        this.SetMoon(wolf.model.sefiraOrigin);
        this._moonObject.SetActive(false);
		this._eventHnadler.SetDamageEvent (this.script.OnDamage);
		this._eventHnadler.SetAnimEvent (this.OnCalled);
		this._eventHnadler.SetAttackEndEvent (this.script.OnAttackEnd);
        this._escapeParticle.SetActive(false);
        this._escapeCloseParticle.SetActive(false);

		this._module = new SpineOptimizerModule (this._badassWolf.GetComponent<Spine.Unity.SkeletonRenderer> (), wolf.model);
		this.SetEatenSprite (0);
    }

	SpineOptimizerModule _module;
	void Update(){
		if (this._module != null) {
			this._module.Update ();
		}
	}

    /// <summary>
    /// Returns the first entry for the department, so with duplicates the earliest wins; returns
    /// null when none matches.
    /// </summary>
    private MoonPos GetMoonPos(SefiraEnum sefiraEnum)
    {
        MoonPos lookupPos = null;
        foreach(MoonPos info in this.moonPosList)
        {
            if(info.sefira == sefiraEnum)
            {
                lookupPos = info;
                break;
            }
        }
        return lookupPos;
    }

    public List<MoonPos> moonPosList;

    /// <summary>
    /// By default the moon sits at the passage's center node, raised by the passage height plus 4;
    /// for example, node y 10 and height 6 give moon y 20. A matching list entry replaces this with
    /// its exact position and no offset. z is fixed at -1.
    /// </summary>
    public void SetMoon(Sefira sefira)
    {
        MapNode centerNode = sefira.sefiraPassage.centerNode;
        float heightFactor = sefira.sefiraPassage.height + 4.0f;
        Vector3 nodePos = centerNode.GetPosition();
        MoonPos moonPos = this.GetMoonPos(sefira.sefiraEnum);
        if(moonPos != null)
        {
            heightFactor = 0;
            nodePos = moonPos.position;
        }
        this._moonObject.transform.position = new Vector3(nodePos.x, nodePos.y + heightFactor , -1);
        this._moonObject.transform.localRotation = Quaternion.Euler(Vector3.zero);
        this._moonObject.transform.localScale = Vector3.one * 2.0f;

        // The moon needs at least two children: the first is taken as the sphere and the second as
        // the halo, and both get the default material.
        SpriteRenderer sphereSprite = this._moonObject.transform.GetChild(0).GetComponent<SpriteRenderer>();
        SpriteRenderer haloSprite = this._moonObject.transform.GetChild(1).GetComponent<SpriteRenderer>();
        if(sphereSprite != null)
            sphereSprite.material = this._defaultMaterial;
        if(haloSprite != null)
            haloSprite.material = this._defaultMaterial;
    }

    /// <summary>
    /// true shows the escape particle, hides the casting mesh and blocks teleporting on the wolf's
    /// movable node; false reverses these and also shows the closing particle.
    /// </summary>
    public void SetGetaway(bool state)
    {
        this._escapeParticle.SetActive(state);
        this._castingAttackMeshRenderer.enabled = !state;
        if (!state)
        {
            this._escapeCloseParticle.SetActive(true);
        }
        script.model.GetMovableNode().SetTeleportable(!state);
    }

    public void SetMoonState(bool isRed)
    {
        this.MoonAnimator.SetBool("Red", isRed);
        this._isMoonRed = isRed;
    }

    public bool IsRedMoon()
    {
        return this._isMoonRed;
    }

	/// <summary>
	/// 0 hides both eaten-worker sprites, 1 shows the first, and any other value, negatives
	/// included, shows only the second.
	/// </summary>
	public void SetEatenSprite(int count){
		//성능상 애니메이션 curve로 boolean을 조정하기 때문에 setactive를 사용하는 방식을 사용할 수 없어서 renderer enable 로 바꾼다.
		if (count == 0) {
			this.WorkerEatenSpriteRenderer [0].enabled = false;
			this.WorkerEatenSpriteRenderer [1].enabled = false;
		} else if (count == 1) {
			this.WorkerEatenSpriteRenderer [0].enabled = true;
			this.WorkerEatenSpriteRenderer [1].enabled = false;
		} else {
			this.WorkerEatenSpriteRenderer [0].enabled = false;
			this.WorkerEatenSpriteRenderer [1].enabled = true;
		}

	}

    public void SetMoonActive()
    {
        this._moonObject.SetActive(true);
    }

    /// <summary>
    /// Stops the casting timers and returns to the normal body, rebinding animator so later calls
    /// reach that body's Animator.
    /// </summary>
    public void ResetAnim()
    {
        this._castingAttackEffectFreq.StopTimer();
        this._castingAttackEnable.StopTimer();
        this._normalWolf.SetActive(true);
        this._badassWolf.SetActive(false);
        this._moonObject.SetActive(false);
        this.animator = _normalWolf.GetComponent<Animator>();
    }

    private void ChangeAnim()
    {
        this._normalWolf.SetActive(false);
        this._badassWolf.SetActive(true);
        this.animator = this._badassWolf.GetComponent<Animator>();
    }

    public void Howling()
    {
        // The moon always howls; the wolf howls too only if its current animator has the trigger.
        this.MoonAnimator.SetTrigger("Howling");
        if (AnimatorUtil.HasParameter(this.animator, "Howling"))
        {
            this.animator.SetTrigger("Howling");
        }
    }
    public void OnCastingTrigger()
    {
        this.animator.SetTrigger("Casting");
    }
    public void OnCastingEnd()
    {
        this.animator.SetTrigger("CastingEnd");
    }
    public void OnCastingAttackEnd()
    {
        this.animator.SetTrigger("CastingAttackEnd");
    }
    public void OnEscape()
    {
        this._changeFilter.gameObject.SetActive(true);
    }

    public void SetWolfAnimState(int value)
    {
        if (AnimatorUtil.HasParameter(this.animator, "State"))
        {
            this.animator.SetInteger("State", value);
        }
    }

    #region ANIMATION CALLED SYSTEM
    /// <summary>
    /// Event 0 completes the transformation: the body swap and the moon come before the logic is
    /// told it may escape, and then the filter from OnEscape is hidden. Event 100 reports the
    /// casting attack as ready.
    /// </summary>
    public override void OnCalled(int i)
    {
        switch(i)
        {
            case 0:
                this.ChangeAnim();
                this._moonObject.SetActive(true);
                this.script.OnReadyForEscape();

                this._changeFilter.gameObject.SetActive(false);
                break;
            case 100:
                this.StartCastingAttack();
                break;
			case 103: // 투사체 발사 시점
				this.script.MakeSound ("Delay");
				break;
        }

    }
    public void StartCastingAttack()
    {
        this.script.OnCastingReady();
    }

	protected override void FixedUpdate(){
		base.FixedUpdate ();
	}
    public void SetGroggy(bool state)
    {
        if (AnimatorUtil.HasParameter(this.animator, "Groggy"))
        {
            this.animator.SetBool("Groggy", state);
        }
    }

    public void OnAttack(BigBadWolf.WolfAttackType attackType)
    {
        // Howling sets no parameters here; other attack types write their enum value to AttackType
        // before raising Attack.
        if (attackType == BigBadWolf.WolfAttackType.HOWLING)
            return;

        if (AnimatorUtil.HasParameter(this.animator, "AttackType"))
        {
            this.animator.SetInteger("AttackType", (int)attackType);
        }
        if (AnimatorUtil.HasParameter(this.animator, "Attack"))
        {
            this.animator.SetBool("Attack", true);
        }
    }
    #endregion
}
