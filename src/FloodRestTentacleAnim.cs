/*
 * Animates a resting tentacle through Animator parameters and relays animation events to its
 * owner, which decides when attacks end and when damage lands. Type B tentacles in the IDLE phase
 * switch to a random idle variant every five seconds, using a timer started in Start. SetScript
 * captures the animation target's starting position, and FixPos offsets from it. Sounds play
 * through one AudioSource only when the owner reports the tentacle in camera range.
 */
using System;
using UnityEngine;

public class FloodRestTentacleAnim : StandingItemAnim, IAnimatorEventCalled
{
    public FloodTentacle script;
    public SpineSpriteChanger spriteChanger;
    public AudioSource src;

    const float randActionTime = 5.0f;

    public FloodTentacle.TentacleType Type
    {
        get 
        {
            return script.Type();
        }
    }

    private Vector3 initial;
    /// <summary>
    /// Drives the idle variation for type B; it is started only in Start and restarted after each
    /// pick.
    /// </summary>
    private Timer randActionTimer = new Timer();
    public void SetScript(FloodTentacle script)
    {
        this.script = script;
        // Must run before FixPos, which resets the target to this captured position each time.
        initial = unit.animTarget.transform.localPosition;
    }

    public void Attack()
    {
        // Integer Random.Range excludes its upper bound, so the attack variant is 1 or 2.
        animator.SetInteger("Attack", UnityEngine.Random.Range(1, 3));
    }

    public void Stand()
    {
        animator.SetTrigger("Stand");
    }

    public void Dead()
    {
        animator.SetTrigger("Dead");
    }

    public void AnimReset()
    {
        animator.SetTrigger("Reset");
    }

    #region Interface

    public void AgentReset()
    {
    }

    public void AnimatorEventInit()
    {
    }

    /// <summary>
    /// The index is ignored; any attack-end event ends the attack on the owner.
    /// </summary>
    public void AttackCalled(int i)
    {
        script.OnAttackEnd();
    }

    public void AttackDamageTimeCalled()
    {
        script.GiveDamage();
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
    #region Sound
    public void SoundMake(string src)
    {
        if (!script.CheckCameraRange())
        {
            return;
        }
        this.src.Stop();
        AudioClip clip = Resources.Load<AudioClip>("Sounds/" + src);
        this.src.PlayOneShot(clip);
    }
    #endregion
    protected void FixedUpdate()
    {
        if (Type == FloodTentacle.TentacleType.B && script.GetPhase() == FloodTentacle.TentaclePhase.IDLE)
        {
            if (randActionTimer.RunTimer())
            {
                // Picks idle variant 1 or 2, then restarts the five-second wait.
                animator.SetInteger("Default", UnityEngine.Random.Range(1, 3));
                randActionTimer.StartTimer(randActionTime);
            }
        }
    }
    protected override void Start()
    {
        base.Start();
        if (Type == FloodTentacle.TentacleType.B)
        {
            randActionTimer.StartTimer(randActionTime);
        }
        
        // Stops anything the source started on enable, so it stays silent until SoundMake.
        src.Stop();
    }

    #region SpineSpriteChange
    public void ChangeSprite(SpineSpriteChanger.SpriteChangeData data)
    {
        if (spriteChanger != null)
        {
            spriteChanger.Attach(data);
        }
    }
    #endregion

    /// <summary>
    /// Offsets are absolute from the initial position and do not add up: with an initial y of 1,
    /// calling FixPos(0.5) twice leaves y at 1.5, not 2.
    /// </summary>
    public void FixPos(float value)
    {
        unit.animTarget.transform.localPosition = initial;
        Vector3 pos = unit.animTarget.transform.localPosition;
        pos.y += value;
        unit.animTarget.transform.localPosition = pos;
    }
    /// <summary>
    /// Sets x and y to the factor itself and keeps z unchanged, so any earlier x or y scale is
    /// replaced, not multiplied.
    /// </summary>
    public void SetScale(float factor)
    {
        GameObject target = unit.animTarget;
        Transform trans = target.transform;
        Vector3 scale = trans.transform.localScale;
        scale.x = factor;
        scale.y = factor;
        trans.transform.localScale = scale;
    }
}
