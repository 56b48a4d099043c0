/*
 * Moves one sheep projectile in a random direction and puts to sleep the first worker it reaches.
 * Awake picks a random unit direction, FixedUpdate carries the effect transform along it at three
 * units per second, and a collider child reports overlaps to CollisionCheck. Hits count only after
 * Enable, and a living officer or agent is passed on to CheckUnit.
 */
using System.Linq.Expressions;
using UnityEngine;

public class BakuSheepSkill : MonoBehaviour
{
    const float _speed = 3f;

    public Transform effect;

    bool isActive;

    Vector3 moveDirection;

    public Baku script { get; set; }

    private CreatureModel Model => script.model;

    const string _sound_ball = "ball";

    void Awake()
    {
        isActive = false;

        float rX = Random.Range(-1f, 1f);
        float rY = Random.Range(-1f, 1f);
        moveDirection = new Vector3(rX, rY, 0f).normalized;
    }

    public void CollisionCheck(Collider2D collision)
    {
        if (!isActive)
            return;

        UnitMouseEventTarget atkUnit = collision.GetComponent<UnitMouseEventTarget>();
        if (atkUnit == null)
            return;

        MonoBehaviour unit = atkUnit.target;
        if (unit == null)
            return;

        //DEV BP
        if (unit.GetComponent<OfficerUnit>() != null)
        {
            OfficerModel officer = unit.GetComponent<OfficerUnit>().model;
            if (officer.IsDead())
            {
                return;
            }

            CheckUnit(officer);
            return;
        }
        //DEV BP
        else if (unit.GetComponent<AgentUnit>() != null)
        {
            AgentModel agent = unit.GetComponent<AgentUnit>().model;
            if (agent.IsDead())
            {
                return;
            }

            CheckUnit(agent);
            return;
        }
    }

    /// <summary>
    /// Only a worker that the Baku script accepts through CheckSleep is slept. The ball sound then
    /// plays and Disable destroys the projectile, so each projectile sleeps at most one worker.
    /// </summary>
    void CheckUnit(UnitModel unit)
    {
        WorkerModel wm = unit as WorkerModel;
        if (!script.CheckSleep(wm))
        {
            return;
        }
        script.SleepWorker(wm);
        script.animScript.MakeSound(_sound_ball, transform.position);
        Disable();
    }

    private void FixedUpdate()
    {
        effect.Translate(moveDirection * Time.deltaTime * _speed,Space.World);
    }

    public void Enable()
    {
        isActive = true;
    }

    public void Disable()
    {
        isActive = false;

        Destroy(gameObject);
    }
}
