/*
 * Two sample components read from the sprite manager in Start. TempGameController logs through the
 * manager, which forces its creation, and caches its two controllers. ClothesSetter fetches the
 * set for clothesId and, only if it is an atlas, hands it to the AgentSpriteChanger on the same
 * object and exposes its sprites in ClothesSet.
 */
using UnityEngine;
using System.Collections.Generic;
using WorkerSprite;

public class TempGameController : MonoBehaviour {
	public WorkerBasicSpriteController bCtrl;
	public WorkerEquipmentSpriteController eCtrl;

	// Use this for initialization
	public void Start() {
        WorkerSpriteManager.instance.Print();
		bCtrl = WorkerSpriteManager.instance.basicData;
		eCtrl = WorkerSpriteManager.instance.equipData;
	}

	// Update is called once per frame
	public void Update() {

	}
}

/*Clothes Sample*/
public class ClothesSetter : MonoBehaviour {
	public int clothesId;
	public List<Sprite> ClothesSet;
	private SpriteResourceLoadData loadedData;
	private WorkerSpine.AgentSpriteChanger changer;

	/// <summary>
	/// Initialize Agent Sprite by ClothesId
	/// </summary>
	void Start() {
		changer = GetComponent<WorkerSpine.AgentSpriteChanger>();
		loadedData = WorkerSpriteManager.instance.GetClothesSet(clothesId);
		if(loadedData == null)
			return;
        if(loadedData.type != SpriteResourceType.ATLAS) {
			Debug.Log("Clothes should be clothes");
			return;
		}
		AtlasLoadData spr = loadedData as AtlasLoadData;
		changer.ClothesSetting(spr);
		ClothesSet = spr.sprites;
	}

	// Update is called once per frame
	void Update() {

	}
}
