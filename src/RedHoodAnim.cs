/*
 * Animates Red Hood and manages its on-screen extras: a target mark over the current target, a
 * request UI, particle effects and the thrown axe. SetScript must run before Start, since Start
 * wires handler callbacks to the stored script. The target mark and the request UI are reparented
 * to the effect layer. FixedUpdate fades the mark in and keeps it above the target. OpenRequestUI
 * blocks default clicks, and the block is lifted in LateUpdate after the UI closes.
 */
using UnityEngine;

public class RedHoodAnim : CreatureAnimEventCalled
{
	/// <summary>
	/// Values match the integers that animation events pass to OnCalled; ESCAPE_POSITIONSET has no
	/// case there.
	/// </summary>
	public enum AnimEventKey
	{
		ESCAPE = 0,
		ESCAPE_POSITIONSET,
		ATTACK_END,
		LEFTFIRE,
		RIGHTFIRE,
	}
	public RedHoodRequestUI requestUI;
	
	public AnimatorEventHandler eventHandler;
	public RedHoodThrowedAxe AxeScript;
	public Transform AxeRef;

	private const float default_insidePos = -0.9f;
	private const float default_outsidePos = 0f;
	private RedHood script;

	public SpriteRenderer _currentTargetMark;
	public UnitModel CurrentTarget => _currentTarget;
	private UnitModel _currentTarget;
	private const float _targetEnableTime = 2f;
	private Timer _targetMarkTimer = new Timer();
	public GameObject _angryParticle;
	public GameObject _rampageParticle;
	public MeshRenderer _axeRenderer;
	public Transform _leftEffectPos;
	public Transform _rightEffectPos;
	public RedHood RedHood { get { return script; } }
	private bool _releaseBlock = false;

	private SpineOptimizerModule _module;
	private void Start() 
	{
		// Generic events, attack end and damage time are wired to separate callbacks; ATTACK_END
		// arriving through OnCalled calls the same OnAttackAnimEnd.
		eventHandler.SetAnimEvent(OnCalled);
		eventHandler.SetAttackEndEvent(script.OnAttackAnimEnd);
        eventHandler.SetDamageEvent(script.OnDamageTime);
        _currentTargetMark.transform.SetParent(EffectLayer.currentLayer.transform);
        _currentTargetMark.transform.localScale = Vector3.one;
        _currentTargetMark.transform.localRotation = Quaternion.Euler(Vector3.zero);
        _currentTargetMark.gameObject.SetActive(false);
		_angryParticle.SetActive(false);
		_rampageParticle.SetActive(false);
		_axeRenderer.enabled = true;
	}

	public void SetTarget(UnitModel target)
	{
		_currentTarget = target;

		// Setting a new target while the mark is already visible only moves the mark and does not
		// restart the fade timer.
		if(_currentTarget == null)
        {
			_currentTargetMark.gameObject.SetActive(false);
        }
		else if(!_currentTargetMark.gameObject.activeInHierarchy)
        {
			_currentTargetMark.gameObject.SetActive(true);
			_targetMarkTimer.StartTimer(_targetEnableTime);
		}
            
	}

	
	public void SetScript(RedHood redHood)
	{
		script = redHood;
		
		requestUI.transform.SetParent(EffectLayer.currentLayer.transform);
		requestUI.transform.localPosition = Vector3.zero;
		requestUI.transform.localScale = Vector3.one;
		AxeScript.SetScript(redHood, AxeRef);
		requestUI.gameObject.SetActive(false);

		_module = new SpineOptimizerModule(animator.GetComponent<Spine.Unity.SkeletonRenderer>(), script.model, 1f);
	}
    private void Update()
    {
		if(_module != null)
			_module.Update();
    }

    public void OpenRequestUI()
	{
		requestUI.gameObject.SetActive(true);
		requestUI.OpenRequest(this);
		UnitMouseEventManager.instance.DefaultClickBlocked = true;
	}

	public void OnCloseRequestUI()
    {
		requestUI.gameObject.SetActive(false);
		// The block is not cleared here but in the next LateUpdate, so it stays set for the rest
		// of the current frame's updates.
		_releaseBlock = true;
	}
	protected override void FixedUpdate()
	{
		base.FixedUpdate();
		if(_targetMarkTimer.started)
        {
			var color = _currentTargetMark.color;
			// The alpha follows the timer's Rate while it runs, then is pinned to 1 once RunTimer
			// reports the end.
			color.a = _targetMarkTimer.Rate;
			if(_targetMarkTimer.RunTimer())
            {
				color.a = 1;
            }
			_currentTargetMark.color = color;
        }
		if(_currentTarget != null)
        {
			Vector3 pos = _currentTarget.GetCurrentViewPosition();
			// Example: at currentScale 1 the mark is scaled 1.3 and placed 3.64 units above the
			// target's view position and 2 units lower on z.
			Vector3 scale = Vector3.one * 1.3f * _currentTarget.GetMovableNode().currentScale;
			pos.y += scale.y * 2.8f;
			pos.z -= 2f;
			_currentTargetMark.transform.position = pos;
			_currentTargetMark.transform.localScale = scale;
        }
	}
	protected override void LateUpdate() {
        base.LateUpdate();
        if(_releaseBlock) {
            UnitMouseEventManager.instance.DefaultClickBlocked = false;
            _releaseBlock = false;
        }
    }
	public void ReadyForRequest()
	{
		animator.SetTrigger("Escape");
	}

	public void ResetAnim()
	{
		// The trigger is set only when the controller has IsSuppressed and it is true; controllers
		// without that parameter skip it.
		if(AnimatorUtil.HasParameter(animator, "IsSuppressed") && animator.GetBool("IsSuppressed"))
		{
			animator.SetTrigger("Reset");
		}
		_angryParticle.SetActive(false);
		_rampageParticle.SetActive(false);
		_axeRenderer.enabled = true;
	}

	#region AnimEvents
	public override void OnCalled(int i)
	{
		switch ((AnimEventKey)i)
		{
			case AnimEventKey.ESCAPE:
				script.OnReadyForEscape();
				break;
			case AnimEventKey.ATTACK_END:
				script.OnAttackAnimEnd();
				break;
			case AnimEventKey.LEFTFIRE:
				script.MakeGunFlame(_leftEffectPos);
				break;
			case AnimEventKey.RIGHTFIRE:
				script.MakeGunFlame(_rightEffectPos);
				break;
		}
	}
	#endregion
	public void OnStartAttack(RedHood.AttackType attackType)
	{
        animator.SetInteger("AttackType", (int)attackType);
        animator.SetTrigger("Attack");
	}

	public override void PlayDeadMotion()
	{
		animator.SetTrigger("Dead");
	}

	public override bool HasDeadMotion()
	{
		return true;
	}
}
