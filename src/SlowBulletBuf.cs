/*
 * Timed slow that halves movement and attaches an effect to the holder's node for the time given
 * to the constructor.
 */
using UnityEngine;

public class SlowBulletBuf : UnitBuf
{
    private const string slowEffectSrc = "SlowEffect";
    private EffectInvoker slowEffect;

    public SlowBulletBuf(float time)
    {
        type = UnitBufType.SLOW_BULLET;
        duplicateType = BufDuplicateType.ONLY_ONE;
        remainTime = time;
    }

    public override void Init(UnitModel model)
    {
        base.Init(model);
        // The effect lifetime is read from remainTime at Init, so it matches the buf's duration.
        this.slowEffect = EffectInvoker.Invoker(slowEffectSrc, model.GetMovableNode(), remainTime, false);

        slowEffect.Attach();
    }

    public override float MovementScale()
    {
        return 0.5f;
    }

    public override void OnDestroy()
    {
        base.OnDestroy();
    }
}
