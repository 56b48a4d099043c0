/// <summary>
/// Custom sprite slots for agent hair and agent face.
/// </summary>
public enum CustomSpriteType
{
		AGENT_HAIR,
		AGENT_FACE
}
