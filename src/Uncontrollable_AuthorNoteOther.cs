/*
 * Holds a worker under the AuthorNote creature's influence who is not the attacker, along with the
 * sprite id and face numbers for that role. Each tick it only moves the worker back when they are
 * off every passage with no command. On death or removal it destroys any balloon and effect object
 * it holds.
 */
using System;
using UnityEngine;

public class Uncontrollable_AuthorNoteOther : UncontrollableAction
{
    /// <summary>
    /// Path prefix for the sacrifice face sprites.
    /// </summary>
    public const string faceDir = "Sprites/Agent/OtherFace/Sacrifice/face_sacrifice_";
    private WorkerModel model;
    private AuthorNote note;
    private AuthorNoteWorkerBalloon balloon;
    public int spriteId;
    private GameObject effectObject;
    public int[] faceList = new int[] { 5, 6, 3, 0 };

    public Uncontrollable_AuthorNoteOther(WorkerModel model, AuthorNote note , int spriteId)
    {
        this.model = model;
        this.note = note;
        this.spriteId = spriteId;
    }

    public override void Init()
    {
        base.Init();
        WorkerUnit unit = model.GetWorkerUnit();
    }

    public override void OnDestroy()
    {
        base.OnDestroy();
        RemoveBalloon();
    }

    public override void OnDie()
    {
        base.OnDie();
        RemoveBalloon();
    }

    private void RemoveBalloon()
    {
        // Each object is nulled once its Destroy call succeeds, so OnDie followed by OnDestroy
        // does not destroy it again.
        if (balloon != null)
        {
            try
            {
                UnityEngine.Object.Destroy(balloon.gameObject);
                balloon = null;
            }
            catch (Exception e)
            {
                Debug.LogError("cannot destroy AuthorNoteBalloon2");
            }
        }

        if (effectObject != null)
        {
            try
            {
                UnityEngine.Object.Destroy(effectObject);
                effectObject = null;

            }
            catch (Exception e)
            {
                Debug.Log("cannot destroy effectObject");
            }
        }
    }

    public override void Execute()
    {
        base.Execute();
        // A worker outside every passage and without a command would otherwise stand still, so
        // they are moved back onto the map.
        if(model.GetMovableNode().GetPassage() == null && model.GetCurrentCommand() == null)
        {
            model.MoveFromNullPassage();
        }
    }
}
