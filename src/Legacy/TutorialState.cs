namespace Legacy
{
    /// <summary>
    /// Where the old image tutorial stands: waiting for the stage, showing the interface images,
    /// showing the management images, done, or skipped because it was done before.
    /// </summary>
    public enum TutorialState
    {
        READY,
        PLAYING_UI,
        PLAYING_MANAGE,
        ENDED,
        SKIPPED
    }
}
