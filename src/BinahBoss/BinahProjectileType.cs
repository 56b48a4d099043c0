namespace BinahBoss
{
    public enum BinahProjectileType
    {
        THORN,
        COLUMN,
        BLACKTHORN,
        WAVE
    }
}
