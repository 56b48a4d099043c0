/*
 * Left on a unit that survives the villain's laser (MagicalGirlLaser_Villain): it moves at half
 * speed for a few seconds. A new hit starts the time again.
 */
public class MagicalGirlLaser_VillainDebuf : UnitBuf
{
    private const float debufTime = 3f;
    private const float movementFactor = 0.5f;

    public MagicalGirlLaser_VillainDebuf()
    {
        duplicateType = BufDuplicateType.ONLY_ONE;
        remainTime = debufTime;
    }

    public override float MovementScale()
    {
        return movementFactor;
    }
}
