/*
 * Drives a possessed worker that beats a target to death and then hauls the body into the singing
 * machine. Each frame, Execute counts down the attack delay and runs either the fight branch or
 * the drag branch; both share the target and several timers. Damage is never dealt in Execute:
 * OnStart hooks OnAnimCalled into the worker's animation events, and the Attack animation's hit
 * event calls GiveDamage. A kill that sets _drag hands control to DragAction, which copies the
 * victim's hair onto the given renderers, walks to the machine's node and starts the song.
 */
using UnityEngine;
public class SingingMachineAttackCommand : WorkerCommand
{
    /// <summary>
    /// Edge-to-edge distance at which a wind-up starts; once a wind-up is running, it and the hits
    /// hold out to 5.
    /// </summary>
    private const float range = 3.0f;
    /// <summary>
    /// A hit deals defaultDamage plus statDamageBonus per point of Rstat for agents, so Rstat 2
    /// gives 16 + 3 × 2 = 22 red damage.
    /// </summary>
    private const float defaultDamage = 16.0f;
	private const float statDamageBonus = 3.0f;
    private SingingMachine _singingMachine;
    private Timer _finishTimer = new Timer();
    private WorkerModel _target;
    private SpriteRenderer _deadBackHairRenderer;
    private SpriteRenderer _deadFrontHairRenderer;
    /// <summary>
    /// Seconds before MoveOrAttack may act again; it is set to 3.3 after each swing and counted
    /// down every frame in Execute.
    /// </summary>
    private float _remainAttackDelay;
    /// <summary>
    /// True from a qualifying kill until the insert timer runs out; it selects DragAction over
    /// DefaultAction.
    /// </summary>
    private bool _drag = false;
    private Timer _dragStartTimer = new Timer();
    private Timer _insertingTimer = new Timer();
    /// <summary>
    /// Times the 3-second wind-up before the first swing, then 0.1 seconds between later swings.
    /// </summary>
    private Timer _attackPreCooltimeTimer = new Timer();
    public SingingMachineAttackCommand(WorkerModel target, SingingMachine ownerMachine, SpriteRenderer deadBackHairRenderer, SpriteRenderer deadFrontHairRenderer)
    {
        this._target = target;
        _singingMachine = ownerMachine;
        _deadBackHairRenderer = deadBackHairRenderer;
        _deadFrontHairRenderer = deadFrontHairRenderer;
    }
    public UnitModel GetTarget()
    {
        return _target;
    }

    public override void OnStart()
    {
        base.OnStart();
        WorkerModel worker = (WorkerModel)actor;

        // This registration is the only path by which GiveDamage gets called, so without it no
        // swing ever lands.
        worker.GetWorkerUnit().animEventHandler.SetAnimEvent(new AnimatorEventHandler.AnimEventDelegate(OnAnimCalled));
    }

    public override void Execute()
    {
        base.Execute();

        if(_remainAttackDelay > 0f)
        {
            _remainAttackDelay -= Time.deltaTime;
        }

        if(_drag)
        {
            DragAction();
        }
        else
        {
            DefaultAction();
        }
        
    }

    /// <summary>
    /// Works in three stages keyed on timers. First it waits one second after the kill, then swaps
    /// the victim's body for the hair renderers and the drag pose. Next it walks to the machine's
    /// custom node. At the node it waits for CanSing, plays Insert and starts the song, and five
    /// seconds later clears _drag.
    /// </summary>
    private void DragAction()
    {
        if(_dragStartTimer.RunTimer())
        {
            // Hiding the victim's own object leaves only the copied hair on the dragging worker's
            // renderers to show the body.
            var targetObj = _target.GetWorkerUnit().gameObject;
            targetObj.SetActive(false);
            var worker = (WorkerModel)actor;
            worker.workerAnimator.SetBool("Drag",true);
            if (_deadBackHairRenderer != null)
            {
                _deadBackHairRenderer.gameObject.SetActive(true);
                _deadBackHairRenderer.sprite = _target.GetWorkerUnit().spriteSetter.currentSpriteSet.RearHair;
                _deadBackHairRenderer.color = _target.GetWorkerUnit().spriteSetter.hairColor;
            }

            if (_deadFrontHairRenderer != null)
            {
                _deadFrontHairRenderer.gameObject.SetActive(true);
                _deadFrontHairRenderer.sprite = _target.GetWorkerUnit().spriteSetter.currentSpriteSet.FrontHair;
                _deadFrontHairRenderer.color = _target.GetWorkerUnit().spriteSetter.hairColor;
            }
        }

        // Nothing moves until the one-second delay after the kill has run out.
        if (_dragStartTimer.started)
        {
            return;
        }
        var movable = actor.GetMovableNode();

        if (_insertingTimer.started)
        {
            if(_insertingTimer.RunTimer())
            {
                _drag = false;
            }
        }
        else
        {
            if (_singingMachine.model.GetCustomNode() == movable.currentNode)
            {
                // Standing at the node, the worker returns here every frame until the machine can
                // sing.
                if(!_singingMachine.CanSing())
                {
                    return;
                }
                var worker = (WorkerModel)actor;
                worker.workerAnimator.SetBool("Drag", false);
                worker.workerAnimator.SetTrigger("Insert");
                // Clearing a pending Attack trigger keeps a queued swing from playing over the
                // insert.
                worker.workerAnimator.ResetTrigger("Attack");
                _insertingTimer.StartTimer(5f);
                _singingMachine.StartSing();
            }
            else if (!movable.IsMoving())
            {
                var worker = (WorkerModel)actor;
                movable.MoveToNode(_singingMachine.model.GetCustomNode(), false);
            }
        }
        
    }

    /// <summary>
    /// Finishes once the target has stayed untargetable for one continuous second; any targetable
    /// frame stops the timer, so the count starts over. A target in another passage, or in none,
    /// ends the command at once.
    /// </summary>
    private void DefaultAction()
    {
        if (!_target.IsAttackTargetable())
        {
            if(!_finishTimer.started)
            {
                _finishTimer.StartTimer(1f);
            }

            if(_finishTimer.RunTimer())
            {
                Finish();
            }
            return;
        }
        else
        {
            _finishTimer.StopTimer();
        }

        PassageObjectModel passage = _target.GetMovableNode().GetPassage();

        if (passage == null || passage != actor.GetMovableNode().GetPassage())
        {
            Finish();
            return;
        }
        MoveOrAttack();
    }

    /// <summary>
    /// Stops movement and hides the copied hair, so nothing of the drag stays visible once the
    /// command is gone.
    /// </summary>
    public override void OnDestroy()
    {
        base.OnStop();
        var movable = actor.GetMovableNode();
        movable.StopMoving();
        if (_deadBackHairRenderer != null)
        {
            _deadBackHairRenderer.gameObject.SetActive(false);
        }
        if(_deadFrontHairRenderer != null)
        {
            _deadFrontHairRenderer.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Animation event callback: ATTACK deals the hit, and FINISH hides the copied hair renderers.
    /// </summary>
    public void OnAnimCalled(int i)
    {
        switch(i)
        {
            case (int)WorkerAnimEvent.ATTACK:
                GiveDamage();
                break;
            case (int)WorkerAnimEvent.FINISH:
                if(_deadBackHairRenderer != null)
                {
                    _deadBackHairRenderer.gameObject.SetActive(false);
                }
                if(_deadFrontHairRenderer != null)
                {
                    _deadFrontHairRenderer.gameObject.SetActive(false);
                }
                break;
        }
    }


    /// <summary>
    /// Applies one swing when the attack animation signals it. The hit lands only if the attacker
    /// is not facing away from the target and the gap between their edges is at most 5; otherwise
    /// the swing misses. A kill starts the drag unless the victim had an uncon action or the queen
    /// bee spore buff.
    /// </summary>
    public virtual void GiveDamage()
    {
        if (isFinished)
            return;

        if (_target.IsDead())
            return;

        bool blnReleaseSuppressBuff = false;
        if (_target.unconAction != null)
            blnReleaseSuppressBuff = true;

        if (_target.HasUnitBuf(UnitBufType.QUEENBEE_SPORE))
            blnReleaseSuppressBuff = true;

        bool anyway = true;
        UnitDirection direction = actor.GetMovableNode().GetDirection();
        float targetPosX;
        float standardPosX;
        // targetPosX holds the attacker's x and standardPosX the target's. For example, an
        // attacker at x 2 facing LEFT while the target is at x 5 faces away, so anyway becomes
        // false and nothing is hit.
        targetPosX = actor.GetMovableNode().GetCurrentViewPosition().x;
        standardPosX = _target.GetMovableNode().GetCurrentViewPosition().x;
        bool isLeftTarget = targetPosX < standardPosX;
        bool isRightTarget = targetPosX > standardPosX;

        if (isLeftTarget && direction == UnitDirection.LEFT)
            anyway = false;
        else if (isRightTarget && direction == UnitDirection.RIGHT)
            anyway = false;

        float distance = MovableObjectNode.GetDistance(actor.GetMovableNode(), _target.GetMovableNode());
        // Gap between edges: a centre distance of 7 with radii 1 and 1 leaves 5, which is still a
        // hit.
        float realDistBetweenAgent = distance - (actor.radius + _target.radius);

        if (anyway && realDistBetweenAgent <= 5f)
        {
            float dmg = defaultDamage;
			
            if(actor is AgentModel)
			{
				var agent = actor as AgentModel;
				dmg += statDamageBonus * agent.Rstat;
            }

			_target.TakeDamage(actor, new DamageInfo(RwbpType.R,dmg));

			_target.UnderAttack(actor);
			DamageParticleEffect particle = DamageParticleEffect.Invoker(_target, RwbpType.R, actor);
			SoundEffectPlayer.PlayOnce("Weapons/mace1", actor.GetMovableNode().GetCurrentViewPosition());

			// 타겟 처치 시 드래그
			if (!blnReleaseSuppressBuff && _target.IsDead())
            {
                _drag = true;
                _insertingTimer.StopTimer();
                _dragStartTimer.StartTimer(1f);
            }
        }
    }


    /// <summary>
    /// Handles approach, wind-up and swing. Within 3, the worker stops, faces the target, slows it
    /// and starts the 3-second wind-up. While winding up, it keeps facing the target and fires
    /// Attack when the timer ends, but drifting past 5 cancels the wind-up. Beyond 3 with no
    /// wind-up running, it chases.
    /// </summary>
    private void MoveOrAttack()
    {
        if(_remainAttackDelay > 0)
        {
            return;
        }

        MovableObjectNode myMovable = actor.GetMovableNode();

        float distance = MovableObjectNode.GetDistance(actor.GetMovableNode(), _target.GetMovableNode());
        float realDistBetweenAgent = distance - (actor.radius + _target.radius);

        if (_attackPreCooltimeTimer.started)
        {
            if(realDistBetweenAgent <= 5f)
            {
                var worker = (WorkerModel)actor;
                if (myMovable.GetCurrentViewPosition().x > _target.GetMovableNode().GetCurrentViewPosition().x)
                {
                    myMovable.SetDirection(UnitDirection.LEFT);
                }
                else
                {
                    myMovable.SetDirection(UnitDirection.RIGHT);
                }

                if(_attackPreCooltimeTimer.RunTimer())
                {

                    _remainAttackDelay = 3.3f; // 3.0 타이밍에 맞음 + α
                    worker.workerAnimator.SetTrigger("Attack");
                    // Restarting at 0.1 seconds means later swings follow as soon as the
                    // 3.3-second delay runs out, without a new 3-second wind-up.
                    _attackPreCooltimeTimer.StartTimer(0.1f);
                }
            }
            else
            {
                _attackPreCooltimeTimer.StopTimer();
                myMovable.StopMoving();
            }
            return;
        }
        else if (realDistBetweenAgent <= range)
        {
            myMovable.StopMoving();
            var worker = (WorkerModel)actor;
            if (myMovable.GetCurrentViewPosition().x > _target.GetMovableNode().GetCurrentViewPosition().x)
            {
                myMovable.SetDirection(UnitDirection.LEFT);
            }
            else
            {
                myMovable.SetDirection(UnitDirection.RIGHT);
            }


            if (!_attackPreCooltimeTimer.started)
            {
                _attackPreCooltimeTimer.StartTimer(3f);
                // Applied each time a new wind-up begins, so the target is slowed while the worker
                // winds up.
                _target.AddUnitBuf(new DefaultSlowBuf(0.1f, 5f, UnitBufType.SINGING_MACHINE_SLOW));
            }
        }
        else
        {
            _attackPreCooltimeTimer.StopTimer();
            if (!myMovable.IsMoving())
            {
                var worker = (WorkerModel)actor;
                // Clearing Attack while chasing keeps an earlier trigger from firing when the
                // worker reaches the target.
                worker.workerAnimator.ResetTrigger("Attack");
                myMovable.MoveToMovableNode(_target.GetMovableNode(), false);
            }
            
        }
    }
}
