namespace WorkerSprite
{
    /// <summary>
    /// Weapon kinds. A weapon sprite entry belongs to the class given by its id / 100, so the order
    /// here is the numbering of the weapon data.
    /// </summary>
    public enum WeaponClassType
    {
        FIST,
        KNIFE,
        MACE,
        AXE,
        HAMMER,
        SPEAR,
        BOWGUN,
        RIFLE,
        PISTOL,
        CANNON,
        OFFICER
    }
}
