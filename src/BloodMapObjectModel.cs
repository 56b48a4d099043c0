/*
 * A map object that also carries a sprite and a tint, white by default.
 */
using UnityEngine;

public class BloodMapObjectModel : MapObjectModel
{
    public Sprite bloodSprite;
    public Color color = Color.white;
}
