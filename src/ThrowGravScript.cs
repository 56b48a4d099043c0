/*
 * Throws a multi-part sprite along a gravity arc in local space, spinning it randomly until it
 * nears the ground and then turning it to a resting angle. Shoot sets up the parts, start point,
 * random force, spin direction and scale. FixedUpdate moves the object from real elapsed time, and
 * GroundCheck starts the resting turn once and ends the flight after the object passes below
 * groundPos.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One visual part of a thrown object; setActive decides whether Shoot shows it.
/// </summary>
[System.Serializable]
public class ThrowItem
{
    public Sprite sprite;
    public GameObject gameObject;
    public bool setActive = true;
    [HideInInspector]
    public SpriteRenderer renderer
    {
        get { return gameObject.GetComponent<SpriteRenderer>(); }
    }
}
public class ThrowGravScript : MonoBehaviour
{
    public ThrowItem Up;
    public ThrowItem Mid;
    public ThrowItem Low;
    public ThrowItem Attach;

    public Vector2 startMin;
    public Vector2 startMax;

    private float startTime;
    private bool shooted = false;

    private bool fix = false;
    private Vector2 force;
    private Vector2 startPos;

    public float gravitiy = -1f;

    private bool clockWise = true;

    public float groundPos = -2;
    public float fixRotMin = -71;
    public float fixRotMax = 107;
    public float forceMult = 1;
    private float scale = 1;
    private float factor
    {
        get
        {
            if (clockWise)
            {
                return 1.0f;
            }
            return -1.0f;
        }
    }


    // Use this for initialization
    void Start()
    {


    }

    public void ShootRandomly()
    {
        // Resets flight, pose and position so each throw starts from the local origin, then throws
        // toward ground −5 at quarter scale.
        shooted = false;
        transform.localRotation = Quaternion.identity;
        transform.localPosition = Vector3.zero;
        fix = false;
        Shoot(-5, 0.25f);
    }
    public void SetSprite(Sprite up, Sprite mid, Sprite attach)
    {
        Up.renderer.sprite = up;
        Mid.renderer.sprite = mid;
        // Low is not changed here, and Attach keeps its sprite when null is passed.
        if (attach != null)
            Attach.renderer.sprite = attach;
    }

    private Vector2 GenForce()
    {
        return new Vector2(Random.Range(startMin.x, startMax.x),
            Random.Range(startMin.y, startMax.y));
    }

    private float Power(float val)
    {
        return val * val;
    }

    public void Shoot(float ground, float scaleFactor)
    {
        Up.gameObject.SetActive(Up.setActive);
        Mid.gameObject.SetActive(Mid.setActive);
        Low.gameObject.SetActive(Low.setActive);
        Attach.gameObject.SetActive(Attach.setActive);

        groundPos = ground;
        shooted = true;
        startPos = transform.localPosition;
        force = GenForce() * forceMult;
        startTime = Time.realtimeSinceStartup;
        // The integer overload of Random.Range excludes the upper bound, so this is 0 or 1: an
        // even chance of either spin direction.
        clockWise = Random.Range(0, 2) == 0 ? true : false;

        scale                                  = scaleFactor;
        transform.localScale                   = new Vector3(scale, scale, transform.localScale.z);
    }

    void FixedUpdate()
    {
        if (shooted)
        {
            // Real time is unaffected by time scale. For example, force (1, 2), gravity −1 and 2
            // seconds give x = 2 and y = 4 − 2 = 2 from the start point.
            float elapsed = Time.realtimeSinceStartup - startTime;

            float x = force.x * elapsed;
            float y = (force.y * elapsed) +
                (0.5f * gravitiy * this.Power(elapsed));

            transform.localPosition = new Vector3(
                    startPos.x + x,
                    startPos.y + y,
                    transform.localPosition.z
                );
            if (fix == false)
            {
                transform.Rotate(0, 0, factor * Random.Range(0f, 5f));
            }
            if (GroundCheck())
                shooted = false;

        }
    }

    bool GroundCheck()
    {
        Vector3 pos = transform.localPosition;
        // The 0.1 margin starts the resting rotation just before landing. Setting fix also stops
        // the random spin and keeps FixRot from running twice.
        if (pos.y <= groundPos + 0.1f && fix == false)
        {
            fix = true;
            FixRot();
        }
        if (transform.localPosition.y < groundPos)
        {
            return true;
        }
        return false;
    }

    IEnumerator ForceRot(float val)
    {
        const int loop = 10;
        // Splits the gap between the target and the current Euler z into 10 steps, 0.02 s apart.
        // For example, from 30 to −71 it turns −10.1 per step.
        float interpe = val - transform.localRotation.eulerAngles.z;
        float unit = interpe / loop;
        int i = 0;
        while (true)
        {
            transform.Rotate(0, 0, unit);
            ++i;
            if (i >= loop)
                break;
            yield return new WaitForSeconds(0.02f);
        }
    }
    public void FixRot()
    {
        // This branches on the sign of the quaternion's z component, not on the Euler angle.
        if (transform.localRotation.z < 0.0f)
        {
            StartCoroutine(ForceRot(fixRotMax));
        }
        else
        {
            StartCoroutine(ForceRot(fixRotMin));
        }
    }
}
