/*
 * Drives a Shark creature through two animated objects, a default rig and an escape rig. The
 * animator field is kept pointing at whichever rig is currently active, so parameter calls reach
 * that rig. Bubble particle sets switch between resting and swimming emission as casting, delay
 * and death begin or end. The logic's looping dash and delay sounds are also started or stopped
 * here. SetScript must run first: it stores the logic, builds the optimizer module ticked by
 * Update and returns to the default rig through Init.
 */
using UnityEngine;
using Spine;
using Spine.Unity;

public class SharkAnim : CreatureAnimScript, IAnimatorEventCalled
{
    public GameObject defaultAnim;
    public GameObject escapeAnim;
    public GameObject[] bubbles_default;
    public GameObject[] bubbles_swimming;
    private Shark script;

    SpineOptimizerModule _module;

    public void SetScript(Shark script)
    {
        this.script = script;
        this._module = new SpineOptimizerModule(animator.GetComponent<SkeletonRenderer>(), script.model);
        Init();
    }

    private void Update()
    {
        if(_module != null)
            _module.Update();
    }
    public void OnEscape()
    {
        defaultAnim.SetActive(false);
        escapeAnim.SetActive(true);
        BubblesDefault();
        // From here on, every animator call in this class drives the escape rig until Init
        // switches back.
        animator = escapeAnim.GetComponent<Animator>();
    }
    public void Init()
    {
        if (escapeAnim.activeInHierarchy)
        {
            BubblesDefault();
        }
        defaultAnim.SetActive(true);
        escapeAnim.SetActive(false);
        animator = defaultAnim.GetComponent<Animator>();

        // animator now points at the default rig, so the escape rig's flags are cleared through
        // its own component so the next escape starts clean.
        escapeAnim.GetComponent<Animator>().SetBool("Dead", false);
        escapeAnim.GetComponent<Animator>().SetBool("Casting", false);
        escapeAnim.GetComponent<Animator>().SetBool("Delay", false);
    }
    public void OnCasting()
    {
        animator.SetBool("Casting", true);
    }
    public void EndCasting()
    {
        animator.SetBool("Casting", false);
        BubblesSwimming();
    }
    public void OnDelay()
    {
        if (script.dashSound != null)
        {
            script.dashSound.Stop();
            // Nulling the reference lets the parameterless OnCalled start a fresh dash loop later.
            script.dashSound = null;
        }
        BubblesDefault();
        animator.SetBool("Delay", true);
    }
    public void EndDelay()
    {
        if (script.delaySound != null)
        {
            script.delaySound.Stop();
            script.delaySound = null;
        }
        animator.SetBool("Delay", false);
    }
    public override bool HasDeadMotion()
    {
        return true;
    }
    public override void PlayDeadMotion()
    {
        BubblesDefault();
        animator.SetBool("Dead", true);
    }

    void Attack()
    {

    }
    /// <summary>
    /// Starts the looping dash sound only when no dash sound is held, so repeated events do not
    /// stack loops.
    /// </summary>
    public void OnCalled()
    {
        if (script.dashSound == null)
        {
            script.dashSound = script.MakeSoundLoop("dash");
        }
    }
    void BubblesDefault()
    {
        foreach(GameObject obj in bubbles_default)
        {
            ParticleSystem particle = obj.GetComponent<ParticleSystem>();
            // EmissionModule is a struct view onto the particle system, so setting enabled on this
            // copy still changes the system.
            ParticleSystem.EmissionModule module = particle.emission;
            module.enabled = true;
        }
        foreach(GameObject obj in bubbles_swimming)
        {
            ParticleSystem particle = obj.GetComponent<ParticleSystem>();
            ParticleSystem.EmissionModule module = particle.emission;
            module.enabled = false;
        }
    }
    void BubblesSwimming()
    {
        foreach (GameObject obj in bubbles_default)
        {
            ParticleSystem particle = obj.GetComponent<ParticleSystem>();
            ParticleSystem.EmissionModule module = particle.emission;
            module.enabled = false;
        }
        foreach (GameObject obj in bubbles_swimming)
        {
            ParticleSystem particle = obj.GetComponent<ParticleSystem>();
            ParticleSystem.EmissionModule module = particle.emission;
            // The swimming bubbles are mirrored whenever the creature's x scale is negative, so
            // they match its facing.
            if (gameObject.transform.localScale.x < 0)
            {
                obj.gameObject.transform.localScale = new Vector3(-1, 1, 1);
            }
            else
            {
                obj.gameObject.transform.localScale = Vector3.one;
            }
            module.enabled = true;
        }
    }

    public void OnCalled(int i)
    {
    }

    public void AgentReset()
    {
    }

    public void SimpleReset()
    {
    }

    public void AnimatorEventInit()
    {
    }

    public void CreatureAnimCall(int i, CreatureBase script)
    {
    }

    public void AttackCalled(int i)
    {
    }

    public void AttackDamageTimeCalled()
    {
    }

    public void SoundMake(string src)
    {
    }
}
