/*
 * Each physics step, this turns the object about z to point at the mouse, negating the angle when
 * the Player faces left.
 */
using UnityEngine;

public class RotateAngle : MonoBehaviour {

	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}

    void FixedUpdate()
    {
        Vector3 dir = transform.position;
        Vector3 mousePos = Input.mousePosition;
        // This is the camera-to-object depth, so the converted point lies in the object's plane.
        // For example, an object at z 0 with the camera at z -10 gives 10.
        mousePos.z = dir.z - Camera.main.transform.position.z;
        Vector3 target = Camera.main.ScreenToWorldPoint(mousePos);
        float dx = target.x - dir.x;
        float dy = target.y - dir.y;
        // Atan2 yields -180 to 180 degrees. For example, dx 1 and dy 1 give 45, which becomes -45
        // when the player faces left.
        float deg = Mathf.Atan2(dy, dx) * Mathf.Rad2Deg;
        // Looks up an object named Player every step; this throws if that object or its
        // PlayerController is absent.
        if (!(GameObject.Find("Player").GetComponent<PlayerController>().facingRight))
            deg *= -1;
        Debug.Log(deg);
        this.transform.rotation = Quaternion.Euler(0, 0, deg);
    }
}
