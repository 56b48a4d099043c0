/*
 * Sets this object's local z rotation once, at start, to a random angle between min and max
 * degrees.
 */
using UnityEngine;

public class RandomRotater : MonoBehaviour
{
    public Transform parent;
    public float min = 0;
    public float max = 60;

    public void Start() {
        transform.localRotation = Quaternion.Euler(new Vector3(0, 0, Random.Range(min, max)));
    }
}
