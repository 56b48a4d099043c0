/*
 * Adds nothing to AnimatorEventHandler; gives the Dango creature its own handler type.
 */
using UnityEngine;

public class DangoCreatureEventHandler : AnimatorEventHandler
{
	
}
