/// <summary>
/// Pause call sources, NONE (0) through TUTORIAL (7).
/// </summary>
public enum PAUSECALL
{
		NONE,
		MANAUL,
		STOPGAME,
		ESCAPE,
		OBSERVE,
		ROULETTE,
		INGAMEEFFECT,
		TUTORIAL
}
