/*
 * Translates a worker's body, face and weapon sprite regions into slot and attachment name strings
 * on the character skeleton. Each GetKey is a switch: for a known value it fills both out strings
 * and returns true, and otherwise it sets both to string.Empty and returns false. Body and face
 * regions mostly use one string as both slot and attachment name. Weapons always target the
 * right-hand weapon slot with an attachment that depends on the type. The keys arrays list slot
 * names for bulk use and are not ordered like the enums.
 */
using UnityEngine;

namespace WorkerSprite {
	/// <summary>
	/// These values are resolved only through WorkerBodyRegionKey.GetKey, and their order does not
	/// match the keys array. BODY is 0, for example, but keys[0] is "L arm 2", so casting a region
	/// to an index into keys picks an unrelated name.
	/// </summary>
	public enum BodySpriteRegion {
		BODY,
		ARM_LEFT_UP,
		ARM_LEFT_DOWN,
		ARM_RIGHT_UP,
		ARM_RIGHT_DOWN,
		COAT_RIGHT,
		LEG_LEFT_UP,
		LEG_LEFT_DOWN,
		HAND_LEFT,
		LEG_RIGHT_UP,
		LEG_RIGHT_DOWN,
		COAT_BACK,
		COAT_LEFT,
		HAND_RIGHT
	}

	public static class WorkerBodyRegionKey {
		/// <summary>
		/// The fields are static and not readonly. Reassigning one at run time changes what GetKey
		/// returns but not the keys array, which captured the strings when the class was
		/// initialised.
		/// </summary>
		public static string
			L_Arm_Up = "L arm 1",
			L_Arm_Down = "L arm 2",
			L_Leg_Up = "L leg 1",
			L_Leg_Down = "L leg 2",
			R_Arm_Up = "R arm 1",
			R_Arm_Down = "R arm 2",
			R_Leg_Up = "R leg 1",
			R_Leg_Down = "R leg 2",
			Body_Up = "Body1",
			Body_Down = "Body2",
			Body = "Body",
			Coat_Left = "CoatLeft",
			Coat_Right = "CoatRight",
			Coat_Back = "CoatBack",
			L_Hand = "L hand",
			R_Hand = "R hand";

		/// <summary>
		/// Holds sixteen names, among them Body1 and Body2, which no BodySpriteRegion yields
		/// through GetKey.
		/// </summary>
		public static string[] keys = {
			WorkerBodyRegionKey.L_Arm_Down,
			WorkerBodyRegionKey.L_Arm_Up,
			WorkerBodyRegionKey.R_Arm_Down,
			WorkerBodyRegionKey.R_Arm_Up,
			WorkerBodyRegionKey.Body_Down,
			WorkerBodyRegionKey.Body_Up,
			WorkerBodyRegionKey.Body,
			WorkerBodyRegionKey.L_Leg_Up,
			WorkerBodyRegionKey.L_Leg_Down,
			WorkerBodyRegionKey.L_Hand,
			WorkerBodyRegionKey.R_Leg_Up,
			WorkerBodyRegionKey.R_Leg_Down,
			WorkerBodyRegionKey.Coat_Back,
			WorkerBodyRegionKey.Coat_Left,
			WorkerBodyRegionKey.Coat_Right,
			WorkerBodyRegionKey.R_Hand
		};
		/// <summary>
		/// Sets slot and attachment by region, and check all values that are correct
		/// </summary>
		/// <returns>Whether that data can be converted</returns>
		/// <param name="region">Sprite Region</param>
		/// <param name="slot">output slot key</param>
		/// <param name="attach">output attachment key</param>
		public static bool GetKey(BodySpriteRegion region, out string slot, out string attach) {
			// Both out parameters receive the same string, so the slot and the attachment inside
			// it share one name; ARM_LEFT_UP, for instance, gives "L arm 1" for both.
			switch(region) {
			case BodySpriteRegion.ARM_LEFT_UP:
				slot = attach = WorkerBodyRegionKey.L_Arm_Up;
				return true;
			case BodySpriteRegion.ARM_LEFT_DOWN:
				slot = attach = WorkerBodyRegionKey.L_Arm_Down;
				return true;
			case BodySpriteRegion.LEG_LEFT_UP:
				slot = attach = WorkerBodyRegionKey.L_Leg_Up;
				return true;
			case BodySpriteRegion.LEG_LEFT_DOWN:
				slot = attach = WorkerBodyRegionKey.L_Leg_Down;
				return true;
			case BodySpriteRegion.ARM_RIGHT_UP:
				slot = attach = WorkerBodyRegionKey.R_Arm_Up;
				return true;
			case BodySpriteRegion.ARM_RIGHT_DOWN:
				slot = attach = WorkerBodyRegionKey.R_Arm_Down;
				return true;
			case BodySpriteRegion.LEG_RIGHT_UP:
				slot = attach = WorkerBodyRegionKey.R_Leg_Up;
				return true;
			case BodySpriteRegion.LEG_RIGHT_DOWN:
				slot = attach = WorkerBodyRegionKey.R_Leg_Down;
				return true;
			case BodySpriteRegion.BODY:
				slot = attach = WorkerBodyRegionKey.Body;
				return true;
			case BodySpriteRegion.COAT_BACK:
				slot = attach = WorkerBodyRegionKey.Coat_Back;
				return true;
			case BodySpriteRegion.COAT_LEFT:
				slot = attach = WorkerBodyRegionKey.Coat_Left;
				return true;
			case BodySpriteRegion.COAT_RIGHT:
				slot = attach = WorkerBodyRegionKey.Coat_Right;
				return true;
			case BodySpriteRegion.HAND_LEFT:
				slot = attach = WorkerBodyRegionKey.L_Hand;
				return true;
			case BodySpriteRegion.HAND_RIGHT:
				slot = attach = WorkerBodyRegionKey.R_Hand;
				return true;
			}
			slot = attach = string.Empty;
			return false;
		}
	}

	public enum BasicSpriteRegion{
			EYE_DEFAULT, 
			EYE_CLOSED,
			MOUTH,
			EYEBROW,
			HAIR_FRONT,
			HAIR_REAR,
			EYE_PANIC,
			EYE_DEAD,
			MOUTH_BATTLE,
			MOUTH_PANIC,
			EYEBROW_BATTLE,
			EYEBROW_PANIC,
			HAIR_ATTACH
	}

	public static class WorkerBasicRegionKey {
		
		public static string 
			HairBack = "HairBack",
			Head = "Head",
			Mouth = "Mouth",
			Eye = "Eye",
			EyeClose = "EyeClose",
			HairFront = "HairFront",
			EyeBrow = "EyeBrow";
		/// <summary>
		/// Nine entries for thirteen enum values, with Eye listed three times and Head included, so
		/// this array cannot be indexed by BasicSpriteRegion.
		/// </summary>
		public static string[] keys = {
			WorkerBasicRegionKey.Eye,
			WorkerBasicRegionKey.EyeClose,
			WorkerBasicRegionKey.Mouth,
			WorkerBasicRegionKey.EyeBrow,
			WorkerBasicRegionKey.HairFront,
			WorkerBasicRegionKey.HairBack,
			WorkerBasicRegionKey.Eye,
			WorkerBasicRegionKey.Eye,
			WorkerBasicRegionKey.Head
		};

		/// <summary>
		/// Sets slot and attachment by region, and check all values that are correct
		/// </summary>
		/// <returns>Whether that data can be converted</returns>
		/// <param name="region">Sprite Region</param>
		/// <param name="slot">output slot key</param>
		/// <param name="attachment">output attachment key</param>
		public static bool GetKey(BasicSpriteRegion region, out string slot, out string attachment) {
			// Expression variants share the base part's keys: EYE_PANIC and EYE_DEAD both give
			// Eye/Eye, and MOUTH_BATTLE and MOUTH_PANIC both give Mouth/Mouth, so the variant
			// cannot be recovered from the keys.
			switch(region) {
			case BasicSpriteRegion.EYE_DEFAULT:
				slot = attachment = WorkerBasicRegionKey.Eye;
				return true;
			case BasicSpriteRegion.EYE_CLOSED:
				slot = attachment = WorkerBasicRegionKey.EyeClose;
				return true;
			case BasicSpriteRegion.MOUTH:
				slot = attachment = WorkerBasicRegionKey.Mouth;
				return true;
			case BasicSpriteRegion.EYEBROW:
				slot = attachment = WorkerBasicRegionKey.EyeBrow;
				return true;
			case BasicSpriteRegion.HAIR_FRONT:
				slot = attachment = WorkerBasicRegionKey.HairFront;
				return true;
			case BasicSpriteRegion.HAIR_REAR:
				slot = attachment = WorkerBasicRegionKey.HairBack;
				return true;
			case BasicSpriteRegion.EYE_PANIC:
				slot = attachment = WorkerBasicRegionKey.Eye;
				return true;
			case BasicSpriteRegion.EYE_DEAD:
				slot = attachment = WorkerBasicRegionKey.Eye;
				return true;
			case BasicSpriteRegion.MOUTH_BATTLE:
				slot = attachment = WorkerBasicRegionKey.Mouth;
				return true;
			case BasicSpriteRegion.MOUTH_PANIC:
				slot = attachment = WorkerBasicRegionKey.Mouth;
				return true;
			case BasicSpriteRegion.EYEBROW_BATTLE:
				slot = attachment = WorkerBasicRegionKey.EyeBrow;
				return true;
			case BasicSpriteRegion.EYEBROW_PANIC:
				slot = attachment = WorkerBasicRegionKey.EyeBrow;
				return true;
			// HAIR_ATTACH is the one success with an empty attachment, naming only the Head slot,
			// so a caller must not read an empty attachment as failure when the result is true.
			case BasicSpriteRegion.HAIR_ATTACH:
				slot = WorkerBasicRegionKey.Head;
				attachment = string.Empty;
				return true;
			}
			slot = attachment = string.Empty;
			return false;
		}
	}

	public static class WeaponRegionKey {
		public static string
			Left = "L Weapon",
			Right = "R Weapon",
			Mace = "Weapon_Mace",
			Knife = "ShortKnife",
			Axe = "Weapon_Axe",
			BowGun = "Weapon_BowGun",
			Spear = "Weapon_Spear",
			Rifle = "Weapon_Rifle",
			FistRight = "Weapon_Fist_Right",
			FistLeft = "Weapon_Fist_Left",
			Cannon = "Weapon_Cannon",
			Hammer = "Weapon_Hammer",
			Pistol = "Weopon_Pistol";

		/// <summary>
		/// Every mapped type goes into the "R Weapon" slot with its own attachment; FIST, for
		/// example, gives "R Weapon" and "Weapon_Fist_Right".
		/// </summary>
		public static bool GetKey(WeaponClassType type, out string slot, out string attachment) {
			switch(type) {
			case WeaponClassType.AXE:
				slot = WeaponRegionKey.Right;
				attachment = WeaponRegionKey.Axe;
				return true;
			case WeaponClassType.BOWGUN:
				slot = WeaponRegionKey.Right;
				attachment = WeaponRegionKey.BowGun;
				return true;
			case WeaponClassType.CANNON:
				slot = WeaponRegionKey.Right;
				attachment = WeaponRegionKey.Cannon;
				return true;
			case WeaponClassType.FIST:
				slot = WeaponRegionKey.Right;
				attachment = WeaponRegionKey.FistRight;
				return true;
			case WeaponClassType.HAMMER:
				slot = WeaponRegionKey.Right;
				attachment = WeaponRegionKey.Hammer;
				return true;
			case WeaponClassType.MACE:
				slot = WeaponRegionKey.Right;
				attachment = WeaponRegionKey.Mace;
				return true;
			case WeaponClassType.KNIFE:
				slot = WeaponRegionKey.Right;
				attachment = WeaponRegionKey.Knife;
				return true;
			case WeaponClassType.RIFLE:
				slot = WeaponRegionKey.Right;
				attachment = WeaponRegionKey.Rifle;
				return true;
			case WeaponClassType.SPEAR:
				slot = WeaponRegionKey.Right;
				attachment = WeaponRegionKey.Spear;
				return true;
			case WeaponClassType.PISTOL:
				slot = WeaponRegionKey.Right;
				attachment = WeaponRegionKey.Pistol;
				return true;
			// OFFICER fills both outputs with the pistol keys yet returns false. A caller that
			// checks only the result treats it as unmapped, while one that reads the outputs still
			// gets the pistol keys.
			case WeaponClassType.OFFICER:
				slot = WeaponRegionKey.Right;//* official can use only pistol
				attachment = WeaponRegionKey.Pistol;
				return false;
			}
			slot = string.Empty;
			attachment = string.Empty;
			return false;
		}
	}
}
