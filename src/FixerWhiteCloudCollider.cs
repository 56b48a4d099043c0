/*
 * Forwards each enter, stay and exit trigger event on this object to root's CheckCollision, so
 * root must be set before anything here overlaps a unit.
 */
using UnityEngine;

public class FixerWhiteCloudCollider : MonoBehaviour
{
    public FixerWhiteCloudScript root;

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
