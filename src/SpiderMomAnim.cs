/*
 * Animates the spider mother catching an agent with a vertical tentacle. PickAgent shows the
 * tentacle and remembers the target; animation event 0 attaches the agent, marks a special death
 * and swaps its animator, and Update then pins the agent to attachPos every frame until event 1
 * detaches and hides it. When the tentacle animator's Destroy bool is true, Update hides the
 * tentacle, clears Down and asks the script to start the cocoon delay. SetScript must come first,
 * and PickAgent before event 0.
 */
using UnityEngine;
using Spine.Unity;

public class SpiderMomAnim : CreatureAnimScript, IAnimatorEventCalled
{
    #region public variable
    SpiderMom script;

    public Animator VerticalTentacle;

    public SpiderMomCocoonScript cocoonScript;

    public GameObject attachPos;
    #endregion
    #region private variable
    AgentUnit currentPickAgent;
    bool attached;
    #endregion

    public void SetScript(SpiderMom script)
    {
        this.script = script;
    }

    private void Start()
    {
        // The tentacle starts hidden; PickAgent is what shows it.
        if (VerticalTentacle.gameObject.activeInHierarchy)
            VerticalTentacle.gameObject.SetActive(false);
    }

    // Update is called once per frame
    void Update()
    {
        // Hiding the tentacle ends this check, so the cocoon delay starts once per use.
        if (VerticalTentacle.gameObject.activeInHierarchy && VerticalTentacle.GetBool("Destroy"))
        {
            VerticalTentacle.gameObject.SetActive(false);
            SpiderMomMove(false);
            script.StartCocoonDelay();
        }
        if (attached)
            AttachPosCalc();

    }

    public void PickAgent(AgentUnit targetUnit)
    {
        VerticalTentacle.gameObject.SetActive(true);
        currentPickAgent = targetUnit;

    }

    public void SpiderMomMove( bool down)
    {
        animator.SetBool("Down", down);
    }

    public override void Move()
    {
        animator.SetBool("Move", true);
    }
    
    public override void Stop()
    {
        animator.SetBool("Move", false);
    }

    void Kill()
    {
        animator.SetInteger("Kill", 1);
    }

    void Attract()
    {
        animator.SetBool("Attract", true);
    }

    public void AttachAgent()
    {
        attached = true;
        script.PickUpSound();
        attachPos.transform.position = currentPickAgent.transform.localPosition;
        currentPickAgent.SetDeadType(DeadType.SPECIAL);
        currentPickAgent.animChanger.ChangeAnimator(WorkerSpine.AnimatorName.SpiderMomAgentDead);
        
    }

    public void Decouple()
    {
        attached = false;
        currentPickAgent.gameObject.SetActive(false);
    }

    void AttachPosCalc()
    {
        // Runs every frame while attached, so the agent follows attachPos as it animates.
        currentPickAgent.transform.localPosition = attachPos.transform.position;
    }

    /// <summary>
    /// The remaining interface members are empty; this class reacts only to OnCalled(int).
    /// </summary>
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
        switch (i)
        {
            case 0:
                AttachAgent();
                break;
            case 1:
                Decouple(); 
                break;
        }
    }

    public void SoundMake(string src)
    {
    }

    public void OnStageInit()
    {
        // Clearing the flag stops Update from moving an agent from the previous stage.
        attached = false;
    }

    public void SimpleReset()
    {

    }
}
