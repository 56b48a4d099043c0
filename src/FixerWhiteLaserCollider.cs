/*
 * Relays each enter, stay and exit trigger event from this object's required BoxCollider2D to
 * root's CheckCollision, which ignores them unless the laser is active.
 */
using UnityEngine;

[RequireComponent(typeof(BoxCollider2D))]
public class FixerWhiteLaserCollider : MonoBehaviour
{
    public FixerWhiteLaserScript root;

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
