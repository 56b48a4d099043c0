/*
 * Forwards every 2D trigger enter, stay and exit on this collider to the root projectile's
 * CollisionCheck, so one contact can report on every physics step.
 */
using UnityEngine;

public class MagicalGirlWeaponProjectileCollider : MonoBehaviour
{
    public MagicalGirlWeaponProjectile root;
    
    private void OnTriggerEnter2D(Collider2D collision) {
        root.CollisionCheck(collision);
    }
    private void OnTriggerStay2D(Collider2D collision) {
        root.CollisionCheck(collision);
    }
    private void OnTriggerExit2D(Collider2D collision) {
        root.CollisionCheck(collision);
    }
}
