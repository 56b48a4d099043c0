/*
 * Bug unit of the HordeOfBugs event that digs to a random passage, hunts hostile units there,
 * dashes through them and digs away again. OnFixedUpdate drives a phase machine: Moving picks
 * targets and starts dashes through ProccessMoving, and Attack sweeps the dash path each tick
 * through ProccessAttack. Teleporting has no per-tick work; the animation calls OnEndDigIn to
 * relocate and OnEndDigOut to return to Moving. Timers gate the loop: attackDelayTimer spaces
 * dashes, teleportDelayTimer keeps a surfaced bug from digging again at once, and enableDelay
 * defers OnEnable.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class DaughterBug : HordeOfBugsScript
{
	public enum DaughterState
	{
		ACTIVED,
		DEACTIVATED
	}
	
	public enum DaughterPhase
	{
		ReadyToTeleport,
		Teleporting,
		Moving,
		Attack,
	}
	public enum AnimationState
	{
		MOVE,
		DIG_IN,
		DIG_OUT,
		DEAD,
		ATTACK,
		MADE_BY_THIRD,
		MADE_BY_SECOND
	}

    /// <summary>
    /// makeChildFreq serves as both the dash length and the damage per hit; teleportFreq sets the
    /// wander distance (times 2) and the dig-out hit radius.
    /// </summary>
    public const float teleportFreq = 2f;
    public const float teleportDelay = 2f;
    public const float makeChildFreq = 10f;
    public const float defaultRange = 2f;
    
    public const float attackDelay = 0.5f;
    public const float attackRange = 5f;
    

    public const string sound_default = "RandomEvent/Default";

    /// <summary>
    /// Only Moving and Attack get per-tick work in OnFixedUpdate; Teleporting and ReadyToTeleport
    /// wait for other calls such as OnEndDigOut.
    /// </summary>
    private DaughterPhase _phase = DaughterPhase.Moving;
	private DaughterState _dState = DaughterState.DEACTIVATED;
    public DaughterBugAnim animScript;

    public UnityEngine.UI.Text textUI;
    
    private bool appearEffectMake = false;
    public Timer enableDelay = new Timer();
    public Timer teleportDelayTimer = new Timer();
    public Timer attackDelayTimer = new Timer();

    private UnitModel _currentTarget;
    /// <summary>
    /// Dashes since the last teleport; ProccessMoving forces a dig-in once this reaches 5.
    /// </summary>
    private int _attackCount = 0;
    /// <summary>
    /// X position at the previous attack tick; ProccessAttack sweeps the span between this and the
    /// current x.
    /// </summary>
    private float oldPosX = 0;
    private UnitDirection attackDirection;
    /// <summary>
    /// Units already hit during the current dash, emptied in StartAttack so each unit takes at most
    /// one hit per dash.
    /// </summary>
    private List<UnitModel> damagedUnits = new List<UnitModel>();
    
    /// <summary>
    /// Stores the horde event, links the DaughterBugAnim both ways and switches the anim on
    /// immediately.
    /// </summary>
    public override void SetEvent(HordeOfBugs hob)
    {
        randomEvent = hob;
        animScript = model.unit.anim as DaughterBugAnim;
		animScript.SetScript(this);
		animScript.SetActive(true);
    }

    public override bool CanTakePhsyicalDamage(UnitModel target)
    {
        return true;
    }

	public bool IsActive()
	{
		return _dState == DaughterState.ACTIVED;
	}

    /// <summary>
    /// Starting in Teleporting means the bug does nothing per tick until OnEndDigOut sets Moving;
    /// speed 3 is the walking speed that OnEndAttack restores.
    /// </summary>
    public override void Init()
    {
        base.Init();
        _phase = DaughterPhase.Teleporting;
        model.speedMult = 3f;
        model.useGlobalPosition = true;
    }
    
	public void SetSpawnPosition(GrandmaBug grand)
	{
        Movable.SetCurrentNode(grand.Movable.GetCurrentNode());
	}
    
    public void SetActive(bool state)
    {
		if (state)
		{
			_dState = DaughterState.ACTIVED;
		}
		else
		{
			_dState = DaughterState.DEACTIVATED;
		}
    }
    
    /// <summary>
    /// Plays DEAD, stops movement and spawns the death effect as a child of the unit at its local
    /// origin, unit scale, rotated 180 degrees about z.
    /// </summary>
    public override void OnBreakDown()
    {
        base.OnBreakDown();
        animScript.SetAnimation(AnimationState.DEAD);
        Movable.StopMoving();
        var xx = Prefab.LoadPrefab("Effect/RandomEvent/HordeOfBugs/Daughter_Dead");
        xx.transform.SetParent(Model.unit.gameObject.transform);
        xx.transform.localPosition = new Vector3(0,0,0);
        xx.transform.localScale = Vector3.one;
        xx.transform.localRotation = Quaternion.Euler(new Vector3(0f, 0f, 180f));
    }

    /// <summary>
    /// Broken-down bugs skip everything; otherwise the enable and cooldown timers advance every
    /// tick even while deactivated, and only an active bug runs its phase logic.
    /// </summary>
    public override void OnFixedUpdate(StandingItemModel model)
    {
        if (_state == StandingItemState.BREAKDOWN)
        {
            return;
        }
        EncounterWorker();
        if(enableDelay.started && enableDelay.RunTimer())
        {
            AppearEffect();
            appearEffectMake = false;
            OnEnable();
        }
        
        attackDelayTimer.RunTimer();
        teleportDelayTimer.RunTimer();
		if(_dState!=DaughterState.ACTIVED) return;
		
		switch(_phase)
		{
			case DaughterPhase.Moving:
				ProccessMoving();
				break;
			case DaughterPhase.Attack:
				ProccessAttack(1f);
				break;
		}
    }

    private void EncounterWorker()
    {
        PassageObjectModel passage = Movable.GetPassage();
        if(passage != null)
        {
            foreach(var other in passage.GetEnteredTargets())
            {
                UnitModel unit = other.GetUnit();
                if(unit is WorkerModel)
                {
                    WorkerModel worker = (WorkerModel) unit;
                        
                    if (worker.IsDead())
                        continue;
                    if (worker is AgentModel && !(worker as AgentModel).activated)
                        continue;
                }
            }
        }
    }

    /// <summary>
    /// Picks a uniformly random hostile unit from the bug's current passage and starts walking to
    /// it; with no candidate, _currentTarget is left as it was.
    /// </summary>
    private void FindTarget()
    {
        PassageObjectModel passage = Movable.GetPassage();
        if(passage != null)
        {
            List<UnitModel> candidates = new List<UnitModel>();
            foreach(var other in passage.GetEnteredTargets())
            {
                UnitModel u = other.GetUnit();
                if (IsHostile(u))
                {
                    candidates.Add(u);
                }
            }
            
            if (candidates.Count == 0)
                return;

            _currentTarget = candidates[global::UnityEngine.Random.Range(0, candidates.Count)];
            Movable.MoveToMovableNode(_currentTarget.GetMovableNode(), false);
        }
    }
    
    private void ProccessMoving()
    {
        // A target is dropped once it is no longer targetable or stands in another passage, so a
        // new one is searched for below.
        if(_currentTarget != null)
        {
            if(!_currentTarget.IsAttackTargetable() ||
               _currentTarget.GetMovableNode ().GetPassage() != Movable.GetPassage())
            {
                _currentTarget = null;        
            }
        }
        
        if(_currentTarget == null)
        {
            FindTarget();
        }
        
        // With no target, or after 5 dashes, the bug digs in, but only while teleportDelayTimer is
        // not started; OnEndDigOut starts it for teleportDelay (2).
        if(_currentTarget == null || _attackCount >= 5)
        {
            if(!teleportDelayTimer.started)
            {
                StartTeleport();
                return;
            }
        }

        // A running attackDelayTimer blocks both new dashes and new movement orders. Inside
        // attackRange (5) a dash starts with a 1 to 1.5 cooldown; farther away an idle bug walks
        // to the target's node, and without a target it wanders teleportFreq * 2 = 4 units in its
        // facing direction.
        if(!attackDelayTimer.started)
        {
            if(_currentTarget != null)
            {
                if(MovableObjectNode.GetDistance(_currentTarget.GetMovableNode(), Movable)
                    < attackRange)
                {
                    attackDelayTimer.StartTimer(1f + UnityEngine.Random.Range(0f, 0.5f));
                    StartAttack();
                }
                else
                {
                    if(!Movable.IsMoving())
                    {
                        Movable.MoveToMovableNode(_currentTarget.GetMovableNode(), false);
                    }
                }
            }
            else
            {
                if(!Movable.IsMoving())
                {
                    Movable.MoveBy(Movable.GetDirection(), teleportFreq * 2);
                }
            }
        }
    }
    
    /// <summary>
    /// Plays DIG_IN and resets the dash count and target; the actual relocation happens in
    /// OnEndDigIn.
    /// </summary>
    private void StartTeleport()
    {
        _phase = DaughterPhase.Teleporting;
        animScript.SetAnimation(AnimationState.DIG_IN);
        _attackCount = 0;
        _currentTarget = null;
        Movable.StopMoving();
    }
    
    /// <summary>
    /// Units with hp at or below 0 and untargetable units are never hostile; creatures and workers
    /// are; standing items are unless their script is a horde bug, TastyBug, CircusTent or ChopLeg;
    /// any other unit type is not.
    /// </summary>
    private bool IsHostile(UnitModel u)
    {
        if(u.hp <= 0f)
            return false;
        if(!u.IsAttackTargetable())
            return false;
        if(u is CreatureModel || u is WorkerModel)
            return true;
        if(u is StandingItemModel)
        {
            if((u as StandingItemModel).script is HordeOfBugsScript)
                return false;
            if((u as StandingItemModel).script is TastyBug)
                return false;
            if((u as StandingItemModel).script is CircusTent)
                return false;
            if((u as StandingItemModel).script is ChopLeg)
                return false;
            return true;
        }
        else
            return false;
    }
    
    /// <summary>
    /// Moves the bug to a random node of a random active passage of type HORIZONTAL, NONE or
    /// DEPARTMENT, preferring passages that hold at least one hostile unit; the break adds each
    /// such passage once. If none holds a hostile, every eligible passage is a candidate.
    /// </summary>
    public void OnEndDigIn()
    {
        List<PassageObjectModel> passages = new List<PassageObjectModel>();
        List<PassageObjectModel> candidates = new List<PassageObjectModel>();
		foreach(var passage in MapGraph.instance.GetPassageObjectList())
		{
            if(!passage.isActivate)
                continue;
            if(passage.type == PassageType.HORIZONTAL
               || passage.type == PassageType.NONE
               || passage.type == PassageType.DEPARTMENT)
            {
                passages.Add(passage);
                foreach(var other in passage.GetEnteredTargets())
                {
                    UnitModel u = other.GetUnit();
                    if(IsHostile(u))
                    {
                        candidates.Add(passage);
                        break;
                    }
                }
            }
        }
        
        if(candidates.Count == 0)
            candidates = passages;
        
        PassageObjectModel dest = candidates[global::UnityEngine.Random.Range(0, candidates.Count)];
        MapNode[] nodes = dest.GetNodeList();
        MapNode node = nodes[global::UnityEngine.Random.Range(0, nodes.Length)];
        Movable.SetCurrentNode(node);
    }
    
    /// <summary>
    /// Ends the teleport: returns to Moving, starts the teleport cooldown, and with oldPosX set to
    /// the current x, ProccessAttack(teleportFreq) hits workers within 2 * currentScale on either
    /// side of the exit point.
    /// </summary>
    public void OnEndDigOut()
    {
        _phase = DaughterPhase.Moving;
        teleportDelayTimer.StartTimer((float)teleportDelay);
        
        oldPosX = Movable.GetCurrentViewPosition().x;
        ProccessAttack(teleportFreq);
    }

    /// <summary>
    /// A click deals 200 R damage to the bug itself.
    /// </summary>
    public void OnClick()
    {
        model.TakeDamage(new DamageInfo(RwbpType.R, 200));
    }
    
    /// <summary>
    /// Dashes only if the target shares this passage. The dash covers makeChildFreq (10) units
    /// toward the target, with speedMult = 10 * dist / 5 plus 0 to 2, so a target 2.5 away gives 5
    /// to 7. Each dash counts toward the limit of 5 and empties damagedUnits.
    /// </summary>
    private void StartAttack()
    {
        if(_currentTarget == null)
            return;
            
        PassageObjectModel passage = Movable.GetPassage();
        if(passage != null && passage == _currentTarget.GetMovableNode().GetPassage())
        {
            _phase = DaughterPhase.Attack;
            oldPosX = Movable.GetCurrentViewPosition().x;
            if(_currentTarget.GetCurrentViewPosition().x < oldPosX)
                attackDirection = UnitDirection.LEFT;
            else
                attackDirection = UnitDirection.RIGHT;
            float dist = MovableObjectNode.GetDistance(_currentTarget.GetMovableNode(), Movable);
            model.speedMult = (makeChildFreq * dist / attackRange) + UnityEngine.Random.Range(0f, 2f);
            Movable.MoveBy(attackDirection, makeChildFreq);
            animScript.SetAnimation(AnimationState.ATTACK);
            _attackCount ++;
            damagedUnits.Clear();
        }
    }
    /// <summary>
    /// Hits each worker not yet in damagedUnits that passes IsHostile and whose x lies strictly
    /// inside the span between oldPosX and the current x, widened by baseRange * currentScale on
    /// both ends. Example: oldPosX 0, posX 0.8, range 1 hits x in (-1, 1.8). Each hit is
    /// makeChildFreq (10) R damage.
    /// </summary>
    private void ProccessAttack(float baseRange)
    {
        float posX = Movable.GetCurrentViewPosition().x;
        PassageObjectModel passage = Movable.GetPassage();
        if(passage != null)
        {
            List<UnitModel> candidates = new List<UnitModel>();
            foreach(var other in passage.GetEnteredTargets())
            {
                UnitModel u = other.GetUnit();
                if (damagedUnits.Contains(u))
                    continue;
                if (!(u is WorkerModel))
                    continue;
                float uPosX = u.GetCurrentViewPosition().x;
                float range = baseRange * Movable.currentScale;
                if(oldPosX < posX)
                {
                    if(oldPosX - range < uPosX && uPosX < posX + range
                       && IsHostile(u))
                    {
                        candidates.Add(u);
                    }
                }
                else
                {
                    if(posX - range < uPosX && uPosX < oldPosX + range
                       && IsHostile(u))
                    {
                        candidates.Add(u);
                    }
                }
            }
            
            foreach(UnitModel unit in candidates)
            {
                unit.TakeDamage(new DamageInfo(RwbpType.R, makeChildFreq));
                damagedUnits.Add(unit);
            }
        }
        // Advancing oldPosX makes the next tick sweep only the newly covered segment.
        oldPosX = posX;
    }
    
    /// <summary>
    /// Ends the dash, restores walking speed 3 and returns to Moving; the cooldown started in
    /// ProccessMoving still gates the next dash.
    /// </summary>
    public void OnEndAttack()
    {
        Movable.StopMoving();
        
        model.speedMult = 3f;

        _phase = DaughterPhase.Moving;
        
    }

    /// <summary>
    /// Shows the anim object and resets the model now, but OnEnable runs only when OnFixedUpdate
    /// sees enableDelay finish.
    /// </summary>
    public void DelayedEnable(float delay)
    {
        animScript.gameObject.SetActive(true);
        appearEffectMake = true;
        model.Reset();
        enableDelay.StartTimer(delay);
    }
    
    /// <summary>
    /// Immediate variant that also enables clicking; because OnEnable sets Teleporting, the 3-unit
    /// move in the given direction runs without Moving or Attack logic until OnEndDigOut.
    /// </summary>
    public void Enable(UnitDirection direction)
    {
        animScript.gameObject.SetActive(true);
        animScript.EnableClick();
        appearEffectMake = true;
        model.Reset();
        OnEnable();
        
        model.speedMult = 3f;
        Movable.MoveBy(direction, 3f);
        Movable.SetDirection(direction);
    }

	/// <summary>
	/// This phase has no case in OnFixedUpdate, so the bug gets no per-tick behaviour while in it.
	/// </summary>
	public void ReadyToTeleport()
	{
	    _phase = DaughterPhase.ReadyToTeleport;
	}

    private void AppearEffect()
    {

    }

	/// <summary>
	/// Shows the canvas, activates the bug and plays MADE_BY_THIRD; the phase is set to
	/// Teleporting, so OnEndDigOut is what starts Moving.
	/// </summary>
	public void OnEnable()
	{
        model.unit.canvas.gameObject.SetActive(true);
		SetActive(true);

        _state = StandingItemState.DEFAULT;
		
        
        animScript.SetActive(true);
        animScript.SetAnimation(AnimationState.MADE_BY_THIRD);
        _phase = DaughterPhase.Teleporting;
        _currentTarget = null;
    }

    /// <summary>
    /// Compares the squared 2D distance to the main camera with 30, so about 5.48 units counts as
    /// in range; z is ignored.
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
    /// Deals dmg R damage to every unit entered in the bug's passage, skipping standing items whose
    /// script is a horde bug or TastyBug; unlike IsHostile, it does not check hp or targetability.
    /// </summary>
    public void GiveDamageInRange(float range, float dmg)
    {
        List<MovableObjectNode> targets = new List<MovableObjectNode>();
        List<MovableObjectNode> dests = new List<MovableObjectNode>();
        targets.AddRange(Passage.GetEnteredTargets(Movable));

        foreach (var t in targets)
        {
            UnitModel target = t.GetUnit();

            if(target is StandingItemModel)
            {
                if((target as StandingItemModel).script is HordeOfBugsScript)
                    continue;
                else if((target as StandingItemModel).script is TastyBug)
                    continue;
            }
            
            target.TakeDamage(new DamageInfo(RwbpType.R, dmg));
        }
    }
}
