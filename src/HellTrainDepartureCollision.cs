/*
 * Forwards each trigger entry on this collider to the train's collision check.
 */
using UnityEngine;

public class HellTrainDepartureCollision : MonoBehaviour
{
    public HellTrainDeparture root;

    private void OnTriggerEnter2D(Collider2D collision)
    {
        root.CollisionCheck(collision);
    }
}
