/*
 * Changes a department room's background and frame sprites to match its upgrade level whenever a
 * ChangeKetherImage notice arrives while enabled, after the base passage handling.
 */
using System.Collections.Generic;
using UnityEngine;

public class PassageKetherRoomObject : PassageWayObject
{
	public SpriteRenderer ketherBackground;
	public SpriteRenderer ketherFrame;

	private string backImage = "Sprites/Sefira/Kether_Sprite/KetherBackLevel";
	private string frameSrc = "Sprites/Sefira/Kether_Sprite/KetherFrameLevel";
    
	public void InitKetherImage(int level)
	{
		int number = 1;
		switch (level)
		{
			case 1:
				number = 1;
				break;
			
			case 2:
				number = 2;
				break;
			
			case 3:
			case 4:
				number = 3;
				break;
			
			case 5:
			case 6:
				number = 4;
				break;
		}
		// The background path uses the raw level while the frame uses the paired number, so level
		// 4 loads KetherBackLevel4 and KetherFrameLevel3.
		ketherBackground.sprite = Resources.Load<Sprite>(backImage + level);
		ketherFrame.sprite = Resources.Load<Sprite>(frameSrc + number);
	}
    
	private void OnEnable()
	{
		Notice.instance.Observe(NoticeName.ChangeKetherImage, this);
	}

	private void OnDisable()
	{
		Notice.instance.Remove(NoticeName.ChangeKetherImage, this);
	}

	public override void OnNotice(string notice, params object[] param)
	{
		base.OnNotice(notice, param);
		
		if (notice == NoticeName.ChangeKetherImage)
		{
			int level = (int)param[0];
			InitKetherImage(level);
		}
	}
}
