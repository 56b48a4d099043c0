/*
 * Plain data bundle with one sprite for each body part, plus a targetSefira number.
 */
using UnityEngine;

/// <summary>
/// Serializable so that a field of this type on a component is saved and can be edited in the
/// inspector.
/// </summary>
[System.Serializable]
public class WorkerSpriteSet
{

    public int targetSefira;
    public Sprite Body;
    public Sprite LeftDownLeg;
    public Sprite LeftUpLeg;
    public Sprite RightDownLeg;
    public Sprite RightUpLeg;
    public Sprite LeftDownHand;
    public Sprite LeftUpHand;
    public Sprite RightDownHand;
    public Sprite RightUpHand;
    public Sprite Symbol;

    public WorkerSpriteSet()
    {

    }
}
