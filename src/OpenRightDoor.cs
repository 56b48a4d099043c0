/*
 * The 2D prototype's right door trigger flags: the player has gone through, and the check has run
 * once. ResetSlide clears them.
 */
using UnityEngine;

public class OpenRightDoor : MonoBehaviour
{
    public bool playerThroguh;

    public bool checkOnce;
}
