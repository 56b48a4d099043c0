/*
 * Serializable color preset with an integer id and name, defaulting to white.
 */
using UnityEngine;
namespace WorkerSpine
{
	[System.Serializable]
	public class WorkerColorPreset
	{
		public int id;

		public Color color = Color.white;
		public string name = string.Empty;
	}
}
