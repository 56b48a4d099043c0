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
	public class WorkerSpriteManager {
		static WorkerSpriteManager _instance;
		public WorkerBasicSpriteController basicData;
		public WorkerEquipmentSpriteController equipData;

		private WorkerSpriteManager() {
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
		public static WorkerSpriteManager instance {
			get {
				if(_instance == null) {
					_instance = new WorkerSpriteManager();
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
					if(loaded.type == SpriteResourceType.ATLAS) {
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
					if(loaded.type == SpriteResourceType.ATLAS) {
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
						if(loaded.type == SpriteResourceType.ATLAS) {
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

		/// <summary>
		/// The sprite a saved pair names in a face or hair region: the load entry with id pair.a
		/// (or the region's first entry), sprite pair.b inside it. Null when the region, the pair
		/// or the entry's sprites are missing.
		/// </summary>
		public Sprite LoadBasicData(BasicSpriteRegion region, WorkerSpriteSaveData.Pair pair) {
			WorkerBasicSprite data;
			if(pair == null || !basicData.GetData(region, out data) || data.loadedData.Count == 0) {
				return null;
			}
			SpriteResourceLoadData entry = data.GetData(pair.a);
			if(entry.count == 0) {
				return null;
			}
			return entry.GetSprite(pair.b);
		}

		WorkerAttachmentSprite _attachments;

		/// <summary>
		/// The gift attachment sprite of that name. Attachment entries are grouped by id / 100,
		/// which is the EGOgiftAttachRegion value they belong to.
		/// </summary>
		public Sprite GetAttachmentSprite(EGOgiftAttachRegion region, string spriteName) {
			if(_attachments == null) {
				WorkerEquipmentSprite spr;
				if(!equipData.GetData(EquipmentSpriteRegion.ATTACHMENTS, out spr)) {
					return null;
				}
				_attachments = new WorkerAttachmentSprite() {
					subRegion = spr.subRegion,
					loadedData = spr.loadedData
				};
				_attachments.Init();
			}
			Sprite sprite = null;
			WorkerAttachmentSprite.AttachDatabase db = _attachments.GetDb((int)region);
			if(spriteName == null || db == null || !db.GetSprite(spriteName, out sprite)) {
				return null;
			}
			return sprite;
		}

		/// <summary>
		/// Gives a worker a new look: a weighted random entry and sprite for every face and hair
		/// region, a hair and an eye colour from the colour presets, all recorded in saveData, and
		/// then the sprites themselves through LoadSaveData.
		/// </summary>
		public void SetRandomSprite(WorkerSprite set) {
			foreach(WorkerBasicSprite region in basicData.list) {
				SpriteResourceLoadData data = region.GetRandomData();
				if(data == null) {
					continue;
				}
				int index = data.count > 1 ? Random.Range(0, data.count) : 0;
				set.saveData.SetPair(region.subRegion, new WorkerSpriteSaveData.Pair(data.id, index));
			}
			List<WorkerSpine.WorkerColorPreset> presets = WorkerSpriteDataLoader.Loader.colorLoaded;
			if(presets.Count > 0) {
				set.saveData.HairColor = new WorkerSpriteSaveData.ColorData(presets[Random.Range(0, presets.Count)].color);
				set.saveData.EyeColor = new WorkerSpriteSaveData.ColorData(presets[Random.Range(0, presets.Count)].color);
			}
			LoadSaveData(set);
		}

		/// <summary>
		/// Sets the sprites, colours and clothes of a look from its saveData.
		/// </summary>
		public void LoadSaveData(WorkerSprite set) {
			WorkerSpriteSaveData save = set.saveData;
			foreach(WorkerBasicSprite region in basicData.list) {
				WorkerSpriteSaveData.Pair pair = save.GetPair(region.subRegion);
				if(pair == null) {
					continue;
				}
				Sprite s = LoadBasicData(region.subRegion, pair);
				switch(region.subRegion) {
				case BasicSpriteRegion.HAIR_FRONT: set.FrontHair = s; break;
				case BasicSpriteRegion.HAIR_REAR: set.RearHair = s; break;
				case BasicSpriteRegion.HAIR_ATTACH: set.AttachmentHair = s; break;
				case BasicSpriteRegion.EYE_DEFAULT: set.Eye = s; break;
				case BasicSpriteRegion.EYE_CLOSED: set.EyeClose = s; break;
				case BasicSpriteRegion.EYE_PANIC: set.EyePanic = s; break;
				case BasicSpriteRegion.EYE_DEAD: set.EyeDead = s; break;
				case BasicSpriteRegion.EYEBROW: set.EyeBrow = s; break;
				case BasicSpriteRegion.EYEBROW_BATTLE: set.BattleEyeBrow = s; break;
				case BasicSpriteRegion.EYEBROW_PANIC: set.PanicEyeBrow = s; break;
				case BasicSpriteRegion.MOUTH: set.Mouth = s; break;
				case BasicSpriteRegion.MOUTH_BATTLE: set.BattleMouth = s; break;
				case BasicSpriteRegion.MOUTH_PANIC: set.PanicMouth = s; break;
				}
			}
			set.HairColor = save.HairColor.GetColor();
			set.EyeColor = save.EyeColor.GetColor();
			// An atlas that loaded no sprites leaves the armour as it was.
			SpriteResourceLoadData clothes = GetClothesSet(save.ClothesId);
			if(clothes != null && clothes.count > 0) {
				set.Armor.SetSprite(clothes);
			}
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
