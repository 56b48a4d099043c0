/// <summary>
/// Data record for an agent title with a level, a name and stat values, where pos defaults to
/// "prefix" and rwbp to "A".
/// </summary>
public class AgentTitleTypeInfo {
	public int id;
	public int level;
	public string nameId;
	public string name;
	public int hp;
	public int mental;
	public int cubeSpeed;
	public int workProb;
	public int movementSpeed;
	public int attackSpeed;
	public string pos = "prefix";
	public string rwbp = "A";
}
