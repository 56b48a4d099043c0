namespace GlobalBullet
{
    /// <summary>
    /// The manager's bullets. The four resist bullets stay consecutive in R, W, B, P order, because
    /// GlobalBulletEffect turns them into damage colours by their offset from RESIST_R.
    /// </summary>
    public enum GlobalBulletType
    {
        NONE,
        RECOVER_HP,
        RECOVER_MENTAL,
        RESIST_R,
        RESIST_W,
        RESIST_B,
        RESIST_P,
        SLOW,
        EXCUTE
    }
}
