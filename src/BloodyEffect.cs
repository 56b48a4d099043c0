/*
 * A screen effect module whose update only runs the base sequence frame stepping.
 */
using UnityEngine;

public class BloodyEffect : ScreenEffectModule
{
    public override void Update()
    {
        base.Update();
    }
}
