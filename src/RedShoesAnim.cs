/*
 * Sets Find and Return as an opposite pair, so exactly one is true after either call.
 */
using UnityEngine;

public class RedShoesAnim : CreatureAnimScript
{
	void Start()
	{
	}

	void Update()
	{
	}

	public void GetRedShoesAnim()
	{
		SetParameter("Find", true);
		SetParameter("Return", false);
	}


	public void ReturnRedShoesAnim()
	{
		SetParameter("Find", false);
		SetParameter("Return", true);
	}
}
