/*
 * Serializable pair of a transform with its min and max limits.
 */
using UnityEngine;

[System.Serializable]
public class AngleLimitNode  {

    public Transform Transform;
    public float min;
    public float max;
}
