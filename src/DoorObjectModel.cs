/*
 * A door of a passage: where it stands and whether it is opening (openMotion) or shut.
 */
using UnityEngine;

public class DoorObjectModel
{
    public Vector3 position;
    public bool openMotion;
}
