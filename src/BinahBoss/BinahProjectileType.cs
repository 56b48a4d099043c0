namespace BinahBoss
{
    public enum BinahProjectileType
    {
        THORN,
        COLUMN,
        WAVE,
        BLACKTHORN = THORN     // the black thorn (BlackThron) throws the thorns whose look GetProjectileSrc loads
    }
}
