/*
 * The art of the containment rooms' displays: the damage flash of each damage type and the icon
 * and colour of each creature mood. The sprites are read from Resources on first use.
 */
using System.Collections.Generic;
using UnityEngine;

public class IsolateRoomUIData
{
    public const string damageSpriteSrc = "Sprites/IsolateRoom/Damage_";
    public const string feelingStateSpriteSrc = "Sprites/IsolateRoom/Feeling_";

    private Dictionary<RwbpType, Sprite> _damageSprites = new Dictionary<RwbpType, Sprite>();
    private Dictionary<CreatureFeelingState, Sprite> _feelingStateSprites = new Dictionary<CreatureFeelingState, Sprite>();

    public Sprite GetDamageSprite(RwbpType type)
    {
        Sprite sprite;
        if (!_damageSprites.TryGetValue(type, out sprite))
        {
            sprite = Resources.Load<Sprite>(damageSpriteSrc + type);
            _damageSprites.Add(type, sprite);
        }
        return sprite;
    }

    /// <summary>
    /// The icon and colour of a mood: green when good, yellow when normal, red when bad, white
    /// for none.
    /// </summary>
    public void GetFeelingStateData(CreatureFeelingState state, out Sprite sprite, out Color color)
    {
        if (!_feelingStateSprites.TryGetValue(state, out sprite))
        {
            sprite = Resources.Load<Sprite>(feelingStateSpriteSrc + state);
            _feelingStateSprites.Add(state, sprite);
        }
        switch (state)
        {
            case CreatureFeelingState.GOOD:
                color = new Color(0.2f, 0.9f, 0.4f);
                break;
            case CreatureFeelingState.NORM:
                color = new Color(1f, 0.85f, 0.2f);
                break;
            case CreatureFeelingState.BAD:
                color = new Color(0.9f, 0.2f, 0.2f);
                break;
            default:
                color = Color.white;
                break;
        }
    }
}
