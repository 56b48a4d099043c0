/*
 * Drives a boss bird's gut that stretches horizontally from a start point toward a target, bites,
 * and retracts. `Init` must run first, because it sets the length that maps to a scale of 1.
 * `Shoot` records the offset to the target and starts a timer. `FixedUpdate` then moves the end
 * point along the timer's progress, and `Update` re-centres and stretches the gut sprite between
 * the two points.
 */
using UnityEngine;

public class BossBirdGutScript : MonoBehaviour
{
    public GameObject rootObject;
    public Transform startPos;
    public Transform endPos;
    public Transform gut;

    public Animator Mouth;
    public float startDist = 12.0f;

    [Range(0.01f, 0.99f)]
    public float shootingStdPos = 0.5f;

    private float rootScale;
    private float defaultScaleFactor = 1.0f;

    private bool halfArrived = false;

    public delegate void HalfEvent();
    private HalfEvent halfEvent;

    private Timer gutTimer = new Timer();
    private bool shoot = false;
    private Vector3 destPos;
    private Vector3 destDist;

    float invertStd { get { return 1.0f - shootingStdPos; } }
    public void Init()
    {
        halfArrived = false;
        shoot = false;
        rootScale =  base.gameObject.transform.localScale.x;
        defaultScaleFactor = startDist;
        // Collapses the gut to zero length until the first Shoot.
        endPos.transform.position = startPos.transform.position;
        rootObject.SetActive(false);
    }

    public void SetActive(bool state)
    {
        rootObject.SetActive(state);
    }

    float GetFactor(float dist)
    {
        return dist / defaultScaleFactor;
    }

    void Update()
    {
        SetScale();
    }

    public void SetHalfArrived(HalfEvent h)
    {
        halfEvent = h;
    }

    void FixedUpdate()
    {
        if(gutTimer.started)
        {
            SetRate(gutTimer.elapsed, gutTimer.maxTime);
            if (gutTimer.RunTimer())
            {
                SetActive(false);
                shoot = false;
            }
        }
    }

    void  SetRate(float current, float total)
    {
        float rate = current / total;
        float destRate = 1.0f;
        if (rate < shootingStdPos)
        {
            // This simplifies to rate / shootingStdPos, so the gut extends from 0 to full reach;
            // with std 0.5, rate 0.25 gives 0.5.
            destRate = 1.0f - Mathf.Lerp(0.0f, 1.0f, 1.0f - rate / shootingStdPos);
        }
        else
        {
            if(halfArrived == false)
            {
                // The flag makes the bite callback and animation trigger fire once per Shoot, on
                // the first step at or past the threshold.
                halfArrived = true;
                OnHalfArrived();
            }
            // This retracts linearly from full reach back to 0; with std 0.5, rate 0.75 gives 0.5.
            destRate = Mathf.Lerp(0.0f, 1.0f, 1.0f - (rate - shootingStdPos) / invertStd);
        }
        Vector3 destVec;
        // Only the x offset to the target is applied, so the gut stays level with the start point.
        destVec = new Vector3(startPos.position.x + destDist.x * destRate, startPos.position.y, startPos.position.z);
        endPos.transform.position = destVec;
    }

    void SetScale()
    {
        float distX;
        distX = endPos.localPosition.x - startPos.localPosition.x;
        float factor = GetFactor(distX);
        // The gut is placed at the midpoint and scaled by length over startDist; with startDist 12
        // and distX 6, it sits at local x 3 with x-scale 0.5.
        float defaultPosX = distX / 2.0f;
        gut.transform.localPosition = new Vector3(defaultPosX, gut.transform.localPosition.y, gut.transform.localPosition.z);
        gut.transform.localScale = new Vector3(factor, 1, 1);
    }

    public void OnHalfArrived()
    {
        if (halfEvent != null)
            halfEvent();

        Mouth.SetTrigger("Bite");
    }

    public void Shoot(Vector3 globalPosition, float duration)
    {
        destPos = globalPosition;
        destDist = globalPosition - startPos.transform.position;
        shoot = true;
        halfArrived = false;
        SetActive(true);
        gutTimer.StartTimer(duration);
        gut.transform.position = startPos.transform.position;
    }
}
