/*
 * Puts another animator on a worker's puppet (the object with its Animator and skeleton) and
 * gives it back. The animators are named as in WorkerSpine.AnimatorName; each is read once from
 * Resources (its controller under animatorSrc, its skeleton under skeletonSrc) and kept. A
 * "unique face" animator draws the face itself, so the worker's own eyes, eyebrows and mouth are
 * hidden while it is on. The puppet's first animator and skeleton are the worker's own, restored
 * by ChangeAnimator().
 */
using System.Collections.Generic;
using Spine.Unity;
using UnityEngine;
using WorkerSpine;

public class WorkerAnimatorChanger : MonoBehaviour
{
    public const string animatorSrc = "Animator/Worker/";
    public const string skeletonSrc = "Spine/Worker/";

    private static Dictionary<string, WorkerSpineAnimatorData> _loaded = new Dictionary<string, WorkerSpineAnimatorData>();

    public Animator animator;
    public SkeletonRenderer skeleton;
    public WorkerSprite.WorkerSpriteSetter setter;

    private WorkerSpineAnimatorData _default;

    /// <summary>
    /// The animation state of a puppet played by a SkeletonAnimation; null for one posed by its
    /// Animator.
    /// </summary>
    public Spine.AnimationState state
    {
        get
        {
            SkeletonAnimation animation = skeleton as SkeletonAnimation;
            return animation == null ? null : animation.AnimationState;
        }
    }

    void Awake()
    {
        if (animator == null)
        {
            animator = GetComponent<Animator>();
        }
        if (skeleton == null)
        {
            skeleton = GetComponent<SkeletonRenderer>();
        }
        _default = WorkerSpineAnimatorData.MakeDefault(animator.runtimeAnimatorController, skeleton == null ? null : skeleton.skeletonDataAsset);
    }

    /// <summary>
    /// Gives the worker back its own animator and face.
    /// </summary>
    public void ChangeAnimator()
    {
        Apply(_default, false);
        ShowFace(true);
    }

    /// <summary>
    /// Puts the animator name on. keepSkeleton: only the controller changes and the worker's own
    /// skeleton stays; otherwise the animator's skeleton is put on and dressed in the worker's look.
    /// </summary>
    public void ChangeAnimator(string name, bool keepSkeleton = false)
    {
        if (string.IsNullOrEmpty(name))
        {
            ChangeAnimator();
            return;
        }
        Apply(GetData(name), keepSkeleton);
        ShowFace(true);
    }

    public void ChangeAnimatorWithUniqueFace(string name, bool keepSkeleton)
    {
        ChangeAnimator(name, keepSkeleton);
        ShowFace(false);
    }

    private static WorkerSpineAnimatorData GetData(string name)
    {
        WorkerSpineAnimatorData data;
        if (!_loaded.TryGetValue(name, out data))
        {
            data = new WorkerSpineAnimatorData(_loaded.Count, name, animatorSrc + name, skeletonSrc + name);
            data.LoadData();
            _loaded.Add(name, data);
        }
        return data;
    }

    private void Apply(WorkerSpineAnimatorData data, bool keepSkeleton)
    {
        if (data == null)
        {
            return;
        }
        if (data.animator != null)
        {
            animator.runtimeAnimatorController = data.animator;
        }
        else
        {
            Debug.LogError("[Worker] no animator " + data.name);
        }
        if (keepSkeleton || skeleton == null || data.skeletonData == null || skeleton.skeletonDataAsset == data.skeletonData)
        {
            return;
        }
        skeleton.skeletonDataAsset = data.skeletonData;
        skeleton.Initialize(true);
        if (setter != null)
        {
            setter.Reskin();
        }
    }

    private void ShowFace(bool show)
    {
        if (setter == null || setter.EyeRenderer == null)
        {
            return;
        }
        setter.EyeRenderer.enabled = show;
        setter.EyebrowRenderer.enabled = show;
        setter.MouthRenderer.enabled = show;
    }
}
