/*
 * Flips the GlobalFunction.HomeLight flag each time a collider tagged Player2 enters this trigger.
 */
using UnityEngine;

public class LightOnOff : MonoBehaviour
{
	public bool goOut;
	// Use this for initialization
	void Start()
	{
	}

	void FixedUpdate()
	{

	}

    private void OnTriggerEnter2D(Collider2D coll)
    {
		if(coll.gameObject.tag == "Player2")
        {
			if(GlobalFunction.HomeLight)
				GlobalFunction.HomeLight = false;
			else
				GlobalFunction.HomeLight = true;
		}
    }
}
