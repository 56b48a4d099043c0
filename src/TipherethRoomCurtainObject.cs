/*
 * Shows the curtain sprite until the TIPERERTH2 department is opened and hides it after. The check
 * runs when the object is enabled and again on every stage-start notice while it stays enabled.
 */
using UnityEngine;
using System.Collections.Generic;

public class TipherethRoomCurtainObject : MonoBehaviour, IObserver
{
    private SpriteRenderer r;

    void Awake()
    {
        r = GetComponent<SpriteRenderer>();
    }

    void OnEnable()
    {
        Notice.instance.Observe(NoticeName.OnStageStart, this);
        // Checking right away means the curtain is correct even if no stage-start notice arrives
        // after enabling.
        UpdateCurtain();
    }
    void OnDisable()
    {
        Notice.instance.Remove(NoticeName.OnStageStart, this);
    }

    private void UpdateCurtain()
    {
        if (SefiraManager.instance.IsOpened(SefiraEnum.TIPERERTH2))
        {
            r.enabled = false;
        }
        else
        {
            r.enabled = true;
        }
    }

    public void OnNotice(string notice, params object[] param)
    {
        UpdateCurtain();
    }
}
