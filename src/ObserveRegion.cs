/*
 * Pairs one piece of observation info with a flag saying whether it is observed.
 */
using UnityEngine;

public class ObserveRegion
{
	public ObserveInfoData info;

	public bool isObserved;
}
