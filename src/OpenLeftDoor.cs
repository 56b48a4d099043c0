/*
 * The 2D prototype's left door trigger flags: the left door is to open, the right one to close,
 * and the check has run once. ResetSlide clears them.
 */
using UnityEngine;

public class OpenLeftDoor : MonoBehaviour
{
    public bool openLeftDoor;

    public bool closeRightDoor;

    public bool onceCheck;
}
