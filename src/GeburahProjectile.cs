/*
 * A Geburah projectile that moves a fixed step each physics update toward a destination. It
 * follows either one straight path set by Init or a queue of legs set by MovementInit. Each
 * arrival calls OnArrived, which runs the stored arrival action; for queued movement that action
 * is ExecuteNextInfo, which loads the next leg until the last leg clears the action. While damage
 * is active, hits on trigger entry go to geburah.OnProjectileGiveDamage. When the lifetime ends,
 * BLOODYTREE fades out over 0.5 seconds and every other type is destroyed at once. MAGICALGIRL
 * flips its sprite scale to match its travel direction.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using UnityEngine;

public class GeburahProjectile : MonoBehaviour
{
    public BoxCollider2D collider;
    public MovementType movementType;
    public GeburahBoss.ProjectileType projectileType = GeburahBoss.ProjectileType.BLOODYTREE;
    public Animator animator;

    public float speed = 10, lifeTime = 5;
    public Vector3 velocityInfo = Vector3.right;
    public Vector3 destination;
    public Vector3 origin;
    public DamageInfo damageInfo;
    public GeburahCoreScript geburah;

    [NonSerialized]
    public Timer destroyTimer = new Timer();

    /// <summary>
    /// Speed 10 covers 10 × 0.1 = 1 unit per FixedUpdate.
    /// </summary>
    private const float _speedFix = 0.1f;
    private bool _arrived;
    private bool _damageActivated = true;
    /// <summary>
    /// When true, the first arrival turns damage off, even at the end of an intermediate leg, and
    /// nothing in this class turns it back on.
    /// </summary>
    public bool _cancelDamageOnArrive = true;
    private List<GeburahBoss.MovementInfo> movementList;
    private Queue<GeburahBoss.MovementInfo> movementQueue;
    private GeburahBoss.MovementInfo currentInfo;
    private int maxCount;
    private GeburahBoss.GeburahActionMethod arrivedEvent;
    private AnimationCurve _speedCruve;
    private float initialSpeed;

    public Vector3 Size
    {
        set => collider.size = value;
        get => collider.size;
    }

    public static float GetSpeedByTime(float width, float time)
    {
        float rst = width / time;
        return rst;
    }

    public void SetSpeedCurve(AnimationCurve curve) 
    {
        _speedCruve = curve;
    }

    public void Init(GeburahBoss.ProjectileType projectileType, Vector3 origin, Vector3 destination, float speed, float lifeTime,DamageInfo damageInfo = null)
    {
        this.projectileType = projectileType;
        this.origin = origin;
        this.destination = destination;
        this.speed = speed;
        this.lifeTime = lifeTime;
        this.damageInfo = damageInfo;
        velocityInfo = (destination - origin).normalized;
        initialSpeed = speed;
        _arrived = false;
        destroyTimer.StartTimer(lifeTime);
    }

    public void MovementInit(List<GeburahBoss.MovementInfo> list) 
    {
        // The queue is built from a copy of the list, so later changes to the caller's list do not
        // alter the route.
        movementQueue = new Queue<GeburahBoss.MovementInfo>(list.ToArray());
        movementList = new List<GeburahBoss.MovementInfo>(list.ToArray());
        maxCount = list.Count;
        movementType = MovementType.QUEUE;

        ExecuteNextInfo();
    }
    public void SetArrivedAction(GeburahBoss.GeburahActionMethod action) 
    {
        arrivedEvent = action;
    }

    /// <summary>
    /// This must follow MovementInit, which creates the queue; with an empty queue it goes straight
    /// to OnArrived.
    /// </summary>
    public void ExecuteNextInfo() 
    {
        if (movementQueue.Count == 0)
        {
            OnArrived();
            return;
        }
        currentInfo = movementQueue.Dequeue();
        if (_arrived) 
        {
            _arrived = false;
        }

        origin = currentInfo.start.GetPosition();
        destination = currentInfo.end.GetPosition();
        velocityInfo = (destination - origin).normalized;
        if (projectileType == GeburahBoss.ProjectileType.MAGICALGIRL) 
        {
            var s = this.animator.transform.localScale;
            // Moving left makes the animator's x scale positive and moving right makes it
            // negative, whatever its sign was before.
            if (this.velocityInfo.x < 0) 
            {
                if (s.x < 0) 
                {
                    s.x *= -1;
                }
            }
            else 
            {
                if (s.x > 0)
                {
                    s.x *= -1;
                }
            }
            this.animator.transform.localScale = s;
            
        }
        // On the last leg the position is not reset and the callback is cleared, so a
        // MAGICALGIRL projectile is destroyed when it arrives.
        if (currentInfo._isLast) 
        {
            SetArrivedAction(null);
            return;
        }
        else if (!currentInfo._isInitial) 
        {
            transform.position = origin;
        }
        else 
        {
            transform.position = geburah.movable.GetCurrentViewPosition();
        }
        SetArrivedAction(ExecuteNextInfo);
    }

    private void Start()
    {
        
    }

    public void OnArrived() 
    {
        // Setting this flag stops movement in FixedUpdate; ExecuteNextInfo clears it again when
        // another leg follows.
        _arrived = true;
        if (_cancelDamageOnArrive) 
        {
            _damageActivated = false;
        }
        // The arrival action runs before the MAGICALGIRL check below, so currentInfo already holds
        // the next leg by then. With legs A, B and C, where C is last, arriving at B's end
        // dequeues C, and the check destroys the projectile at that point.
        if (arrivedEvent != null) 
        {
            arrivedEvent.Invoke();
        }
        if (animator != null) 
        {
            animator.SetTrigger("OnArrived");
        }
        Debug.Log($"{projectileType} arrived");
        if (projectileType == GeburahBoss.ProjectileType.BLOODYTREE) 
        {
            // The arrival effect is placed at the projectile's position, scaled by 3 and rotated
            // -90 degrees around x.
            var obj = Prefab.LoadPrefab("Effect/SefiraBoss/GeburahProjectile/DacapoArrived");
            obj.transform.SetParent(EffectLayer.currentLayer.transform);
            obj.transform.position = transform.position;
            obj.transform.localScale = Vector3.one * 3;
            obj.transform.localRotation = Quaternion.Euler(-90,0,0);
        }
        if (projectileType == GeburahBoss.ProjectileType.MAGICALGIRL) 
        {
            if ((currentInfo != null) && currentInfo._isLast)
            {
                DestroyThis();
            }
        }
    }

    private void FixedUpdate()
    {
        if (destroyTimer.started) 
        {
            if (_speedCruve != null) 
            {
                this.speed = initialSpeed * _speedCruve.Evaluate(destroyTimer.Rate);
            }
            if (destroyTimer.RunTimer())
            {
                // BLOODYTREE plays Disable, and an AutoTimer running on fixed updates destroys it
                // 0.5 seconds later.
                if (this.projectileType != GeburahBoss.ProjectileType.BLOODYTREE)
                {
                    DestroyThis();
                }
                else
                {
                    this.animator.SetTrigger("Disable");
                    var timer = new AutoTimer();
                    timer.Init();
                    timer.StartTimer(0.5f, DestroyThis, AutoTimer.UpdateMode.FIXEDUPDATE);
                }
                
            }
        }
        if (!_arrived)
        {
            transform.Translate(velocityInfo * speed * _speedFix);
            // Arrival means being within 1 unit of the destination after a step.
            if ((transform.position - destination).magnitude < 1)
            {
                OnArrived();
            }
        }

    }

    public void DestroyThis()
    {
        UnityEngine.Object.Destroy(gameObject);
    }

    /// <summary>
    /// Resolves the unit behind the collider in the order agent, officer, child creature, creature,
    /// rabbit, and ignores Geburah's own model and any unit that is not attack targetable.
    /// </summary>
    public void CollisionCheck(Collider2D collider)
    {
        var collisionTarget = collider.GetComponent<UnitMouseEventTarget>();
        if (collisionTarget == null)
        {
            return;
        }
        var origin = collisionTarget.target;
        if (origin == null)
        {
            return;
        }
        UnitModel model = null;
        if (origin.GetComponent<AgentUnit>() != null)
        {
            model = origin.GetComponent<AgentUnit>().model;
        }

        else if (origin.GetComponent<OfficerUnit>() != null)
        {
            model = origin.GetComponent<OfficerUnit>().model;
        }
        else if (origin.GetComponent<ChildCreatureUnit>() != null)
        {
            model = origin.GetComponent<ChildCreatureUnit>().Model;
        }

        else if (origin.GetComponent<CreatureUnit>() != null)
        {
            model = origin.GetComponent<CreatureUnit>().model;
        }

        else if (origin.GetComponent<RabbitUnit>() != null)
        {
            model = origin.GetComponent<RabbitUnit>().model;
        }
        else
        {
            return;
        }

        if (model == geburah.model)
        {
            return;
        }
        if (!model.IsAttackTargetable())
        {
            return;
        }
        geburah.OnProjectileGiveDamage(model, this);
    }
    private void OnTriggerEnter2D(Collider2D collision)
    {
        // Only entry is checked, so a unit is hit once each time it enters.
        if (!_damageActivated)
        {
            return;
        }
        CollisionCheck(collision);
    }

    public enum MovementType 
    {
        /// <summary>
        /// NORMAL is the default; MovementInit switches the projectile to QUEUE.
        /// </summary>
        NORMAL,
        QUEUE
    }
}
