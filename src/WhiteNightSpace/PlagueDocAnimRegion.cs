namespace WhiteNightSpace
{
    /// <summary>
    /// The colour regions of the plague doctor's skeleton (PlagueDoctorSkeletonAnim).
    /// </summary>
    public enum PlagueDocAnimRegion
    {
        WING,
        HAT_COAT,
        HEAD_BEAK
    }
}
