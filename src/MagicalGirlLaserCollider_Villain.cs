/*
 * Forwards enter, stay and exit trigger events alike, so the laser checks overlapping units on
 * every physics step.
 */
using UnityEngine;

public class MagicalGirlLaserCollider_Villain : MonoBehaviour
{
    public MagicalGirlLaser_Villain root;

	void OnTriggerEnter2D(Collider2D collision)
	{
        root.CollisionCheck(collision);
	}

	void OnTriggerStay2D(Collider2D collision)
	{
        root.CollisionCheck(collision);
	}

	void OnTriggerExit2D(Collider2D collision)
	{
		root.CollisionCheck(collision);
	}
}
