/*
 * Forwards trigger enter, stay and exit events to the root projectile, so a worker already
 * overlapping when it is enabled is still caught.
 */
using UnityEngine;

public class BakuSheepSkillCollider : MonoBehaviour
{
    public BakuSheepSkill root;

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
