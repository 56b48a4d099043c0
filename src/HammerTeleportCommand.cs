/*
 * Empty Unity component whose Start and Update do nothing.
 */
using UnityEngine;

public class HammerTeleportCommand : MonoBehaviour
{
    // Use this for initialization
    void Start()
    {
        
    }
	
	// Update is called once per frame
	void Update()
    {
		
	}
}
