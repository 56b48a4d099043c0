/// <summary>
/// Fourteen EGOgift attach regions, from HEAD (0) to LEFTHAND (13).
/// </summary>
public enum EGOgiftAttachRegion
{
		HEAD,
		EYE,
		MOUTH,
		HAIR,
		RIGHTHAND,
		BODY_UP,
		RIBBORN,
		RIGHTCHEEK,
		FACE,
		BACK,
		HEADBACK,
		BACK2,
		MASK,
		LEFTHAND
}
