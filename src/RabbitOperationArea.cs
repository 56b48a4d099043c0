/*
 * Holds a team's summon node and the corridors it hunts, and a squad's teams share one list.
 */
using System.Collections.Generic;

public class RabbitOperationArea
{
	public MapNode summonNode;

	public List<PassageObjectModel> passages = new List<PassageObjectModel>();
}
