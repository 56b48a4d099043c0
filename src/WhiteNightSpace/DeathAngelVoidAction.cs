namespace WhiteNightSpace
{
    /// <summary>
    /// What the white night does when its skill animation ends (DeathAngelAnim.StartWorkSkill).
    /// </summary>
    public delegate void DeathAngelVoidAction();
}
