namespace WhiteNightSpace
{
    /// <summary>
    /// The groups of objects of the plague doctor's look that its stages switch on and off
    /// (PlagueDoctorSkeletonAnim.SetState).
    /// </summary>
    public enum PlagueDocAnimPart
    {
        WING_1,
        WING_2,
        WING_3,
        WING_4,
        EFFECT_PURPLE,
        HAT,
        EFFECT_GLOW,
        RING,
        HEAD_BEAK,
        COAT,
        ANGEL
    }
}
