/// <summary>
/// Audio slider kinds, MASTER (0) and BGM (1).
/// </summary>
public enum AudioSliderType
{
		MASTER,
		BGM
}
