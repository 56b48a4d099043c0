/// <summary>
/// Holds the ChesedCoreScript passed to SetScript and exposes it read-only through Script.
/// </summary>
public class ChesedCoreAnim : CreatureAnimEventCalled {
	private ChesedCoreScript script;

	public ChesedCoreScript Script
	{
		get
		{
			return script;
		}
	}

	public void SetScript(ChesedCoreScript script)
	{
		this.script = script;
	}
}
