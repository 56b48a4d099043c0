/*
 * Forwards enter, stay and exit trigger events alike to the hero's normal attack effect for
 * checking.
 */
using UnityEngine;

public class MagicalGirlNormalAttackCollider_Hero : MonoBehaviour
{
    public MagicalGirlNormalAttackEffect_Hero root;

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
