namespace GeburahBoss
{
    /// <summary>
    /// The weapons the Geburah core throws.
    /// </summary>
    public enum ProjectileType
    {
        BLOODYTREE,
        LONGBIRD,
        ORCHESTRA,
        NULLTHING,
        MAGICALGIRL
    }
}
