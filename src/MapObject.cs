/*
 * Attaches a MapObjectModel to a scene object; Start and Update are empty.
 */
using UnityEngine;

public class MapObject : MonoBehaviour
{
	public MapObjectModel model;
	// Start is called before the first frame update
	void Start()
	{

	}

	// Update is called once per frame
	void Update()
	{

	}
}
