/*
 * Wraps named Animator parameters for a squad member's movement, shooting, attack and death
 * states. Each instance gets its own random shot speed on Start.
 */
using UnityEngine;

public class RabbitAnimatorController : MonoBehaviour
{
    public Animator anim;

    private void Awake()
    {
    }

    private void Start()
    {
        SetRandomRifleSpeed();   
    }
    public void SetMovementAnimSpeed(float speed)
    {
        // The speed is scaled by 1.1, so an input of 1.0 is sent as 1.1.
        anim.SetFloat("Movement", speed*1.1f);
    }

    public void SetRandomRifleSpeed()
    {
        anim.SetFloat("ShotSpeed", Random.Range(0.8f, 1.1f));
    }

    public void StartAttack(int index)
    {
        anim.SetInteger("AttackType", index);
        anim.SetTrigger("Attack");
    }

    public void Dead()
    {
        // Integer Random.Range excludes its upper bound, so this picks 1 or 2. Value 3 is kept for
        // DeadByMental.
        anim.SetInteger("DeadType", Random.Range(1, 3));
    }
    public void DeadByMental()
    {
        anim.SetInteger("DeadType", 3);
    }

    public void Clear()
    {
        anim.SetBool("Clear", true);
    }

    public void Fire()
    {
        anim.SetTrigger("Fire");
    }

    public void SetMove(bool b)
    {
        anim.SetBool("Move", b);
    }

    public void StopFire()
    {
        anim.SetTrigger("StopFire");
    }
}
