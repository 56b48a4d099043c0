/*
 * Creature with only a base constructor, so it keeps every inherited default behaviour.
 */
using UnityEngine;

public class SilentGirl : CreatureBase
{

	public SilentGirl() : base()
	{

	}

}
