/*
 * Stun that scales movement to 1% for a given time, or for 10000 seconds by default unless
 * RemoveBuf is called.
 */
using UnityEngine;

public class StunBuf : UnitBuf
{
    public StunBuf()
    {
        type = UnitBufType.STUN;
        duplicateType = BufDuplicateType.ONLY_ONE;
        remainTime = 10000.0f;
    }

    public StunBuf(float time)
    {
        type = UnitBufType.STUN;
        duplicateType = BufDuplicateType.ONLY_ONE;
        remainTime = time;
    }

    public void RemoveBuf()
    {
        this.model.RemoveUnitBuf(this);
    }

    public override float MovementScale()
    {
        return 0.01f;
    }
}
