/*
 * Each frame this swaps two elevator button images based on the static ElevatorMover.currentState.
 * The go image shows for RMOVE or STOP, and the back image shows for UP or RSTOP. Any other state
 * leaves both images as they were.
 */
using UnityEngine;

public class GoBackImageChange : MonoBehaviour {
    public GameObject goImage;
    public GameObject backImage;
    public ElevatorMover elevatorState;

    // Use this for initialization
    void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
        if (ElevatorMover.currentState == ElevatorMover.STATE.RMOVE || ElevatorMover.currentState == ElevatorMover.STATE.STOP)
        {
            goImage.SetActive(true);
            backImage.SetActive(false);
        }
        else if (ElevatorMover.currentState == ElevatorMover.STATE.UP || ElevatorMover.currentState == ElevatorMover.STATE.RSTOP)
        {
            backImage.SetActive(true);
            goImage.SetActive(false);
        }
    }
}
