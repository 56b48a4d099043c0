/*
 * What one attack of a weapon does: the animation it plays and the hits it lands, in order.
 */
public class WeaponDamageInfo
{
    public string animationName;
    public DamageInfo[] dmgs;

    public WeaponDamageInfo(string animationName, DamageInfo[] dmgs)
    {
        this.animationName = animationName;
        this.dmgs = dmgs ?? new DamageInfo[0];
    }
}
