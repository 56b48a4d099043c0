/*
 * Runs a contained creature whose qliphoth counter falls after bad work results; when the counter
 * activates, Escape starts a transform animation and escapes the model. While it is escaped,
 * UniqueEscape runs its loop: it waits for the transform to finish, roams to random roaming points
 * with timed move sounds, and attacks the first worker found nearby. The animation script reports
 * when each transform ends through OnTransformEnd and OnTransformReturnEnd, which clear
 * isTransforming. Suppression plays the reverse transform and resets flags and timers, and stand
 * sounds play every 15 to 20 seconds only while the stand timer runs.
 */
using System;
using UnityEngine;

public class StraitJacket : CreatureBase
{
    public const  string jacketHitEffectSrc = "Effect/Creature/StraitJacket/JacketHit";

    const float attackDamage    = 2.5f;
    const float range           = 2f;
    const float attackDelay     = 4.5f;

    const float standFreqMin    = 15f;
    const float standFreqMax    = 20f;
    const float moveFreqMin     = 2f;
    const float moveFreqMax     = 4f;

    /// <summary>
    /// Started at stage start and after suppression, stopped by ParamInit and Escape, so stand
    /// sounds play only outside an escape.
    /// </summary>
    private Timer standSoundTimer = new Timer();
    private Timer moveSoundTimer = new Timer();

    /// <summary>
    /// Rerolls on every read, so each stand sound gets its own gap, for example 17.3 seconds once
    /// and 15.8 the next.
    /// </summary>
    private float StandSoundFreq
    {
        get
        {
            return UnityEngine.Random.Range(standFreqMin, standFreqMax);
        }
    }



    private float MoveSoundFreq
    {
        get
        {
            return UnityEngine.Random.Range(moveFreqMin, moveFreqMax);
        }
    }

    private bool isTransforming;
    private bool isTransformed;

    /// <summary>
    /// Cast lazily from Unit.animTarget; if the cast yields null, the cast is tried again on the
    /// next access.
    /// </summary>
    StraitJacketAnim _animScript;
    StraitJacketAnim animScript
    {
        get
        {
            if(_animScript == null)
            {
                _animScript = Unit.animTarget as StraitJacketAnim;
            }
            return _animScript;
        }
        
    }

    public override void OnInit()
    {
        base.OnInit();

        model.SetWeapon(WeaponModel.MakeWeapon(model.metaInfo.creatureSpecialDamageTable.GetSpecialWeapon("1")));
    }

    /// <summary>
    /// Clears both timers and both flags and drops any pending command; callers that want stand
    /// sounds restart that timer after calling this.
    /// </summary>
    public override void ParamInit()
    {
        standSoundTimer.StopTimer();
        moveSoundTimer.StopTimer();

        isTransforming = false;
        isTransformed = false;
        model.ClearCommand();
    }

    /// <summary>
    /// 스테이지에 시작할 때 Start함수 대신 호출된다.
    /// </summary>
    public override void OnStageStart()
    {
        animScript.SetScript(this);
        ParamInit();
        standSoundTimer.StartTimer(StandSoundFreq);
    }

    public override void OnStageRelease()
    {
        ParamInit();
    }

    public override void OnSuppressed()
    {
        // The reverse animation starts before ParamInit clears isTransformed, and that cleared
        // flag is what OnTransformReturnEnd checks when the animation finishes.
        animScript.StartReturnTransform();
        ParamInit();
        StopMovement();
        animScript.OnSuppressed();

        standSoundTimer.StartTimer(StandSoundFreq);
    }

    private void MakeDefaultStandSound()
    {
        if(Prob(50))
        {
            MakeSound("stand1");
        }
        else
        {
            MakeSound("stand2");
        }
    }

    public override void OnFixedUpdate(CreatureModel creature)
    {
        // standsound
        {
            if (standSoundTimer.RunTimer())
            {
                standSoundTimer.StartTimer(StandSoundFreq);
                MakeDefaultStandSound();
            }
        }
    }

    /// <summary>
    ///  직원에 의한 작업이 끝난 후 호출된다.
    /// </summary>
    public override void OnWorkCoolTimeEnd(CreatureFeelingState oldState)
    {
        // BAD sets prob to 100, so the counter always drops; NORM and any other state leave prob
        // at 0.
        int prob = 0;

        switch(oldState)
        {
            case CreatureFeelingState.BAD:
                prob = 100;
                break;
            case CreatureFeelingState.NORM:
                break;
        }

        if(Prob(prob))
        {
            model.SubQliphothCounter();
        }
    }

    public override void ActivateQliphothCounter()
    {
        base.ActivateQliphothCounter();
        Escape();
    }

    public override void OnReturn()
    {
        isTransforming = false;
        isTransformed = false;
        model.ResetQliphothCounter();
    }

    public override void Escape()
    {
        // Skips the transform when already transformed, so a repeated escape does not restart the
        // animation.
        if(!isTransformed)
        {
            PrevEscape();
        }

        model.Escape();
        standSoundTimer.StopTimer();
    }

    public override void UniqueEscape()
    {
        // A creature at 0 hp or less takes no escape action.
        if(model.hp <= 0)
        {
            return;
        }

        // Starts the transform if the escape began without one; the check below then returns until
        // OnTransformEnd clears isTransforming.
        if(!isTransformed && !isTransforming)
        {
            PrevEscape();
        }

        if(isTransforming)
        {
            return;
        }

        model.CheckNearWorkerEncounting();

        #region Move
        {
            // The move sound needs both movement and an elapsed timer; the timer then restarts
            // with a new 2 to 4 second gap.
            if(movable.IsMoving() && moveSoundTimer.RunTimer())
            {
                moveSoundTimer.StartTimer(MoveSoundFreq);
                MakeSound("move");    
            }
            

            // 돌아다니기
            if (model.GetCurrentCommand() == null)
            {
                // Without a command the creature picks a fresh roaming point; with a non-attack
                // command it checks for encountered workers and attacks targets[0], stopping
                // first.
                MakeMovement();
            }
            else if (!(model.GetCreatureCurrentCmd() is AttackCommand_creature))
            {
                var targets = model.GetNearWorkerEncounted();
                if (targets.Count > 0)
                {
                    StopMovement();
                    model.AttackTarget(new AttackCommand_creature(targets[0]));
                }
            }
        }
        #endregion
    }

    private void PrevEscape()
    {
        isTransforming = true;
        isTransformed = true;
        animScript.StartTransform();
    }

    private void MakeMovement()
    {
        // Starting the timer only once keeps repeated roaming calls from resetting the move sound
        // countdown.
        if(moveSoundTimer.started == false)
        {
            moveSoundTimer.StartTimer(MoveSoundFreq);
        }
        model.MoveToNode(MapGraph.instance.GetCreatureRoamingPoint());
    }

    #region Movement
    private void StopMovement()
    {
        movable.StopMoving();
    }

    #region Animation Event
    public void OnTransformEnd()
    {
        // Each end event clears isTransforming only when the flag direction matches, so an end
        // event from the opposite animation leaves the current transform running.
        if(isTransformed)
        {
            isTransforming = false;
        }
    }

    public void OnTransformReturnEnd()
    {
        if(!isTransformed)
        {
            isTransforming = false;
        }
    }


    #endregion
    #endregion

    #region Attack
    public override bool AttackProcess(UnitModel target)
    {
        // While already attacking, the creature only stops; otherwise it attacks if the target is
        // in weapon range, and returns false when neither applies.
        if (model.IsAttackState())
        {
            movable.StopMoving();
            return true;
        }
        if (model.InWeaponRange(target))
        {
            movable.StopMoving();
            model.Attack(target);
            return true;
        }
        return false;
    }
    #endregion


    public override SoundEffectPlayer MakeSound(string src)
    {
        string audioSrc;
        SoundEffectPlayer source = null;
        // A key missing from the sound table plays nothing and returns null.
        if(model.metaInfo.soundTable.TryGetValue(src, out audioSrc))
        {
            source = SoundEffectPlayer.PlayOnce(audioSrc, Unit.transform.position);
        }
        
        return source;
    }

    public override bool HasUniqueAttackDealy()
    {
        // Each query resets the attack delay to attackDelay, 4.5 seconds.
        model.ResetAttackDelay(attackDelay);
        return true;
    }
}
