/*
 * Flies a thrown item from a start transform to a movable target over journeyScaleTime seconds,
 * then snaps it onto the target, calls endEvent and destroys its own object. Nothing moves until
 * Init supplies the start, target, scale and callback.
 */
using UnityEngine;

public class ThrowScript : MonoBehaviour
{
    public delegate void ThrowEnded();
    public ThrowEnded endEvent;

    public ThrowItem throwed;
    public Transform startTransform;

    private MovableObjectNode targetMovable;
    
    private float elap;
    private bool shooted;
    public float gravitiy = -1f;

    public float forceMult = 1;
    
    public float journeyScaleTime = 1;

    public float startSpeed_y = 1;


    private Transform itemPos
    {
        get { return throwed.gameObject.transform; }
    }

    private Vector2 targetPos
    {
        // The target position is read every frame, so a moving target is followed horizontally.
        get { return targetMovable.GetCurrentViewPosition(); }
    }
    
    private Vector2 startPos
    {
        get { return startTransform.position; }
    }

    public void Init(Transform start, MovableObjectNode movable,
        float scale, ThrowEnded endEvent)
    {
        startTransform = start;
        targetMovable = movable;
        shooted = true;
        this.elap = 0f;
        this.endEvent = endEvent;
        throwed.gameObject.transform.localScale
            = new Vector3(scale, scale, 1);
    }

    public void Update()
    {
        if (!this.shooted)
        {
            return;
        }
        // This uses scaled delta time, so the throw pauses with the game.
        this.elap += Time.deltaTime;

        if (this.elap >= this.journeyScaleTime)
        {
            this.shooted = false;
            itemPos.position = targetPos;

            if (this.endEvent != null)
            {
                this.endEvent();
            }
            Destroy(this.gameObject);
            return;
        }
        float nextPosX = 0;
        float nextPosY = 0;

        //lerp
        nextPosX = Mathf.Lerp(startPos.x, targetPos.x, this.elap / this.journeyScaleTime);


        // Height is relative to the start only. With p = elap / journeyScaleTime, y rises by
        // startSpeed_y·p + 0.5·gravity·p², so the defaults give 0.5 at p = 1, and the final snap
        // then places the item on the target.
        nextPosY = startPos.y + startSpeed_y * (this.elap / this.journeyScaleTime)
           + ((0.5f * gravitiy) * Mathf.Pow(this.elap / this.journeyScaleTime, 2));

        itemPos.position = new Vector3(nextPosX, nextPosY, itemPos.position.z);
    }
}
