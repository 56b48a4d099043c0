/*
 * Slides this object along local x while the player moves: to the right when the player faces
 * right, and to the left otherwise.
 */
using UnityEngine;

public class BackGroundMove : MonoBehaviour {
    public GameObject player;
    public PlayerController playerCon;

    private void Start()
    {
    }

    void FixedUpdate () {
        if (playerCon.playerMove && playerCon.facingRight)
        {
            // The object moves 0.02 per fixed step, which is one unit per second with a 0.02 s
            // step.
            transform.localPosition = new Vector3(transform.localPosition.x + 0.02f, transform.localPosition.y, transform.localPosition.z);
        }
        else if (playerCon.playerMove && !playerCon.facingRight)
        {
            transform.localPosition = new Vector3(transform.localPosition.x - 0.02f, transform.localPosition.y, transform.localPosition.z);

        }
    }
}
