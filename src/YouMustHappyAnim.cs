using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Plays YouMustHappy's animation triggers with their sounds, shows a yes or a no sprite, and
/// stages staff deaths. Agents marked by SetKillAgent wait in a queue. The handler's Effect event
/// puts blood on the agent at the head of the queue, and its Dead event removes that agent, kills
/// it and bursts gore, so each marked agent expects one Effect before its Dead.
/// </summary>
public class YouMustHappyAnim : CreatureAnimScript
{
    public YouMustHappyAnimEventHandler _animEventHandler;
    public SpriteRenderer spriteYes;
    public SpriteRenderer spriteNo;
    public GameObject _bloodEffect;
    public GameObject _usingEffect;

    private Queue<AgentModel> _agentsBeDead;
    private AgentModel _agentBeDead;

    private const string _SOUND_SRC = "creature/YouMustHappy/Youmust_";
    private const string _SOUND_DEAD_EFFECT = "creature/BloodyTree/MustSee_Atk";

    private SpineOptimizerModule _module;

    protected override void Awake()
    {
        // The queue must exist before any event can fire, so it is built here before the callbacks
        // are registered.
        _agentsBeDead = new Queue<AgentModel>();
        _animEventHandler.SetBloodEffectEvent(MakeBloodEffect);
        _animEventHandler.SetDeadEffectEvent(MakeExplodeEffect);

        spriteYes.enabled = false;
        spriteNo.enabled = false;
    }

    public void SetModel(UnitModel model)
    {
        _module = new SpineOptimizerModule(animator.GetComponent<Spine.Unity.SkeletonRenderer>(), model, 1f);
    }

    void Update()
    {
        if(_module != null)
        {
            _module.Update();
        }
    }

    public void SetAnimation(string name)
    {
        animator.SetTrigger(name);
        switch (name)
        {
            case "Start":
                SoundEffectPlayer.PlayOnce("creature/YouMustHappy/Youmust_Start", transform.position);
                break;
            case "Success":
                SoundEffectPlayer.PlayOnce("creature/YouMustHappy/Youmust_Success", transform.position);
                break;
            case "Fail":
                SoundEffectPlayer.PlayOnce("creature/YouMustHappy/Youmust_Fail", transform.position);
                break;
        }

        // The using effect shows only after Start; any other name, unlisted ones included, hides
        // it.
        if (name.Equals("Start"))
        {
            _usingEffect.SetActive(true);
        }
        else
        {
            _usingEffect.SetActive(false);
        }
    }

    public void SetYesNo(bool state)
    {
        SoundEffectPlayer.PlayOnce("creature/YouMustHappy/Youmust_Change", transform.position);
        spriteYes.enabled = state;
        spriteNo.enabled = !state;
    }

    public void SetAnimSpeed(float a, float b)
    {
        if (animator.GetCurrentAnimatorStateInfo(0).IsName("Using"))
        {
            // Adds a/b to the current speed on each call, and only in the Using state: a of 1 and
            // b of 4 raises 1.0 to 1.25.
            animator.speed += a / b;
        }
    }

    public void SetKillAgent(AgentModel am)
    {
        _agentsBeDead.Enqueue(am);
        // New marks go to the tail of the queue, so agents die in the order they were marked.
        _agentBeDead = am;
    }

    private void MakeBloodEffect()
    {
        string soundParam = _SOUND_DEAD_EFFECT;
        // Random.Range on ints excludes the upper bound, so one of 1 to 4 is appended.
        int randomSoundNum = Random.Range(1, 5);
        soundParam += randomSoundNum.ToString();
        Debug.LogError(soundParam);
        SoundEffectPlayer.PlayOnce(soundParam, transform.position);

        // Peek leaves the agent queued for the Dead event; on an empty queue it throws.
        GameObject effect = Instantiate(_bloodEffect, _agentsBeDead.Peek().GetUnit().transform);
        effect.transform.localPosition = new Vector3(0, 0.4f, 0);
    }

    private void MakeExplodeEffect()
    {
        string soundSrc = _SOUND_DEAD_EFFECT;

        string fullSoundSrc;
        int randomSoundNum = Random.Range(1, 5);
        fullSoundSrc = soundSrc + randomSoundNum.ToString();
        Debug.LogError(fullSoundSrc);
        
        var agent = _agentsBeDead.Dequeue();
        agent.Die();

        float explodeSize = 2f;
        ExplodeGutEffect explodeEffect = null;

        var worker = agent.GetWorkerUnit();
        // The agent is already dead at this point; without a worker unit no gore spawns and
        // nothing is hidden.
        if (worker == null) return;
        if (ExplodeGutManager.instance.MakeEffects(worker.gameObject.transform.position, ref explodeEffect))
        {
            explodeEffect.particleCount = Random.Range(3, 9);
            // The gore lands half a unit below the agent's current view position.
            explodeEffect.ground = agent.GetMovableNode().GetCurrentViewPosition().y - 0.5f;
            explodeEffect.SetEffectSize(explodeSize);
            explodeEffect.Shoot(ExplodeGutEffect.Directional.CENTRAL, null);
            if (agent.GetMovableNode().GetPassage() != null)
                explodeEffect.SetCurrentPassage(agent.GetMovableNode().GetPassage());
        }
        // The worker's object is hidden even when no effect was made.
        worker.gameObject.SetActive(false);
    }
}
