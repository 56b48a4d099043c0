/*
 * Forwards every 2D trigger enter, stay and exit on this collider to root.CheckCollision, which
 * filters and records the hits.
 */
using UnityEngine;

public class OutterGodMidnightAttackCollider : MonoBehaviour
{
	public OutterGodMidnightAttack root;
	private void OnTriggerEnter2D(Collider2D collision)
	{
		root.CheckCollision(collision);
	}
	private void OnTriggerStay2D(Collider2D collision)
	{
		root.CheckCollision(collision);
	}
	private void OnTriggerExit2D(Collider2D collision)
	{
		root.CheckCollision(collision);
	}
}
