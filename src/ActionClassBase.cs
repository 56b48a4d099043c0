/*
 * Empty MonoBehaviour base that declares no fields or methods of its own.
 */
using UnityEngine;

public class ActionClassBase : MonoBehaviour
{
}
