/*
 * Serializable weapon-sprite data: portrait transform offsets, sprites with a position, and units
 * grouping several sprites. Each unit's GetCopy rebuilds its list through each sprite's GetCopy,
 * which copies the portrait transform too, so edits to a copy's list or portrait values leave the
 * source untouched while Sprite references stay shared.
 */
using System.Collections.Generic;
using UnityEngine;
namespace WorkerSprite
{
	[System.Serializable]
	public class UniqueWeaponSpritePortraitTransformInfo
	{
		public Vector3 localPosition = Vector3.zero;
		public Vector3 localRotation = Vector3.zero;
		public Vector3 localScale = Vector3.one;

		[HideInInspector]
		public int childIndex = -1;

		public UniqueWeaponSpritePortraitTransformInfo GetCopy()
		{
			return new UniqueWeaponSpritePortraitTransformInfo()
			{
				localPosition = localPosition,
				localRotation = localRotation,
				localScale = localScale,
				childIndex = childIndex
			};
		}
	}

	[System.Serializable]
	public class UniqueWeaponSprite
	{
		public Sprite sprite;
		public UniqueWeaponPos pos;

		[Header( "On Portarit Rendererd" )]
		public UniqueWeaponSpritePortraitTransformInfo portraitInfo;

		public UniqueWeaponSprite GetCopy()
		{
			// portraitInfo must be non-null, since its GetCopy is called here.
			return new UniqueWeaponSprite()
			{
				sprite = sprite,
				pos = pos,
				portraitInfo = portraitInfo.GetCopy()
			};
		}
	}

	[System.Serializable]
	public class UniqueWeaponSpriteUnit
	{
		public List<UniqueWeaponSprite> sprites;

		[Header( "May use Unique Sprite : likewise Inventory" )]
		[SerializeField]
		private Sprite _commonSprite;

		public Sprite CommonSprite
		{
			get
			{
				if( _commonSprite != null ) return _commonSprite;
				else return this.sprites[ 0 ].sprite;
			}
		}

		public string indexer = string.Empty;

		public UniqueWeaponSpriteUnit GetCopy()
		{
			UniqueWeaponSpriteUnit result = new UniqueWeaponSpriteUnit();

			result._commonSprite = this._commonSprite;
			// The random suffix gives the copy its own indexer, so "sword" becomes "sword_copy"
			// followed by a number from 0 up to int.MaxValue.
			result.indexer = this.indexer + "_copy" + UnityEngine.Random.Range( 0, int.MaxValue );
			result.sprites = new List<UniqueWeaponSprite>();
			foreach( UniqueWeaponSprite u in this.sprites )
			{
				result.sprites.Add( u.GetCopy() );
			}

			return result;
		}
	}


}
