/*
 * Passes every 2D trigger enter, stay and exit on this child collider to the root projectile,
 * which ignores units it has already tested.
 */
using UnityEngine;

public class SlimeGirlWeaponProjectileCollider : MonoBehaviour
{
    public SlimeGirlWeaponProjectile root;
    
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
