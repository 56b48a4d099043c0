/*
 * The view of an officer: a WorkerUnit whose panic is the officers' own motion. memoObject is the
 * memo an officer carries, when its prefab gives one.
 */
using UnityEngine;

public class OfficerUnit : WorkerUnit
{
    public const string defaultAnimator = "Officer";

    public OfficerModel model;
    public SpriteRenderer memoObject;

    /// <summary>
    /// Call while the object is inactive (see WorkerUnit).
    /// </summary>
    public void Init(OfficerModel officer)
    {
        model = officer;
        Build(officer);
    }

    public override void SetPanic(bool panic)
    {
        base.SetPanic(panic);
        animController.SetOfficerPanic(panic);
    }
}
