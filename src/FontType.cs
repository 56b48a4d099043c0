/// <summary>
/// Font roles TITLE, SUBTITLE, CONTEXT and ANTIQUE, valued 0 to 3.
/// </summary>
public enum FontType
{
		TITLE,
		SUBTITLE,
		CONTEXT,
		ANTIQUE
}
