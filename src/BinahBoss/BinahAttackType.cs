namespace BinahBoss
{
    /// <summary>
    /// The core's attacks; the value is the animator's AttackType (0 is no attack).
    /// </summary>
    public enum BinahAttackType
    {
        FIRST_BLADE = 1,
        SECOND_BLACKTHORN = 2,
        THIRD_COLUMN = 3,
        FOURTH_EIGHTCOLUMN = 4
    }
}
