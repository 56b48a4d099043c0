/*
 * Stores four worker values as named fields and again in the stats array, with a fixed average
 * preset.
 */
using System;
using UnityEngine;

[Serializable]
public class ValueInfo
{
	public ValueInfo(int hp, int mental, int workspeed, int movement)
	{
		this.SetVal(hp, mental, workspeed, movement);
	}

	public void SetVal(int hp, int mental, int workSpeed, int movement)
	{
		this.hp = hp;
		this.mental = mental;
		this.workSpeed = workSpeed;
		this.movementSpeed = movement;
		this.stats[0] = hp;
		this.stats[1] = mental;
		// Work speed goes to index 3 and movement to index 2, the reverse of the argument order.
		this.stats[3] = workSpeed;
		this.stats[2] = movement;
	}
	public static ValueInfo getAverage()
	{
		// Preset: hp 5, mental 10, work speed 5, movement 5.
		return new ValueInfo(5, 10, 5, 5);
	}

	public int hp;

	public int mental;

	public int workSpeed;

	public int movementSpeed;

	public int[] stats = new int[4];
}
