/*
 * Marks a terrain scene object; its Start and Update hooks do nothing.
 */
using UnityEngine;

public class MapTerrain : MonoBehaviour
{
	// Start is called before the first frame update
	void Start()
	{

	}

	// Update is called once per frame
	void Update()
	{

	}
}
