/*
 * Serializable record pairing a sprite with its path; the constructor always clears isCustom.
 */
using UnityEngine;

[System.Serializable]
public class SpriteInfo
{
	public string path;
	public bool isCustom;

	public Sprite sprite;

	public SpriteInfo( string path, Sprite sprite )
	{
		this.path = path;
		this.sprite = sprite;
		this.isCustom = false;
	}

}
