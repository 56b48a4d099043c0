/// <summary>
/// The kinds of full-screen effect; each has one overlay slot in UIEffectManager, indexed by this
/// value.
/// </summary>
public enum UIEffectType
{
    DISPLAY,
    FADE,
    FLASH
}
