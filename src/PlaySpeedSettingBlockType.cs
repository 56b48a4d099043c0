/// <summary>
/// Play speed block types, DEFAULT (0) to DUMMYFORLAST (4).
/// </summary>
public enum PlaySpeedSettingBlockType
{
		DEFAULT,
		BINAHBOSS,
		CHOKHMAHBOSS,
		WHITENIGHT,
		DUMMYFORLAST
}
