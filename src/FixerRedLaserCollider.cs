/*
 * Forwards every enter, stay and exit trigger event on this object's required BoxCollider2D to the
 * FixerRedLaser in root, which decides whether to deal damage; root must be assigned.
 */
using UnityEngine;
[RequireComponent(typeof(BoxCollider2D))]
public class FixerRedLaserCollider : MonoBehaviour
{
    public FixerRedLaser root;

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
