/// <summary>
/// Ego requirement kinds: level (0), then R, W, B and P.
/// </summary>
public enum EgoRequireType
{
		level,
		R,
		W,
		B,
		P
}
