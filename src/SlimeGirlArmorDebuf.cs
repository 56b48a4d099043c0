/*
 * A three-second ONLY_ONE buf that scales the unit's movement by 0.3 through MovementScale; Init
 * resets the remaining time to the full three seconds.
 */
using UnityEngine;

public class SlimeGirlArmorDebuf : UnitBuf
{
    const float _remainTime = 3f;
    const float _movement = 0.3f;
    public SlimeGirlArmorDebuf()
    {
        duplicateType = BufDuplicateType.ONLY_ONE;
        type = UnitBufType.SLIMEGIRL_ARMOR_DEBUF;
        remainTime = _remainTime;
    }

    public override void Init(UnitModel model)
    {
        base.Init(model);
        remainTime = _remainTime;
    }

    public override float MovementScale()
    {
        return _movement;
    }
}
