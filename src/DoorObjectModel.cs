/*
 * A door of a passage: where it stands and whether it is opening (openMotion) or shut.
 */
using UnityEngine;

public class DoorObjectModel
{
    public string id;
    public Vector3 position;
    public bool openMotion;

    public DoorObjectModel(string id, Vector3 position)
    {
        this.id = id;
        this.position = position;
    }
}
