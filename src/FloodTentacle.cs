/*
 * Stationary tentacle unit of a FloodRestArmEvent that waits, turns toward the first unit in
 * range, attacks and then rests for a cooldown. SetEvent wires the event, the
 * FloodRestTentacleAnim and the canvas text. DelayedEnable resets the model and starts
 * enableDelay, and OnFixedUpdate calls OnEnable when it ends. The per-tick loop runs only while
 * _tentacleState is ACTIVED: IDLE searches for targets, OnStartAttack switches to ATTACK,
 * GiveDamage hits units on the facing side, and OnAttackEnd returns to IDLE with attackDelay
 * running. OnBreakDown marks the tentacle DEAD and reports it to the event.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class FloodTentacle : StandingItemScriptBase
{
    public enum TentacleType
    {
        A,
        B,
        C
    }
	
    public enum TentaclePhase
	{
		DEAD,
		IDLE,
		ATTACK
    }

    public enum TentacleState
	{
		ACTIVED,
		DEACTIVATED
	}

    public const string appearEffect = "Effect/RandomEvent/TentacleAppear";
    public const string AtypeHit = "Effect/RandomEvent/ATypeHit";
    public const string BtypeHit = "Effect/RandomEvent/BTypeHit";
    public const string CtypeHit = "Effect/RandomEvent/CTypeHit";

    public const string rootEffect = "Effect/RandomEvent/RootNear";

    /// <summary>
    /// initialRange is the base that SetScaleFactor multiplies to derive attackRange.
    /// </summary>
    public const float initialScale = 0.5f;
    public const float initialRange = 2.5f;
 
    private TentaclePhase _phase;
    private TentacleType _type;

	private TentacleState _tentacleState = TentacleState.DEACTIVATED;
	
	public FloodRestArmEvent randomEvent;
    public FloodRestTentacleAnim animScript;
    public string allocatedSefira;
    
    public UnityEngine.UI.Text textUI;
    
    private bool appearEffectMake = false;
    public Timer attackDelay = new Timer();
    public float attackDelayTime = 3.0f;
    public Timer enableDelay = new Timer();
    
    /// <summary>
    /// ScaleFactor and attackRange are overwritten by SetScaleFactor; damage is the R amount each
    /// hit deals.
    /// </summary>
    public float ScaleFactor = 1.2f;
    public float attackRange = 2.5f;
    public float damage = 6.0f;
    
    /// <summary>
    /// The tentacle's view x, used for facing and target-side tests.
    /// </summary>
    private float current
    {
        get
        {
			return Movable.GetCurrentViewPosition().x;
        }
    }
    
    public void SetEvent(FloodRestArmEvent fra)
    {
        randomEvent = fra;
        animScript = model.unit.anim as FloodRestTentacleAnim;
		animScript.SetScript(this);
        // The text is taken from the canvas's second child.
        textUI = model.unit.canvas.transform.GetChild(1).GetComponent<UnityEngine.UI.Text>();
    }

    private delegate void DamageEvent(UnitModel target);
    public bool TentalceGiveDamage(UnitModel target, float damage)
    {
        return true;
    }

	public bool IsActive()
	{
		return _tentacleState == TentacleState.ACTIVED;
	}

    public override void Init()
    {
        base.Init();
        _phase = TentaclePhase.IDLE;
    }

	public void SetActive(bool state)
	{
		if (state)
		{
			_tentacleState = TentacleState.ACTIVED;
		}
		else
		{
			_tentacleState = TentacleState.DEACTIVATED;
		}
	}
    
    /// <summary>
    /// When the enable timer finishes, OnEnable runs even while the tentacle is deactivated. After
    /// that, a running cooldown blocks everything, and on the tick it finishes the phase only
    /// returns to IDLE, so targeting resumes on the next tick.
    /// </summary>
    public override void OnFixedUpdate(StandingItemModel model)
    {
        if(enableDelay.started && enableDelay.RunTimer())
        {
            AppearEffect();
            appearEffectMake = false;
            OnEnable();
        }
        
		if(_tentacleState != TentacleState.ACTIVED) return;

        if(attackDelay.started)
        {
            if(attackDelay.RunTimer())
            {
                _phase = TentaclePhase.IDLE;
            }
            return;
        }
        
        // Only IDLE searches, so no new attack starts during ATTACK or DEAD; the first unit in
        // range becomes the main target.
        if(_phase == TentaclePhase.IDLE)
        {
		    List<UnitModel> targets = GetNearUnitInRange();
            if(targets != null && targets.Count > 0)
            {
                OnStartAttack(targets[0]);
            }
        }
    }

    /// <summary>
    /// Filters GetNearUnit by comparing GetDistanceDouble with attackRange squared (6.25 for the
    /// default 2.5); returns null when GetNearUnit does, otherwise a possibly empty list.
    /// </summary>
    public List<UnitModel> GetNearUnitInRange()
    {   
        List<UnitModel> next = GetNearUnit();
        if(next == null)
            return null;

        float range = attackRange * attackRange;
        List<UnitModel> targets = new List<UnitModel>();
        for (int i = 0; i < next.Count; i++)
        {
            UnitModel u = next[i];
            float curDist = u.GetMovableNode().GetDistanceDouble(Movable);
            if (curDist <= range)
            {
                targets.Add(u);
            }
        }

        return targets;
    }
    
    /// <summary>
    /// Plays the hit effect for the tentacle's type: A and B place one effect attackRange ahead in
    /// the facing direction, and C places one per target, 1.2 above it and tilted 45 or 135 degrees
    /// depending on facing. Then every type damages all units in range on the facing side.
    /// </summary>
    public void GiveDamage()
    {
        var target = GetDirectionTarget(GetNearUnitInRange());
        switch(_type)
        {
            case TentacleType.A:
                MakeEffect(AtypeHit, new UnityEngine.Vector2(attackRange, 0f));
                break;
            case TentacleType.B:
                MakeEffect(BtypeHit, new UnityEngine.Vector2(attackRange, 0f));
                break;
            case TentacleType.C:
                float rot = (Movable.GetDirection() == UnitDirection.LEFT ? 45f : 135f);
                foreach(var targetNode in target)
                {
                    MakeEffect(CtypeHit, new UnityEngine.Vector2(0f, 1.2f), targetNode.GetCurrentViewPosition(), new UnityEngine.Vector3(0, 0, rot));
                }
                
                break;
        }
        
		// Effects for A and B still play with no target; only the damage step is skipped.
		if(target.Count == 0)
			return;

        switch(_type)
        {
            case TentacleType.A:
                 Multiple(target, null);
                break;
            case TentacleType.B:
                 Multiple(target, null);
                break;
            case TentacleType.C:
                 Multiple(target, null);
                break;
        }
    }
	
    public GameObject MakeEffect(string src)
	{
	    GameObject obj = Prefab.LoadPrefab(src);
	    obj.transform.position = model.GetCurrentViewPosition();
        return obj;
	}
	
	/// <summary>
	/// Offsets are given for a right-facing tentacle and the x offset is mirrored when facing LEFT,
	/// so an offset of 2.5 puts the effect 2.5 to the left.
	/// </summary>
	public GameObject MakeEffect(string src, Vector2 positionSet)
	{
	    GameObject obj = Prefab.LoadPrefab(src);
	    Vector3 v = Movable.GetCurrentViewPosition();
	    
	    if(Movable.GetDirection() == UnitDirection.LEFT)
	        positionSet.x *= -1f;

	    v = new Vector3(v.x + positionSet.x , v.y + positionSet.y, v.z);
	    obj.transform.position = v;
        return obj;
	}
	/// <summary>
	/// Same mirroring, but relative to the given target position and with the given Euler rotation;
	/// this overload returns nothing.
	/// </summary>
	public void MakeEffect(string src, Vector2 positionSet, Vector3 targetPos, Vector3 rotEuler)
	{
	    GameObject obj = Prefab.LoadPrefab(src);
        
	    var rot = rotEuler;
	    
	    if(Movable.GetDirection() == UnitDirection.LEFT)
	    {
	        positionSet.x *= -1f;
        }

	    targetPos = new Vector3(targetPos.x + positionSet.x , targetPos.y + positionSet.y, targetPos.z);
        obj.transform.localRotation = Quaternion.Euler(rot);
	    obj.transform.position = targetPos;
	}
    
    /// <summary>
    /// Keeps units on the side the tentacle faces: facing LEFT keeps x at or below the tentacle's
    /// x, otherwise at or above it, so a unit at the same x passes either way. Null input gives an
    /// empty list.
    /// </summary>
    private List<UnitModel> GetDirectionTarget(List<UnitModel> targets)
    {
        var result = new List<UnitModel>();
        if(targets == null)
            return result;
        UnitDirection dir = Movable.GetDirection();
        float cur = current;
        foreach(UnitModel unit in targets)
        {
            float x = unit.GetCurrentViewPosition().x;
            if(dir == UnitDirection.LEFT)
            {
                if(cur < x)
                    continue;
            }
            else
            {
                if(cur > x)
                    continue;
            }
            result.Add(unit);
        }
        return result;
    }
    
    /// <summary>
    /// Damages only the unit with the smallest horizontal distance, the earliest in the list on
    /// ties, then calls the optional callback.
    /// </summary>
    private void OnlyOne(List<UnitModel> targets, DamageEvent e)
    {
        UnitModel closest = null;
        float minDist = float.MaxValue;
        float cur = current;
        foreach(UnitModel unit in targets)
        {
			float x = unit.GetCurrentViewPosition().x;
            float dist = cur - x;
            if(dist < 0)
                dist = -dist;
            
            if(minDist > dist)
            {
                closest = unit;
                minDist = dist;
            }
        }
        if(closest != null)
        {
            GiveDamage(closest, damage);
            if(e != null)
                e(closest);
        }
        
    }
    
    /// <summary>
    /// Damages each target in order and invokes the optional callback per unit.
    /// </summary>
    private void Multiple(List<UnitModel> targets, DamageEvent e)
    {
        foreach(UnitModel unit in targets)
        {
			GiveDamage(unit, damage);
            if(e != null)
                e(unit);
        }
    }
    
    private void GiveDamage(UnitModel target, float damage)
    {
		target.TakeDamage(new DamageInfo(RwbpType.R, damage));
    }
    
    /// <summary>
    /// Stopping attackDelay keeps a running cooldown from setting the phase back to IDLE; the
    /// canvas is hidden.
    /// </summary>
    public override void OnBreakDown()
    {
        base.OnBreakDown();
        _phase = TentaclePhase.DEAD;
        animScript.Dead();
		randomEvent.DisableTentacle(this);
        attackDelay.StopTimer();
        model.unit.canvas.gameObject.SetActive(false);
    }

    private void AppearEffect()
    {

    }
    
    /// <summary>
    /// A DEAD tentacle gets its animation reset so that it can stand again when OnEnable plays
    /// Stand.
    /// </summary>
    public void DelayedEnable(float delay)
    {
        appearEffectMake = true;
        model.unit.gameObject.SetActive(true);
        model.Reset();
        enableDelay.StartTimer(delay);
        if(_phase == TentaclePhase.DEAD)
            animScript.AnimReset();
    }

	public void OnEnable()
	{
		Movable.SetActive(true);
        model.unit.canvas.gameObject.SetActive(true);
        _state = StandingItemState.DEFAULT;
        _phase = TentaclePhase.IDLE;
        // Facing is chosen 50/50 at each enable.
        if(UnityEngine.Random.value < 0.5f)
            Movable.SetDirection(UnitDirection.LEFT);
        else
            Movable.SetDirection(UnitDirection.RIGHT);
		animScript.Stand();
    }
    
    /// <summary>
    /// Turns to face the main target (a target at the same x counts as left), plays Attack and sets
    /// ATTACK, which stops target searches until OnAttackEnd.
    /// </summary>
    public void OnStartAttack(UnitModel mainTarget)
    {
        animScript.Attack();
        float cur = current;
        float pos = mainTarget.GetCurrentViewPosition().x;
        if(cur < pos)
        {
            if(Movable.GetDirection() == UnitDirection.LEFT)
                Movable.SetDirection(UnitDirection.RIGHT);
        }
        else
        {
            if(Movable.GetDirection() == UnitDirection.RIGHT)
                Movable.SetDirection(UnitDirection.LEFT);
        }
            
        _phase = TentaclePhase.ATTACK;
    }

    /// <summary>
    /// Starts the cooldown that OnFixedUpdate waits out before searching again.
    /// </summary>
    public void OnAttackEnd()
    {
        _phase = TentaclePhase.IDLE;
        attackDelay.StartTimer(attackDelayTime);
    }

    public bool CheckInRange(UnitModel target, float range)
	{
        return false;
	}

    public TentacleType Type()
	{
		return _type;
	}
	
	public void SetType(TentacleType type)
	{
		_type = type;
	}

	public TentaclePhase GetPhase()
	{
		return _phase;
	}
	
    /// <summary>
    /// Example: factor 2 gives anim scale 1 and attackRange (2 - 0.5) * 2.5 = 3.75; factor 0.5
    /// gives range 0.
    /// </summary>
    public void SetScaleFactor(float factor)
    {
        ScaleFactor = factor * 0.5f;
        animScript.SetScale(ScaleFactor);
        attackRange = (factor - 0.5f) * initialRange;
    }
}
