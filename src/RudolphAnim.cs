/*
 * Drives a creature's animator together with a movement particle object. Move and Stop switch the
 * particle on or off in step with the animator's "Move" flag, and Start hides the particle until
 * the first Move. MakeEffect spawns a copy of the effect prefab. Every animator-event callback
 * required by the interface has an empty body here.
 */
using UnityEngine;

public class RudolphAnim : CreatureAnimScript, IAnimatorEventCalled
{
    public GameObject moveParticle;
    public Material giftMat;
    public Transform effectOrigin;
    public GameObject effect;

    public override void Move()
    {
        moveParticle.SetActive(true);
        animator.SetBool("Move", true);
    }

    public override void Stop()
    {
        moveParticle.SetActive(false);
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

    // Start is called before the first frame update
    void Start()
    {
        moveParticle.SetActive(false);
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    public void MakeEffect()
    {
        // The copy is created without a parent at the origin's world position, so it does not
        // follow the creature afterwards.
        GameObject obj = GameObject.Instantiate(effect);
        obj.transform.position = effectOrigin.position;
        obj.transform.localScale = Vector3.one;
        obj.transform.localRotation = Quaternion.identity;
    }

    public void OnCalled()
    {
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

    public void AttackDamageTimeCalled()
    {
    }

    public void AttackCalled(int i)
    {
    }

    public void SoundMake(string src)
    {
    }
}
