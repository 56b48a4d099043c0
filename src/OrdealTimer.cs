/// <summary>
/// Holds one whole-number time value each for the dawn, noon and dusk waves.
/// </summary>
public class OrdealTimer
{
	public int dawnTime;
	public int noonTime;
	public int duskTime;
}
