/*
 * A trigger zone that reports hits to a BinahCoreScript. One Init overload centers it 0.75 above
 * an isolate room with a 10 by 7 box, and the other centers it 1 above a map node with a 1.5 by 2
 * box. When a BinahProjectile enters, the core gets both the zone and the projectile; when a
 * creature unit whose script is a BinahCoreScript enters, the core gets the zone alone. Init must
 * run before any trigger, since entry forwards through _binah. SetActive only records the flag
 * read by IsActivated and leaves the collider untouched.
 */
using System.Diagnostics.CodeAnalysis;
using System.Runtime.InteropServices.ComTypes;
using System.Runtime.Remoting.Messaging;
using UnityEngine;

namespace BinahBoss
{
    [RequireComponent(typeof(Collider2D))]
    public class BinahCollision : MonoBehaviour
    {
        public BoxCollider2D collider;
        public CreatureModel targetCreature;

        private BinahCoreScript _binah;
        private bool _isActivated;

        public bool IsActivated => _isActivated;

        public void Init(CreatureModel creature, BinahCoreScript binah, IsolateRoom isolate) 
        {
            targetCreature = creature;
            _binah = binah;
            var destPos = isolate.gameObject.transform.position;
            destPos.y += 0.75f;
            transform.position = destPos;
            collider.size = new Vector2(10, 7);
        }

        public void Init(CreatureModel creature, BinahCoreScript binah, MapNode node) 
        {
            targetCreature = creature;
            _binah = binah;
            var destPos = node.GetPosition();
            destPos.y += 1f;
            transform.position = destPos;
            collider.size = new Vector2(1.5f, 2);
        }

        public void SetActive(bool state) 
        {
            _isActivated = state;
        }

        private void OnTriggerEnter2D(Collider2D collision)
        {
            // The projectile check comes first and ends handling, so a collider carrying both
            // components is reported only as a projectile.
            var projectile = collision.GetComponent<BinahProjectile>();
            if (projectile != null)
            {
                _binah.OnCollision(this, projectile);
                return;
            }
            var core = collision.GetComponent<UnitMouseEventTarget>();
            if (core != null)
            {
                var unit = core.target.GetComponent<CreatureUnit>();
                if (unit != null && unit.model.script is BinahCoreScript)
                {
                    _binah.OnCollision(this);
                }
            }
        }
    }
}
