/*
 * Plays Spine animations on a SkeletonGraphic on the same object, in edit mode too. Each
 * UpdateAnimation variant ignores null or empty names, records the name in currentAnimation and
 * sets it on track 0. The one-argument version first resets to the setup pose and always loops,
 * and UpdateAnimationOnce never loops.
 */
using Spine.Unity;
using UnityEngine;

[ExecuteInEditMode]
[RequireComponent(typeof(SkeletonGraphic))]
public class SkeletonUIEvent : MonoBehaviour
{
    /// <summary>
    /// The second argument names the member that supplies the SkeletonDataAsset for the inspector's
    /// animation picker, here the property below.
    /// </summary>
    [SpineAnimation("", "skeletonDataAsset", true)]
    public string anim;   //스파인 애니메이션
    public bool loop = true;
    public string currentAnimation = string.Empty;
    /// <summary>
    /// Looked up with GetComponent on every access. RequireComponent makes sure the component is
    /// present.
    /// </summary>
    public SkeletonGraphic graphic
    {
        get
        {
            return this.gameObject.GetComponent<SkeletonGraphic>();
        }
    }

    public SkeletonDataAsset skeletonDataAsset
    {
        get
        {
            return graphic.skeletonDataAsset;
        }
    }

    public SkeletonDataAsset SkeletonDataAsset
    {
        get
        {
            return skeletonDataAsset;
        }
    }

    void Start()
    {

    }

    void Update()
    {

    }

    public void UpdateAnimation(string animation, bool loop)
    {
        if (!string.IsNullOrEmpty(animation))
        {
            currentAnimation = animation;
            graphic.AnimationState.SetAnimation(0, animation, loop);
        }
    }

    public void UpdateAnimation(string animation)
    {
        if (!string.IsNullOrEmpty(animation))
        {
            currentAnimation = animation;
            graphic.Skeleton.SetToSetupPose();
            graphic.AnimationState.SetAnimation(0, animation, true);
        }
    }

    public void UpdateAnimationOnce(string animation)
    {
        if (!string.IsNullOrEmpty(animation))
        {
            currentAnimation = animation;
            graphic.AnimationState.SetAnimation(0, animation, false);
        }
    }

    public void SetUpPos()
    {
        graphic.Skeleton.SetToSetupPose();
    }
}
