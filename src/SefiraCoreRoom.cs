/*
 * Holds a private SefiraObject reference and adds no behaviour.
 */
using UnityEngine;

public class SefiraCoreRoom : MonoBehaviour
{
    private SefiraObject sefira;
}
