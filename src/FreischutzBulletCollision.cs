/*
 * Passes each trigger entry on this object to root's CollisionCheck; stay and exit events are not
 * handled.
 */
using UnityEngine;

public class FreischutzBulletCollision : MonoBehaviour
{
	public FreischutzBullet root;

	private void OnTriggerEnter2D(Collider2D collision)
	{
		root.CollisionCheck(collision);
	}
}
