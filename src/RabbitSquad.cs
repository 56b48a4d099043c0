/*
 * Holds one department's squad: its teams, plus the teleport data and sector name that ClearSquad
 * uses to undo the teleports and the tint.
 */
using System.Collections.Generic;
using UnityEngine;
using Rabbit;

public class RabbitSquad
{
	public RabbitSquad()
	{
		teams = new List<RabbitTeam>();
		shutdownNodes = new List<MapNode>();
	}

	public SefiraEnum sefira;

	public List<RabbitTeam> teams;

	public List<MapNode> shutdownNodes;

	public List<RabbitTeleportData> teleports = new List<RabbitTeleportData>();

	public string sector = string.Empty;

	public Timer clearCheckTimer = new Timer();
}
