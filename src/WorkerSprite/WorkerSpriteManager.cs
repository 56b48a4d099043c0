/*
 * Gives lazy single-instance access to the worker sprite data, taking the basic and equipment
 * controllers from WorkerSpriteDataLoader.Loader on first use. Construction swaps the weapon and
 * clothes entries of the equipment library for WorkerWeaponSprite and WorkerClothesSprite
 * wrappers. The lookups below downcast to those wrappers to read sprites grouped by weapon class
 * or clothes id. Weapon and fist picks are random, and the id-based lookups use fixed positions.
 */
using UnityEngine;
using System.Collections.Generic;

namespace WorkerSprite {
	/// <summary>
	/// Proxy of worker default face.
	/// </summary>
	public class WorkerSprite_WorkerSpriteManager {
		static WorkerSprite_WorkerSpriteManager _instance;
		public WorkerBasicSpriteController basicData;
		public WorkerEquipmentSpriteController equipData;

		private WorkerSprite_WorkerSpriteManager() {
			basicData = WorkerSpriteDataLoader.Loader.basic;
			equipData = WorkerSpriteDataLoader.Loader.equip;
			//Initialize weapon Sprite Resource to Controller as a Single Sprite Type, Doesn't need to use Atlas Now.
			WorkerEquipmentSprite spr;
			// The wrapper takes the existing entry's subRegion and loaded data and is initialised
			// before it replaces that entry under the same region key.
			if(equipData.GetData(EquipmentSpriteRegion.WEAPON,out spr)) {
				WorkerWeaponSprite ws = new WorkerWeaponSprite() {
					subRegion = spr.subRegion,
					loadedData = spr.loadedData
				};
				ws.Init();
				equipData.lib.Remove(EquipmentSpriteRegion.WEAPON);
				equipData.lib.Add(EquipmentSpriteRegion.WEAPON, ws);
			}
			if(equipData.GetData(EquipmentSpriteRegion.CLOTHES, out spr)) {
				WorkerClothesSprite cs = new WorkerClothesSprite() {
					subRegion = spr.subRegion,
					loadedData = spr.loadedData
				};
				cs.Init();
				equipData.lib.Remove(EquipmentSpriteRegion.CLOTHES);
				equipData.lib.Add(EquipmentSpriteRegion.CLOTHES, cs);
			}
		}

		/// <summary>
		/// Created on first read, so WorkerSpriteDataLoader.Loader must already hold its data by
		/// then.
		/// </summary>
		public static WorkerSprite_WorkerSpriteManager instance {
			get {
				if(_instance == null) {
					_instance = new WorkerSprite_WorkerSpriteManager();
				}

				return _instance;
			}
		}

		public void Print() {
			Debug.Log("End");
		}

		public void SetBasicData(WorkerBasicSpriteController d) {
			basicData = d;
		}

		/// <summary>
		/// The controller is stored as given, without the constructor's weapon and clothes wrapping
		/// that the lookups rely on.
		/// </summary>
		public void SetEquipmentData(WorkerEquipmentSpriteController d) {
			equipData = d;
		}

		public void LoadCommand() {

		}
		public Sprite GetRandomWeaponSprite(WeaponClassType type) {
			//random selecting
			WorkerEquipmentSprite weaponGroup;
			if(equipData.GetData(EquipmentSpriteRegion.WEAPON, out weaponGroup)) {
				WorkerWeaponSprite ws = weaponGroup as WorkerWeaponSprite;
				List<SpriteResourceLoadData> sprs;
				// Makes two random draws: one load entry for this weapon class, then, for an
				// atlas, one sprite inside it. A single-sprite entry returns its only sprite, and
				// null comes back when there is no data.
				if((sprs = ws.GetData((int)type)) != null) {
					SpriteResourceLoadData loaded = sprs[Random.Range(0, sprs.Count)];
					if(loaded.type == SpriteLoadType.ATLAS) {
						AtlasLoadData atlas = loaded as AtlasLoadData;
						return atlas.sprites[Random.Range(0, atlas.sprites.Count)];
					} else {
						SpriteLoadData single = loaded as SpriteLoadData;
						return single.sprite;
					}
				}
			}
			return null;
		}

		public Sprite[] GetFistSprite() {
			WorkerEquipmentSprite weaponGroup;
			Sprite[] sprites = { null, null };
			if(equipData.GetData(EquipmentSpriteRegion.WEAPON, out weaponGroup)) {
				WorkerWeaponSprite ws = weaponGroup as WorkerWeaponSprite;
				List<SpriteResourceLoadData> sprs;
				if((sprs = ws.GetData((int)WeaponClassType.FIST)) != null) {
					SpriteResourceLoadData loaded = sprs[Random.Range(0, sprs.Count)];
					if(loaded.type == SpriteLoadType.ATLAS) {
						AtlasLoadData atlas = loaded as AtlasLoadData;
						// Sprites are read as consecutive pairs. With count 6, cnt is 3 and idx is
						// 0–2, so idx 1 returns sprites 2 and 3. An odd last sprite is never
						// chosen, and a non-atlas entry leaves both elements null.
						int cnt = atlas.count / 2;
						int idx = Random.Range(0, cnt);
						sprites[0] = atlas.sprites[idx * 2];
						sprites[1] = atlas.sprites[idx * 2 + 1];
						Debug.Log("Successfully selected");
					}
				}
			}

			return sprites;
		}

		public Sprite[] GetFistSprite(int id) {
			WorkerEquipmentSprite weaponGroup;
			Sprite[] sprites = { null, null };
			if(equipData.GetData(EquipmentSpriteRegion.WEAPON, out weaponGroup)) {
				WorkerWeaponSprite ws = weaponGroup as WorkerWeaponSprite;
				List<SpriteResourceLoadData> sprs;
				if((sprs = ws.GetData((int)WeaponClassType.FIST)) != null) {
					// Only the first fist entry is used, with the pair at 2*id and 2*id+1. An
					// index past the end returns null, not the two-null array returned when
					// nothing is found.
					try {
						SpriteResourceLoadData loaded = sprs[0];
						if(loaded.type == SpriteLoadType.ATLAS) {
							AtlasLoadData atlas = loaded as AtlasLoadData;
							sprites[0] = atlas.sprites[id * 2];
							sprites[1] = atlas.sprites[id * 2 + 1];
						}
					} catch(System.ArgumentOutOfRangeException) {
						Debug.Log("Couldn't find fist sprite about ::" + id);
						return null;
					}
				}
			}

			return sprites;
		}

		public SpriteResourceLoadData GetClothesSet(int id) {
			SpriteResourceLoadData atlas = null;
			WorkerEquipmentSprite spr = null;
			if(equipData.GetData(EquipmentSpriteRegion.CLOTHES, out spr)) {
				WorkerClothesSprite cs = spr as WorkerClothesSprite;
				// An unknown id falls back to the library's first clothes set; null is returned
				// only when no clothes region exists.
				if((atlas = cs.GetData(id)) == null) {
					Debug.Log("Finding clothes set " + id);
					atlas = cs.lib[0];
				}
			}
			return atlas;
		}
	}

	/// <summary>
	/// Equipment sprite manager
	/// </summary>
	public class EquipmentSpriteManager {
		static EquipmentSpriteManager _instance;
		public EquipmentSpriteManager() {

		}

		public static EquipmentSpriteManager instance {
			get {
				return _instance;
			}
		}
	}

}
