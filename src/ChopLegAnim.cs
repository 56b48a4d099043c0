/*
 * Animates a leg that drops through a gate, strikes, and rises again, moving a UI target along an
 * animation curve and triggering the hit partway through the motion. OnCalled starts the descent
 * through StartMovement, which arms movementTimer. FixedUpdate then advances the position each
 * physics step and fires the damage once the timer rate passes the current AnimData threshold.
 * When the timer reports done, Upward sends the animator back up. Cancellation goes through mouse
 * clicks and the Animator triggers "Shoot", "Cancel" and "Up", with the cursor state tracked in
 * isIn.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

public class ChopLegAnim : StandingItemAnim, IAnimatorEventCalled
{
    public ChopLeg script;
    public GameObject Mask;
    public GameObject Gate;
    public GameObject PositionSetter;
    public RectTransform positionTarget;
    public GameObject Leg;
    public RectTransform targetRect;
    public GameObject Effect;
    public SkeletonUIEvent skeletonControl;
    public List<AnimData> data;
    public AudioSource src;

    /// <summary>
    /// Guards FixedUpdate so damage, the Attack animation and the effect fire once per descent;
    /// StartMovement clears it.
    /// </summary>
    bool damageGived = false;
    bool half = false;

    /// <summary>
    /// Last value passed to SetHeight; StartMovement reads it when computing the travel distance.
    /// </summary>
    float currentHeight = 0.0f;

    /// <summary>
    /// Distance multiplier for the curve, computed in StartMovement; CalculatePos scales the curve
    /// output by it.
    /// </summary>
    float currentRate = 0.0f;

    AnimData currentData;

    AnimationState currentAnimationState;
    public void SetScript(ChopLeg script)
    {
        this.script = script;
    }
    public float movementScale = 2.0f;
    /// <summary>
    /// Stores the height and resizes targetRect to that height plus a margin that depends on leg
    /// type: for yPos 3, type B gets 5 and the other type gets 3.5.
    /// </summary>
    public void SetHeight(float yPos)
    {
        currentHeight = yPos;

        if (script.type == ChopLeg.LegType.B)
        {
            targetRect.sizeDelta = new Vector2(targetRect.sizeDelta.x, yPos + 2.0f);
        }
        else
        {
            targetRect.sizeDelta = new Vector2(targetRect.sizeDelta.x, yPos + 0.5f);
        }
    }

    protected override void Start()
    {
        base.Start();
        AddSpineAnimEvent();

        // Keeps the hit effect hidden until RunEffect shows it at the damage moment.
        if (Effect.activeInHierarchy)
        {
            Effect.SetActive(false);
        }
    }
    /// <summary>
    /// Subscribes to the Spine state events; calling it again would add a second subscription to
    /// each.
    /// </summary>
    void AddSpineAnimEvent()
    {
        skeletonControl.graphic.AnimationState.Start += AnimationStart;
        skeletonControl.graphic.AnimationState.End += AnimationEnd;
        skeletonControl.graphic.AnimationState.Event += HandleEvent;
    }
    public void HandleEvent(Spine.TrackEntry entry, Spine.Event e)
    {
        if (e.Data.Name == "Attack")
        {
            Debug.Log("Attack");
        }
        if (e.Data.Name == "AttackEnd")
        {
            Debug.Log("AttackEnd");
        }
    }

    public void RunEffect()
    {
        Effect.gameObject.SetActive(true);
    }
    public void AnimationEnd(Spine.TrackEntry entry)
    {
        Debug.Log(entry.Animation.Name);
        if (entry.Animation.Name == "Attack")
        {
            half = false;
            Debug.Log("Attack End");
        }
        Debug.Log(entry.TrackIndex);
    }
    public void AnimationStart(Spine.TrackEntry entry)
    {

    }

    /// <summary>
    /// Animator playback speed is the inverse of the gate open speed, so a gate speed of 2 plays
    /// the attack at half speed; isIn is cleared without touching the cursor.
    /// </summary>
    public void StartAttack()
    {
        animator.SetTrigger("Shoot");
        currentAnimationState = AnimationState.Default;
        isIn = false;
        half = false;
        animator.speed = 1.0f / script.currentGateOpenSpeed;
    }

    /// <summary>
    /// Runs the descent at the fixed physics rate, so the position, the damage threshold and the
    /// end of the movement are all checked per physics step.
    /// </summary>
    private void FixedUpdate()
    {
        if (movementTimer.started)
        {
            CalculatePos();
            if (!damageGived)
            {
                // With damageRange 0.4, the hit fires on the first step where the timer rate
                // reaches 0.4, roughly 40% of the way through the movement.
                if (movementTimer.Rate >= currentData.damageRange)
                {
                    damageGived = true;
                    skeletonControl.UpdateAnimationOnce("Attack");
                    RunEffect();
                    script.GiveDamage();
                }
            }
            if (movementTimer.RunTimer())
            {
                Upward();
            }
        }
        // When half is set, the skeleton returns to the non-looping Default animation once and the
        // flag is cleared.
        if (half)
        {
            half = false;
            skeletonControl.UpdateAnimation("Default", false);
        }
    }
    /// <summary>
    /// The curve output at the current timer rate times currentRate gives the new anchored y, with
    /// x kept. For example, a curve value of 0.5 with currentRate -4 puts the target at y -2.
    /// </summary>
    public void CalculatePos()
    {
        float temp = currentData.curve.Evaluate(movementTimer.Rate);
        float result = temp * currentRate;
        positionTarget.anchoredPosition = new Vector2(positionTarget.anchoredPosition.x, result);
    }
    #region Leg Enum
    [System.Serializable]
    public class AnimData
    {
        public AnimationCurve curve;
        /// <summary>
        /// Fraction of the movement timer at which FixedUpdate delivers damage.
        /// </summary>
        [Range(0.0f, 1.0f)]
        public float damageRange;
    }
    public enum AnimationState
    {
        Default,
        Down,
        Attack,
    }

    #endregion
    public Timer movementTimer = new Timer();


    #region Interface
    public void AgentReset()
    {
    }

    public void AnimatorEventInit()
    {
    }

    /// <summary>
    /// Restores normal animator speed, which StartAttack had changed, and drops the scope cursor if
    /// it was shown.
    /// </summary>
    public void CancelAttack()
    {
        animator.SetTrigger("Cancel");
        animator.speed = 1.0f;
        ResetCursor();
    }

    /// <summary>
    /// Only the value -1 is handled: it reports a failed cancel to the owner and restores the
    /// animator speed.
    /// </summary>
    public void AttackCalled(int i)
    {
        if (i == -1)
        {
            script.OnCancelFail();
            animator.speed = 1.0f;
        }
    }

    public void AttackDamageTimeCalled()
    {
    }

    public void CreatureAnimCall(int i, CreatureBase script)
    {
    }

    /// <summary>
    /// Entry point for the drop: sets the state, arms the movement, plays the Down skeleton
    /// animation and a sound chosen by leg type.
    /// </summary>
    public void OnCalled()
    {
        currentAnimationState = AnimationState.Down;
        StartMovement();
        skeletonControl.UpdateAnimationOnce("Down");
        half = false;
        if (script.type == ChopLeg.LegType.A)
        {
            SoundMake("RandomEvent/Outter/Smash");
        }
        else
        {
            SoundMake("RandomEvent/Outter/Grap");
        }
    }
    public void Upward()
    {
        skeletonControl.SetUpPos();
        animator.SetTrigger("Up");
        currentAnimationState = AnimationState.Default;
    }

    /// <summary>
    /// The sequence is always data[0], so data needs at least one entry.
    /// </summary>
    public void StartMovement()
    {
        damageGived = false;
        // 시퀀스 선택
        currentData = data[0];
        // 필요한 수치 조절
        float currentY = PositionSetter.transform.localPosition.y;
        // currentHeight cancels out of currentRate below, leaving 2 - currentY for type B and
        // -currentY for type A. With PositionSetter at local y 1, that is 1 for B and -1 for A.
        float positionYIndex = currentHeight + currentY - 2.0f;
        if (script.type == ChopLeg.LegType.A)
        {
            positionYIndex += 2f;
        }
        currentRate = currentHeight - (positionYIndex);
        // The movement length is movementScale, 2.0 by default; FixedUpdate polls the timer from
        // here on.
        movementTimer.StartTimer(movementScale);
    }


    /// <summary>
    /// Value 1 marks the end of the attack: the skeleton goes back to Default and the owner is told
    /// the attack ended.
    /// </summary>
    public void OnCalled(int i)
    {
        if (i == 1)
        {
            skeletonControl.UpdateAnimation("Default");
            script.EndAttack();
        }
    }

    public void SimpleReset()
    {
    }

    /// <summary>
    /// Plays nothing when the owner reports the leg outside a camera range of 50. Portal_On plays
    /// through SoundEffectPlayer at the model's view position. Every other clip stops the shared
    /// source and plays as a one-shot at full volume. For Portal_Off and Grap, the source volume is
    /// then lowered after the clip has started.
    /// </summary>
    public void SoundMake(string src)
    {
        if (!script.CheckCameraRange(50.0f))
        {
            return;
        }
        if (src == "RandomEvent/Outter/Portal_On")
        {
            Vector3 position = script.Model.GetCurrentViewPosition();
            SoundEffectPlayer.PlayOnce(src, position);
        }
        else
        {
            this.src.Stop();
            this.src.volume = 1.0f;
            AudioClip clip = Resources.Load<AudioClip>("Sounds/" + src);
            this.src.PlayOneShot(clip);
            if (src == "RandomEvent/Outter/Portal_Off")
            {
                this.src.volume = 0.5f;
            }
            if (src == "RandomEvent/Outter/Grap")
            {
                this.src.volume = 0.3f;
            }
        }

    }
    #endregion
    #region Mouse Event
    public void OnClick()
    {
        // Clicks are ignored while the game is paused by a zero time scale.
        if (Time.timeScale == 0f)
            return;
        if (script.canCancel)
        {
            OverlappedUIElement.MakeGunShot();
            script.OnClick();
        }
    }


    /// <summary>
    /// Only restores the normal cursor when this leg set the scope cursor; otherwise it leaves the
    /// cursor alone.
    /// </summary>
    public void ResetCursor()
    {
        if (isIn == false)
            return;
        CursorManager.instance.CursorSet(MouseCursorType.NORMAL);

        isIn = false;
    }
    bool isIn = false;
    /// <summary>
    /// Shows the scope cursor only while the leg can be cancelled, and records that it did so for
    /// ResetCursor.
    /// </summary>
    public void OnPointerEnter()
    {
        if (script.canCancel)
        {
            isIn = true;
            CursorManager.instance.CursorSet(MouseCursorType.SCOPE);
        }

    }

    public void OnPointerExit()
    {
        if (script.canCancel)
        {
            isIn = false;
            CursorManager.instance.CursorSet(MouseCursorType.NORMAL);
        }
    }
    #endregion
}
