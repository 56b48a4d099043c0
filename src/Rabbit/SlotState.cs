namespace Rabbit
{
    /// <summary>
    /// A department's slot in the protocol window: selectable, shown but too low in level for a
    /// squad, or hidden because the department is not opened.
    /// </summary>
    public enum SlotState
    {
        ACTIVATED,
        NOTAVAILABLE,
        NOTOPENED
    }
}
