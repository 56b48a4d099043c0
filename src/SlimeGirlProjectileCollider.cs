/*
 * Forwards every trigger enter, stay and exit to the root projectile, so a unit is rechecked on
 * each step it overlaps.
 */
using UnityEngine;

public class SlimeGirlProjectileCollider : MonoBehaviour
{
	public SlimeGirlProjectile root;

	private void OnTriggerEnter2D(Collider2D collision)
	{
		root.CollisionCheck(collision);
	}

	private void OnTriggerStay2D(Collider2D collision)
	{
		root.CollisionCheck(collision);
	}

	private void OnTriggerExit2D(Collider2D collision)
	{
		root.CollisionCheck(collision);
	}
}
