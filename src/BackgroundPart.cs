/*
 * Moves a background sprite for parallax: on each late camera-update notice it pulls its Awake
 * position toward the camera by 1 − cameraDistance. At stage start it shows or hides its sprite
 * according to whether its sefira is activated. Movement pauses while BackgroundLayer.CurrentLayer
 * has positionUpdateEnabled off.
 */
using System.Collections.Generic;
using UnityEngine;

public class BackgroundPart : MonoBehaviour,IObserver
{
    public SefiraEnum sephira;
    protected int maskingId;
    /// <summary>
    /// World position captured in Awake, the anchor that all parallax offsets are measured from.
    /// </summary>
    private Vector3 basePosition;
    private bool blocked;

    [Range(0.0f,1.0f)]
    public float cameraDistance = 1f;
    private bool activated = true;
    /// <summary>
    /// -1 means there is no camera subscription, so OnDisable removes only a real one.
    /// </summary>
    private int noticeId = -1;

    // Use this for initialization
    public virtual void Awake()
    {
        basePosition = transform.position;
    }

    void Start()
    {
        ReadBase();
    }

    public void ReadBase()
    {
        blocked = false;
    }

    //### Notice Observer is working, plz don't destroy this Unity Code ###
    public void OnEnable()
    {
        Notice.instance.Observe(NoticeName.OnStageStart, this);
        noticeId = Notice.instance.Observe(NoticeName.OnLateUpdateCamera, new NoticeReciever(OnLateUpdateCamera));
    }

    public void OnDisable()
    {
        Notice.instance.Remove(NoticeName.OnStageStart, this);
        if (noticeId != -1)
        {
            Notice.instance.Remove(NoticeName.OnLateUpdateCamera, noticeId);
        }
        noticeId = -1;
    }

    private void OnLateUpdateCamera(params object[] param)
    {
        if (!activated) { return; }
        // A BackgroundLayer must exist, since CurrentLayer is read without a null check. blocked
        // records the pause so that ReadBase clears it on resume.
        if (!BackgroundLayer.CurrentLayer.positionUpdateEnabled)
        {
            if (!blocked)
            {
                blocked = true;
            }
            return;
        }
        if (blocked)
        {
            ReadBase();
        }
        
        Vector3 currentCam = Camera.main.transform.localPosition;
        
        // Example with cameraDistance 0.5, base x 10 and camera x 20: x becomes 15. A distance of
        // 1 keeps the sprite at base and 0 tracks the camera; z is kept.
        transform.position = new Vector3(
            basePosition.x + (currentCam.x - basePosition.x) * (1.0f - cameraDistance),
            basePosition.y + (currentCam.y - basePosition.y) * (1.0f - cameraDistance),
            transform.position.z);
    }

    //state changed.
    public void OnStageStart()
    {
        ReadBase();
        SpriteRenderer sprite;

        // DUMMY parts are always shown; for other parts, a missing sefira leaves the renderer as
        // it is.
        if(sephira == SefiraEnum.DUMMY)
        {
            sprite = GetComponent<SpriteRenderer>();
            activated = true;
            sprite.enabled = true;
            return;
        }

        Sefira sefira = SefiraManager.instance.GetSefira(sephira);

        if (sefira != null)
        {
            sprite = GetComponent<SpriteRenderer>();
            if (sefira.activated)
            {
                activated = true;
                sprite.enabled = true;
            }
            else
            {
                activated = true;
                sprite.enabled = false;
            }
        }
    }

    public void OnNotice(string name, params object[] param)
    {
        if (name == NoticeName.OnStageStart) { OnStageStart(); }
    }
}
