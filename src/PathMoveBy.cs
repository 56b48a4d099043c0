/*
 * One path movement step, a direction and the amount to move along it.
 */
using UnityEngine;

public class PathMoveBy
{
    public UnitDirection direction;
    public float value;
}
