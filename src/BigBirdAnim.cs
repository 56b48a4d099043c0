/*
 * Maps BigBird's animator flags for moving, casting, escape, death and the dead scene. Animation
 * events become calls on the BigBird logic: cast end, dead-scene end, footsteps and three sounds.
 */
using System;
using UnityEngine;

public class BigBirdAnim : CreatureAnimEventCalled
{
    private BigBird script;

    public void SetScript(BigBird script)
    {
        this.script = script;
        Init();
    }

    /// <summary>
    /// Clears every flag and any pending Escape trigger so the animator starts idle; SetScript runs
    /// this after storing the script.
    /// </summary>
    public void Init()
    {
        this.animator.SetBool("Move", false);
        this.animator.SetBool("Casting", false);
        this.animator.SetBool("Dead", false);
        this.animator.SetBool("DeadScene", false);
        this.animator.ResetTrigger("Escape");
    }

	void Step()
	{
		this.script.OnStep ();
	}
		
    void AttractSound()
    {
        this.script.OnAttractSound();
    }

    void DeadSceneSound_1()
    {
        this.script.OnDeadSceneSound_1();
    }
    void DeadSceneSound_2()
    {
        this.script.OnDeadSceneSound_2();
    }

    public void OnEscape()
    {

        // A failed SetTrigger is logged instead of being thrown to the caller.
        try
        {
            this.animator.SetTrigger("Escape");
        }
        catch(Exception e)
        {
            UnityEngine.Debug.LogError(e);
        }
    }
    public void OnMove()
    {
        this.animator.SetBool("Move", true);
    }
    public void OnStop()
    {
        this.animator.SetBool("Move", false);
    }

    public void OnCancelCast()
    {
        this.animator.SetBool("Casting", false);
    }

    public void OnStartCast()
    {
        // Move is cleared first, so casting never runs alongside the Move flag.
        this.animator.SetBool("Move", false);
        this.animator.SetBool("Casting", true);
    }

    public void OnSuccessCast()
    {
        this.animator.SetTrigger("SuccessCast");
    }

    /// <summary>
    /// The script is told first; then Casting is cleared the same way as a cancel.
    /// </summary>
    void EndCast()
    {
        this.script.OnEndCast();
        this.OnCancelCast();
    }

    public void OnStartDeadScene()
    {
        this.animator.SetBool("DeadScene", true);
    }

    void EndDeadScene()
    {
        this.script.OnEndDeadScene();
        this.animator.SetBool("DeadScene", false);
    }



    public bool IsCasting()
    {
        return this.animator.GetBool("Casting");
    }

    public bool IsInDeadScene()
    {
        return this.animator.GetBool("DeadScene");
    }

    public override bool HasDeadMotion()
    {
        return true;
    }

    public override void PlayDeadMotion()
    {
        base.PlayDeadMotion();
        // A pending Escape trigger is cleared so it cannot fire after the death motion starts.
        this.animator.ResetTrigger("Escape");
        this.animator.SetBool("Dead", true);
    }

    /// <summary>
    /// Event ids: 0 ends casting, 1 ends the dead scene, 2 is a step, and 10–12 are sounds; the
    /// base handler sees every id first.
    /// </summary>
    public override void OnCalled(int i)
	{
        base.OnCalled(i);
		switch (i) {
		case 0:
			this.EndCast ();
			break;
		case 1:
			this.EndDeadScene ();
			break;
		case 2:
			this.Step ();
			break;
        case 10:
            this.AttractSound();
            break;
        case 11:
            this.DeadSceneSound_1();
            break;
        case 12:
            this.DeadSceneSound_2();
            break;
		}
	}
}
