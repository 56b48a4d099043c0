/*
 * A unit buff of type FIXERWHITE_CLOUD that halves movement speed for half a second and uses
 * ONLY_ONE duplicate handling.
 */
using UnityEngine;

public class FixerWhiteCloudDebuf : UnitBuf
{
    const float speedFactor = 0.5f;
    const float remain = 0.5f;

    public FixerWhiteCloudDebuf() : base()
    {
        this.remainTime = remain;
        this.duplicateType = BufDuplicateType.ONLY_ONE;
        this.type = UnitBufType.FIXERWHITE_CLOUD;
    }

    public override void Init(UnitModel model)
    {
        base.Init(model);
        // Set again after base.Init so the buff lasts remain seconds whether or not the base call
        // changes remainTime.
        this.remainTime = remain;
    }

    public override float MovementScale()
    {
        return speedFactor;
    }
}
