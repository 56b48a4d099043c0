/*
 * Marks the left door closed when it collides with an object tagged SecurityHall.
 */
using UnityEngine;

public class LeftDoor : MonoBehaviour {
    public bool leftDoorOpen = true;

	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}

    void OnCollisionEnter2D(Collision2D col)
    {
        if (col.gameObject.tag == "SecurityHall")
        {
            // Logs the flag's value before it is cleared.
            Debug.Log("leftdoor" + leftDoorOpen);
            leftDoorOpen = false;
           
        }
    }

}
