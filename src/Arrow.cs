/*
 * Tutorial pointer that places itself at a local position and rotates to face one of four
 * directions. Init stores both values and applies them. The Direction and Position setters only
 * store values, so the transform changes only through Init.
 */
using UnityEngine;

public class Arrow : MonoBehaviour 
{
    private ArrowDirection dir;
    private Vector2 pos;
    public ArrowDirection Direction
    {
        get { return dir; }
        set { dir = value; }
    }
    public Vector2 Position
    {
        get { return pos; }
        set { pos = value; }
    }
    public bool IsActive
    {
        get { return gameObject.activeSelf; }
    }
    public void SetActive(bool isActive)
    {
        gameObject.SetActive(isActive);
    }

    public void Init(ArrowDirection dir, Vector2 pos)
    {
        this.dir = dir;
        this.pos = pos;
        SetPos();
        SetDir();
    }

    private void SetPos()
    {
        Vector2 tmpPos = gameObject.transform.localPosition;
        if (tmpPos != pos)
            gameObject.transform.localPosition = pos;
    }
    private void SetDir()
    {
        // Rotation about z in degrees: RIGHT 0, UP 90, LEFT 180, DOWN 270. Any other value leaves
        // 0, the same as RIGHT.
        float angle = 0f;
        switch (dir)
        {
            case ArrowDirection.RIGHT:
                angle = 0f;
                break;
            case ArrowDirection.LEFT:
                angle = 180f;
                break;
            case ArrowDirection.UP:
                angle = 90f;
                break;
            case ArrowDirection.DOWN:
                angle = 270f;
                break;
            default:
                break;
        }
        Vector3 tmpDir = new Vector3(0, 0, angle);
        gameObject.transform.rotation = Quaternion.Euler(tmpDir);
    }
}
