/*
 * When the player enters this trigger, it restarts the elevator narrator's timer and copies the
 * player's current day into GlobalFunction. It also clears the open and once-only flags on the
 * slide door and both door scripts, so the door sequence can run again.
 */
using UnityEngine;

public class ResetSlide : MonoBehaviour {
    public SlideDoor slideDoor;
    public OpenRightDoor rightDoor;
    public OpenLeftDoor leftDoor;

    // Use this for initialization
    void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}

    void OnTriggerEnter2D(Collider2D coll)
    {
        if (coll.gameObject.tag == "Player")
        {

            ElevatorNarratior.time = 0.0f;
            GlobalFunction.currentDay = PlayerModel.instance.GetDay();

            slideDoor.leftDoorOpen = false;
            slideDoor.rightDoorOpen = false;
            slideDoor.onceCheck = false;

            // These two fields are static, so the reset reaches every SlideDoor at once.
            SlideDoor.leftDoorClose = false;
            SlideDoor.onceCheckGround = false;

            rightDoor.playerThroguh = false;
            rightDoor.checkOnce = false;

            leftDoor.openLeftDoor = false;
            leftDoor.closeRightDoor = false;
            leftDoor.onceCheck = false;

            GlobalFunction.finishWork = false;
        }
    }

}
