/*
 * The 2D prototype's elevator: its state is shared by the scene's scripts (the go/back button
 * images show from it). STOP: waiting to leave; RMOVE: on its way out; UP: on its way back;
 * RSTOP: stopped at the far end.
 */
using UnityEngine;

public class ElevatorMover : MonoBehaviour
{
    public enum STATE
    {
        STOP,
        RMOVE,
        UP,
        RSTOP
    }

    public static STATE currentState = STATE.STOP;
}
