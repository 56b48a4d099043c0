/*
 * Non-attackable tent unit that a BoomerCircusEvent shows after a delay and that asks the event to
 * spawn boomers where it stands. SetEvent must run first: it stores the event, takes the
 * CircusTentAnim from the unit, links it back and leaves the tent deactivated. DelayedEnable turns
 * the anim object on, resets the model and starts enableDelay. OnFixedUpdate polls that timer and,
 * when it fires, calls OnEnable, which activates the tent, faces it right and plays APPEAR.
 */
using UnityEngine;

public class CircusTent : BoomerCircusScript
{
    public enum TentState
    {
    	ACTIVED,
    	DEACTIVATED
    }
    
    private TentState _tState = TentState.DEACTIVATED;

    public CircusTentAnim animScript;

    public UnityEngine.UI.Text textUI;
    public SoundEffectPlayer defaultSound;
    public enum AnimationState
	{
		APPEAR,
		SPAWN,
		DISAPPEAR
	}

    private bool appearEffectMake = false;
    public Timer enableDelay = new Timer();
	
    public override void SetEvent(BoomerCircusEvent bce)
    {
        randomEvent = bce;
        animScript = model.unit.anim as CircusTentAnim;
		animScript.SetScript(this);

		SetActive(false);
    }

    /// <summary>
    /// Together with CanTakePhsyicalDamage returning false, this makes the tent report itself as
    /// neither attackable nor physically damageable.
    /// </summary>
    public override bool IsAttackable()
    {
        return false;
    }

    public override bool CanTakePhsyicalDamage(UnitModel target)
    {
        return false;
    }

    public override bool IsActive()
    {
        return _tState == TentState.ACTIVED;
    }

    public override void Init()
    {
        base.Init();
    }
    
    public override void SetActive(bool state)
    {
		if (state)
		{
			_tState = TentState.ACTIVED;
		}
		else
		{
			_tState = TentState.DEACTIVATED;
		}
    }

    public override void OnFixedUpdate(StandingItemModel model)
    {
        if(enableDelay.started && enableDelay.RunTimer())
        {
            AppearEffect();
            appearEffectMake = false;
            OnEnable();
        }

		if(_tState != TentState.ACTIVED) return;
    }

    public void DelayedEnable(float delay)
    {
        if(animScript == null)
        {
            Debug.Log("animscript null");
        }
        else if(animScript.gameObject == null)
        {
            Debug.Log("gameObject null");
        }
        animScript.gameObject.SetActive(true);
        appearEffectMake = true;
        model.Reset();
        enableDelay.StartTimer(delay);
    }

    private void AppearEffect()
    {

    }

	public void OnEnable()
	{
		SetActive(true);
		animScript.SetActive(true);

        _state = StandingItemState.DEFAULT;
		Movable.SetDirection(UnitDirection.RIGHT);
        animScript.SetAnimation(AnimationState.APPEAR);

    }
    
    /// <summary>
    /// Compares the squared 2D distance between the main camera and the tent's view position with
    /// 30, so the tent counts as in range within about 5.48 units; z is ignored.
    /// </summary>
    public bool CanRangeInCamera()
	{
		Vector3 cameraPos = Camera.main.transform.position;
		Vector3 myPos = Movable.GetCurrentViewPosition();
		float xd = cameraPos.x - myPos.x;
		float yd = cameraPos.y - myPos.y;

		float distance = xd * xd + yd * yd;
		if(distance <= 30)
		    return true;
        else
            return false;
	}

    /// <summary>
    /// Hands the tent's current node to the event so the BOOMER circus is enabled where the tent
    /// stands.
    /// </summary>
    public void CreateBoomer()
    {
        Debug.Log("Spawn");
        randomEvent.EnableCircus(CircusType.BOOMER, Movable.GetCurrentNode());
        
    }
}
