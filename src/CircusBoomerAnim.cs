/*
 * Drives the Spine animation and sound of a walking bomber creature and handles clicks on it.
 * SetAnimation maps an AnimationState value onto two parallel arrays, picking a sound suffix from
 * soundString and a Spine animation name from animString. The MOVE state loops and keeps a
 * positional walk sound on the owner's defaultSound; any other state stops that sound and plays a
 * one-shot. When the Spine animation "Hit" finishes, the bomber resumes walking. When "Second"
 * finishes, it explodes, damages its surroundings, and removes itself from the random event.
 */
using System;
using UnityEngine;
using Spine;

public class CircusBoomerAnim : StandingItemAnim, IAnimatorEventCalled, IOverlapOnclick
{
    /// <summary>
    /// Prefix joined with a soundString entry to form a sound path.
    /// </summary>
    public const string sound_src = "RandomEvent/BoomerCircus/Boomer/Circus_";

    public static string[] soundString = {
        "Click",
        "Walk",
        "Dead"
    };

    public static string[] animString =
    {
        "Hit",
        "Move",
        "Second"
    };

    public CircusBoomer script;
    public AudioSource src;
    public GameObject center;
    public GameObject dead;
    public GameObject click;
    public SkeletonUIEvent anim_skeleton;
    private bool updateAnim;
    /// <summary>
    /// Volume for the looping walk sound only; the one-shots use the AudioSource's own volume.
    /// </summary>
    private float volume = 0.2f;
    private struct AnimationUpdateParamters
    {
        public CircusBoomer.AnimationState animState;
        public bool loop;
    }

    private CircusBoomer.AnimationState updateAnimState = CircusBoomer.AnimationState.MOVE;

    /// <summary>
    /// Hooks the Spine handlers, so call it once per instance; each call adds another subscription.
    /// </summary>
    public void SetScript(CircusBoomer script)
    {
        this.script = script;
        AttachHandler();
    }

    #region Handle Function

    public void AttachHandler()
    {
        anim_skeleton.graphic.AnimationState.Complete += CompleteEvent;
        anim_skeleton.graphic.AnimationState.Event += EventHandler;
    }

    public void EventHandler(TrackEntry entry, Spine.Event eventData)
    {
        string eventName = eventData.Data.Name;
    }
    public void CompleteEvent(TrackEntry entry)
    {
        string entryName = entry.Animation.Name;

        // "Hit" resumes walking and makes the bomber damageable again. "Second" deals damage in a
        // radius of 7, swaps the body for the dead object, unregisters the circus, and spawns an
        // explosion 2 units above the center.
        switch (entryName)
        {
            case "Hit":
                SetAnimation(CircusBoomer.AnimationState.MOVE);
                script.canTakeDmg = true;
                script.Move();
                break;
            case "Second":
                script.GiveDamageInRange(7.0f);
                center.SetActive(false);
                dead.SetActive(true);
                script.randomEvent.DisableCircus(script);
                Vector3 pos = center.transform.position;
                Vector3 effectPosition = new Vector3(pos.x, pos.y + 2.0f, pos.z);
                script.MakeExplodeEffect(effectPosition, 2.0f);
                break;
        }
    }
    #endregion

    /// <summary>
    /// Skips the sound when the owner is out of camera range, and otherwise stops the shared source
    /// before the one-shot so sounds never overlap on it.
    /// </summary>
    public void SoundMake(string src)
    {
        if (!script.CanRangeInCamera())
        {
            return;
        }
        this.src.Stop();
        AudioClip clip = Resources.Load<AudioClip>("Sounds/" + src);
        this.src.PlayOneShot(clip);
    }

    public void SetActive(bool state)
    {
        center.SetActive(state);
        unit.canvas.gameObject.SetActive(state);
    }

    /// <summary>
    /// The enum's integer value indexes both arrays in the same order, so value 1 picks "Walk" and
    /// "Move". A new state needs entries at the same index in both.
    /// </summary>
    public void SetAnimation(CircusBoomer.AnimationState animState)
    {
        int index = (int)animState;

        bool loop = false;
        if (animState == CircusBoomer.AnimationState.MOVE)
        {
            // Keeps the returned player on the owner so a later non-MOVE state can stop it.
            script.defaultSound = SoundEffectPlayer.Play(sound_src + soundString[index], center.transform, volume);
            loop = true;
        }
        else
        {
            if (script.defaultSound != null && script.defaultSound.src.isPlaying)
            {
                script.defaultSound.Stop();
                script.defaultSound = null;
            }
            SoundMake(sound_src + soundString[index]);
        }
        SetAnimation(animString[index], loop);
    }

    public void SetAnimation(string state)
    {
        anim_skeleton.UpdateAnimation(state, false);
    }

    public void SetAnimation(string state, bool loop)
    {
        anim_skeleton.UpdateAnimation(state, loop);
    }

    public void Dead()
    {
    }

    public void AnimReset()
    {
    }


    #region Interface

    public void AgentReset()
    {
    }

    public void AnimatorEventInit()
    {
    }

    public void AttackCalled(int i)
    {
    }

    public void AttackDamageTimeCalled()
    {
    }

    public void CreatureAnimCall(int i, CreatureBase script)
    {
    }

    public void OnCalled()
    {
    }

    public void OnCalled(int i)
    {
    }

    public void SimpleReset()
    {
    }

    #endregion

    private void FixedUpdate()
    {
        if (updateAnim)
        {
            SetAnimation(updateAnimState);
            updateAnim = false;
        }
    }

    #region Click Method

    /// <summary>
    /// Checks run in order: paused game, already dead, no passage, and not in the MOVE phase each
    /// block the shot. A valid click deals 30 R damage, and the cursor is reset if that kills the
    /// bomber.
    /// </summary>
    public void OnClick()
    {
        if (Time.timeScale == 0f)
            return;
        if (script.Model.hp <= 0)
            return;
        if (script.Passage == null)
            return;
        else if (script.GetPhase() != CircusBoomer.BoomerPhase.MOVE)
            return;
        OverlappedUIElement.MakeGunShot();
        script.Model.TakeDamage(new DamageInfo(RwbpType.R, 30.0f));
        if (script.Model.hp <= 0)
        {
            CursorManager.instance.CursorSet(MouseCursorType.NORMAL);
        }
    }

    /// <summary>
    /// With no passage, the cursor is forced back to normal instead of showing the scope.
    /// </summary>
    public void OnEnter()
    {
        if (script.Model.hp <= 0)
            return;
        if (script.Passage == null)
        {
            CursorManager.instance.CursorSet(MouseCursorType.NORMAL);
            return;
        }
        CursorManager.instance.CursorSet(MouseCursorType.SCOPE);
    }

    public void OnExit()
    {
        CursorManager.instance.CursorSet(MouseCursorType.NORMAL);
    }

    #endregion
}
