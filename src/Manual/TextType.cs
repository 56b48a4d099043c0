namespace Manual
{
    /// <summary>
    /// The kind of a manual text block, as its "type" attribute gives it: body text or a title.
    /// </summary>
    public enum TextType
    {
        TEXT,
        TITLE
    }
}
