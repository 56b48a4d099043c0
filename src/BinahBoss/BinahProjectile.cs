/*
 * A Binah hitbox that moves from origin toward dest each physics step and can deal damage, keep a
 * list of the units inside it, or both. Init sets the path, the speed and a lifetime timer that
 * destroys the object, and an optional curve scales speed over that lifetime. Damage and recording
 * are switched separately: with damage on, units are hit as they enter, and turning damage on
 * later hits every unit already recorded. WAVE projectiles only forward entry hits to
 * BinahWaveGiveDamage and never record, while ThronGiveDamage hits the recorded units whenever it
 * is called.
 */
namespace BinahBoss
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics.CodeAnalysis;
    using UnityEngine;
    public class BinahProjectile : MonoBehaviour
    {
        public BoxCollider2D collider;
        public Animator animator;
        public Vector3 velocityInfo = Vector3.right;
        public Vector3 origin;
        public Vector3 dest;
        public AnimatorEventHandler _eventHandler;
        public DamageInfo damageInfo;
        public BinahCoreScript binah;
        public BinahProjectileType type;

        public float speed = 10, lifeTime = 10;
        [NonSerialized]
        public Timer destroyTimer = new Timer();

        private bool _damageActivated;
        private bool _recordActivated;
        /// <summary>
        /// This scales speed into distance per FixedUpdate, so speed 10 moves 10 × 0.1 = 1 unit
        /// each physics step.
        /// </summary>
        private const float _speedFix = 0.1f;
        private bool _isArrived;
        private float _initialSpeed;
        /// <summary>
        /// Holds the units currently inside while recording is on; entry adds a unit once and exit
        /// removes it.
        /// </summary>
        private List<UnitModel> entered = new List<UnitModel>();
        private AnimationCurve _speedCruve;

        public void SetSpeedCurve(AnimationCurve curve) 
        {
            _speedCruve = curve;
        }

        public Vector2 Size 
        {
            set => collider.size = value;
            get => collider.size;
        }

        /// <summary>
        /// Returns width divided by time, so a width of 20 over a time of 4 gives 5.
        /// </summary>
        public static float GetSpeedByTime(float width, float time)
        {
            float rst = width/time;
            return rst;
        }

        public void Init(Vector3 origin, Vector3 dest, float speed, float lifeTime, DamageInfo damageInfo)
        {
            this.origin = origin;
            this.dest = dest;
            this.speed = speed;
            this.lifeTime = lifeTime;
            this.damageInfo = damageInfo;
            this._initialSpeed = speed;
            // The direction is normalized, so speed alone sets the step length; when origin equals
            // dest, the vector is zero.
            velocityInfo = (dest - origin).normalized;
            destroyTimer.StartTimer(lifeTime);
        }

        public void SetDamageState(bool state)
        {
            // This fires only on an off-to-on change with damage info present, so calling it twice
            // with true does not hit the recorded units twice.
            if (state && !_damageActivated && damageInfo != null) 
            {
                foreach (var unit in entered)
                {
                    binah.BinahGiveDamage(unit, damageInfo, false);
                }
            }
            _damageActivated = state;
        }

        public void SetRecordState(bool state) 
        {
            _recordActivated = state;
        }

        private void FixedUpdate()
        {
            if (destroyTimer.started) 
            {
                if (_speedCruve != null)
                {
                    // Speed is recomputed each step from the value given to Init rather than
                    // compounded, so an initial 10 with a curve value of 0.5 gives 5.
                    this.speed = _initialSpeed* _speedCruve.Evaluate(destroyTimer.Rate);
                }
                if (destroyTimer.RunTimer())
                {
                    DestroyThis();
                }
            }
            // When origin equals dest, as BinahWave sets it, the projectile stays wherever its
            // owner puts it.
            if (origin != dest) 
            {
                transform.Translate(velocityInfo * speed * _speedFix);
            }
            if (!_isArrived) 
            {
                // Arrival means being within 1 unit of dest and is latched once; OnArrived does
                // nothing beyond setting the flag.
                if ((transform.position - dest).magnitude < 1)
                {
                    OnArrived();
                }
            }
        }

        private void OnArrived()
        {
            _isArrived = true;
        }

        public void DestroyThis()
        {
            UnityEngine.Object.Destroy(gameObject);
        }

        /// <summary>
        /// Finds the unit behind a collider through its UnitMouseEventTarget, trying agent,
        /// officer, child creature, creature and rabbit components in that order. It returns null
        /// for anything else, for Binah's own model, and for a unit that is not attack targetable.
        /// </summary>
        public UnitModel CollisionCheck(Collider2D collider)
        {
            var collisionTarget = collider.GetComponent<UnitMouseEventTarget>();
            if (collisionTarget == null)
            {
                return null;
            }
            var origin = collisionTarget.target;
            if (origin == null)
            {
                return null;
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
                return null;
            }

            if (model == binah.model) 
            {
                return null;
            }

            if (!model.IsAttackTargetable()) 
            {
                return null;
            }

            return model;
        }
        private void OnTriggerEnter2D(Collider2D collision)
        {
            // With both switches off, entries are ignored entirely and are not recorded for later
            // damage.
            if (!_damageActivated && !_recordActivated) 
            {
                return;
            }

            var model = CollisionCheck(collision);

            if (model == null) 
            {
                return;
            }

            if (type == BinahProjectileType.WAVE) 
            {
                if (_damageActivated && damageInfo != null)
                {
                    binah.BinahWaveGiveDamage(model, damageInfo);
                }
                return;
            }

            if (_damageActivated && damageInfo != null)
            {
                // Every entry deals a hit, even for a unit already recorded; the third argument is
                // true only for COLUMN projectiles.
                binah.BinahGiveDamage(model, damageInfo, type == BinahProjectileType.COLUMN);
            }

            if (_recordActivated)
            {
                if (entered.Contains(model)) 
                {
                    return;
                }
                entered.Add(model);
            }
        }

        /// <summary>
        /// Exits are tracked only while recording is on, so a unit that leaves after recording is
        /// switched off stays in the list.
        /// </summary>
        private void OnTriggerExit2D(Collider2D collision)
        {
            if (_recordActivated) 
            {
                var model = CollisionCheck(collision);

                if (model == null)
                {
                    return;
                }
                if (entered.Contains(model)) 
                {
                    entered.Remove(model);
                }
            }
        }

        public List<UnitModel> GetEntered() 
        {
            return entered;
        }

        public void SetArrived(bool state) 
        {
            _isArrived = state;
        }

        public void SetGiveDamage(BinahVoidAction damage) 
        {
            if (_eventHandler != null) 
            {
                _eventHandler.SetDamageEvent(damage.Invoke);
            }
        }

        /// <summary>
        /// Hits each recorded unit and, for each one, plays a pin sound at the projectile's x and y
        /// while keeping the sound's own z.
        /// </summary>
        public void ThronGiveDamage() 
        {
            foreach (var i in GetEntered()) 
            {
                binah.BinahGiveDamage(i, damageInfo, false);
                var sound = binah.MakeSound(BinahSoundInfo.Thorn_Pin);
                sound.transform.position = new Vector3(
                    transform.position.x,
                    transform.position.y,
                    sound.transform.position.z
                );
            }
        }
    }
}
