/*
 * Shows one of four door variants for a department upgrade level, and reapplies it whenever a
 * ChangeKetherImage notice arrives while enabled.
 */
using System.Collections.Generic;
using UnityEngine;

public class PassageKetherDoorChanger : MonoBehaviour, IObserver
{
	public GameObject[] targets;
    
	public void InitKetherImage(int level)
	{
		int index = 0;
		// Levels pair up, so level 4 shows targets[2]; an unlisted level falls back to targets[0].
		switch (level)
		{
			case 1:
				index = 0;
				break;
			
			case 2:
				index = 1;
				break;
			
			case 3:
			case 4:
				index = 2;
				break;
			
			case 5:
			case 6:
				index = 3;
				break;
		}

		// Only one of the first four targets stays active.
		for (int i = 0; i < 4; i++)
		{
			if (index == i)
			{
				targets[i].SetActive(true);
			}
			else
			{
				targets[i].SetActive(false);
			}
		}
	}
    
	private void OnEnable()
	{
		Notice.instance.Observe(NoticeName.ChangeKetherImage, this);
	}

	private void OnDisable()
	{
		Notice.instance.Remove(NoticeName.ChangeKetherImage, this);
	}

	public void OnNotice(string notice, params object[] param)
	{
		if (notice == NoticeName.ChangeKetherImage)
		{
			int level = (int)param[0];
			InitKetherImage(level);
		}
	}
}
