/*
 * The 2D prototype's sliding door pair and its flags: each half open or not, and whether the
 * opening has run once. leftDoorClose and onceCheckGround are shared by every door.
 */
using UnityEngine;

public class SlideDoor : MonoBehaviour
{
    public bool leftDoorOpen;

    public bool rightDoorOpen;

    public bool onceCheck;

    public static bool leftDoorClose;

    public static bool onceCheckGround;
}
