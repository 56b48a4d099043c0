/*
 * Swaps the wall, floor, accessory and filter sprites of a department passage to match its upgrade
 * level, loading them from Resources by a path built from the level's art number. The passage
 * subscribes to ChangeKetherImage while enabled, and its notice handler runs the base passage
 * handling before reloading the art.
 */
using System.Collections.Generic;
using UnityEngine;

public class PassageKetherObject : PassageWayObject
{
	public SpriteRenderer backRenderer;
	public SpriteRenderer[] floorRenderer;
	public SpriteRenderer accessoryRenderer1;
	public SpriteRenderer accessoryRenderer2;
	public SpriteRenderer frameFilterRenderer;

	public Material spriteDefaultMat;
	public Material overlayBlendMat;
    
	private string passageImageDir = "Sprites/Sefira/Kether_Sprite/Passage";

	public void InitKetherImage(int level)
	{
		int number = 1;
		// Levels 3 and 4, and 5 and 6, share art, so level 5 gives number 4; unlisted levels use
		// 1.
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

		// For number 2 the wall path ends in Level2/KetherV2Passage_Wall_Module.
		string backSrc = passageImageDir + "/Level" + number + "/KetherV" + number + "Passage_Wall_Module";
		string floorSrc = passageImageDir + "/Level" + number + "/KetherV" + number + "Passage_Floor_Module";
		string access1Src = passageImageDir + "/Level" + number + "/KetherV" + number + "Passage_Accessories_1";
		string access2Src = passageImageDir + "/Level" + number + "/KetherV" + number + "Passage_Accessories_2";
		string filterSrc = passageImageDir + "/Level" + number + "/KetherV" + number + "Passage_Filter";

		// Each renderer's old sprite is detached before it is unloaded, then the new one is
		// loaded; every floor renderer gets the same floor sprite.
		Sprite sprite = null;
		sprite = backRenderer.sprite;
		backRenderer.sprite = null;
		Resources.UnloadAsset(sprite);
		backRenderer.sprite = Resources.Load<Sprite>(backSrc);

		foreach (var floor in floorRenderer)
		{
			sprite = floor.sprite;
			floor.sprite = null;
			Resources.UnloadAsset(sprite);
			floor.sprite = Resources.Load<Sprite>(floorSrc);
		}

		sprite = accessoryRenderer1.sprite;
		accessoryRenderer1.sprite = null;
		Resources.UnloadAsset(sprite);
		accessoryRenderer1.sprite = Resources.Load<Sprite>(access1Src);

		sprite = accessoryRenderer2.sprite;
		accessoryRenderer2.sprite = null;
		Resources.UnloadAsset(sprite);
		accessoryRenderer2.sprite = Resources.Load<Sprite>(access2Src);

		// Top-level art (number 4) draws its filter with the default sprite material; lower levels
		// use the overlay blend material.
		if (number == 4)
		{
			frameFilterRenderer.material = spriteDefaultMat;
		}
		else
		{
			frameFilterRenderer.material = overlayBlendMat;
		}
		sprite = frameFilterRenderer.sprite;
		frameFilterRenderer.sprite = null;
		Resources.UnloadAsset(sprite);
		frameFilterRenderer.sprite = Resources.Load<Sprite>(filterSrc);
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
