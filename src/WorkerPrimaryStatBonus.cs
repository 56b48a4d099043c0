/*
 * Holds raw worker stat bonuses under derived stat names, plus float experience for each stat.
 */
using System.Xml.Serialization;
using UnityEngine;

public class WorkerPrimaryStatBonus
{
    public int maxHP
	{
		get
		{
			return this.hp;
		}
	}

	public int maxMental
	{
		get
		{
			return this.mental;
		}
	}

	/// <summary>
	/// cubeSpeed and workProb both read work, and movementSpeed and attackSpeed both read battle,
	/// so one bonus feeds two stats.
	/// </summary>
	public int cubeSpeed
	{
		get
		{
			return this.work;
		}
	}

	public int workProb
	{
		get
		{
			return this.work;
		}
	}

	public int movementSpeed
	{
		get
		{
			return this.battle;
		}
	}

	public int attackSpeed
	{
		get
		{
			return this.battle;
		}
	}

	public int hp;

	public int mental;

	public int work;

	public int battle;
}



public class WorkerPrimaryStatExp
{
	public void Init()
	{
		// The chained assignment sets all four experience values to zero.
		this.hp = (this.mental = (this.work = (this.battle = 0f)));
	}

	public float hp;

	public float mental;

	public float work;

	public float battle;
}
