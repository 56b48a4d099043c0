/*
 * Declares no members, so it only marks the object carrying it.
 */
using UnityEngine;

namespace DeadEffect
{
	public class WraithWorkerDeadScript : MonoBehaviour
	{
	}
}
