/*
 * The 2D prototype's player: walks left and right on the horizontal axis, turning to face the way
 * it walks. playerMove says whether it moved this step; the background and aim scripts read it.
 */
using UnityEngine;

public class PlayerController : MonoBehaviour
{
    public float speed = 2f;

    public bool playerMove;

    public bool facingRight = true;

    void FixedUpdate()
    {
        float move = Input.GetAxis("Horizontal");
        playerMove = move != 0f;
        if (!playerMove)
        {
            return;
        }
        if ((move > 0f) != facingRight)
        {
            facingRight = !facingRight;
            Vector3 scale = transform.localScale;
            scale.x *= -1f;
            transform.localScale = scale;
        }
        transform.localPosition += new Vector3(move * speed * Time.deltaTime, 0f, 0f);
    }
}
