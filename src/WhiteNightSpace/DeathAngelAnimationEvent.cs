namespace WhiteNightSpace
{
    /// <summary>
    /// The numbers the white night's clips send to DeathAngelAnim.OnCalled.
    /// </summary>
    public enum DeathAngelAnimationEvent
    {
        SpecialPatternStart,
        AttackEnd,
        AttackStart,
        PatternAttack,
        CorpseHand,
        CorpseJump,
        CorpseExplode
    }
}
