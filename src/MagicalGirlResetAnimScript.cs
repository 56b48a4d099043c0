/*
 * A component that returns its public Head object through GetHead.
 */
using UnityEngine;

public class MagicalGirlResetAnimScript : MonoBehaviour
{
    public GameObject Head;

    public GameObject GetHead()
    {
        return Head;
    }
}
