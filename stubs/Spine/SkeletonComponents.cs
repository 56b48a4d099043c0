// Stand-in for the Spine runtime: the engine components (Spine.Unity) that hold a skeleton and play
// it in the player loop. Nothing is drawn. A SkeletonDataAsset has no skeleton file: it gives an
// empty SkeletonData named after it that grows on demand (see Skeleton.cs); a component with no
// asset uses one named after its GameObject.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Spine.Unity
{
    public class SkeletonDataAsset : ScriptableObject
    {
        [NonSerialized] SkeletonData skeletonData;
        [NonSerialized] AnimationStateData stateData;

        internal SkeletonData GetSkeletonData(bool quiet)
        {
            if (skeletonData == null) skeletonData = new SkeletonData(name);
            return skeletonData;
        }
        internal AnimationStateData GetAnimationStateData()
        {
            if (stateData == null) stateData = new AnimationStateData(GetSkeletonData(true));
            return stateData;
        }
    }

    /// <summary>Holds a Skeleton built from skeletonDataAsset (Initialize, on Awake or on first use).</summary>
    public class SkeletonRenderer : MonoBehaviour
    {
        public SkeletonDataAsset skeletonDataAsset;
        [NonSerialized] public bool valid;
        [NonSerialized] public Skeleton skeleton;

        public Skeleton Skeleton { get { Initialize(false); return skeleton; } }

        /// <summary>Builds the skeleton (again when overwrite is true, or when none is built yet).</summary>
        public virtual void Initialize(bool overwrite)
        {
            if (valid && !overwrite) return;
            ClearState();
            if (skeletonDataAsset == null)
                skeletonDataAsset = (SkeletonDataAsset)ScriptableObject.CreateInstance(typeof(SkeletonDataAsset));
            if (string.IsNullOrEmpty(skeletonDataAsset.name)) skeletonDataAsset.name = gameObject != null ? gameObject.name : "skeleton";
            skeleton = new Skeleton(skeletonDataAsset.GetSkeletonData(false));
            skeleton.SetToSetupPose();
            skeleton.UpdateWorldTransform();
            valid = true;
        }
        internal virtual void ClearState() { skeleton = null; valid = false; }
        public virtual void Awake() => Initialize(false);
        public virtual void LateUpdate()
        {
            if (valid) skeleton.UpdateWorldTransform();
        }
    }

    /// <summary>A SkeletonRenderer with an AnimationState that Update advances by Time.deltaTime × timeScale.</summary>
    public class SkeletonAnimation : SkeletonRenderer
    {
        [SerializeField] protected string _animationName;
        public bool loop;
        internal float timeScale = 1f;
        [NonSerialized] internal AnimationState state;

        public AnimationState AnimationState { get { Initialize(false); return state; } }

        /// <summary>The track 0 animation. Setting it plays the animation (with <see cref="loop"/>) on track 0 unless it is
        /// already playing there with that loop; null or empty clears track 0.</summary>
        public string AnimationName
        {
            get { if (!valid) return _animationName; return state.GetCurrent(0)?.Animation.Name; }
            set
            {
                Initialize(false);
                _animationName = value;
                var current = state.GetCurrent(0);
                if (string.IsNullOrEmpty(value)) state.ClearTrack(0);
                else if (current == null || current.Animation.Name != value || current.Loop != loop) state.SetAnimation(0, value, loop);
            }
        }

        public override void Initialize(bool overwrite)
        {
            if (valid && !overwrite) return;
            base.Initialize(overwrite);
            state = new AnimationState(skeletonDataAsset.GetAnimationStateData());
            if (!string.IsNullOrEmpty(_animationName)) state.SetAnimation(0, _animationName, loop);
        }
        internal override void ClearState() { base.ClearState(); state?.ClearTracks(); }

        public virtual void Update() => Update(Time.deltaTime);
        public virtual void Update(float deltaTime)
        {
            if (!valid) return;
            deltaTime *= timeScale;
            skeleton.Update(deltaTime);
            state.Update(deltaTime);
            state.Apply(skeleton);
        }
    }

    /// <summary>A SkeletonRenderer posed by the GameObject's Animator (which has no states here): it only advances the skeleton's time.</summary>
    public class SkeletonAnimator : SkeletonRenderer
    {
        public virtual void Update()
        {
            if (valid) skeleton.Update(Time.deltaTime);
        }
    }

    /// <summary>The UI version of SkeletonAnimation: starts startingAnimation and advances its AnimationState in Update.</summary>
    public class SkeletonGraphic : UnityEngine.UI.MaskableGraphic
    {
        public SkeletonDataAsset skeletonDataAsset;
        internal string startingAnimation;
        internal bool startingLoop;
        internal float timeScale = 1f;
        [NonSerialized] Skeleton skeleton;
        [NonSerialized] AnimationState state;

        internal bool IsValid => skeleton != null;
        public Skeleton Skeleton { get { Initialize(false); return skeleton; } }
        public AnimationState AnimationState { get { Initialize(false); return state; } }

        protected override void Awake()
        {
            base.Awake();
            Initialize(false);
        }

        internal void Initialize(bool overwrite)
        {
            if (IsValid && !overwrite) return;
            if (skeletonDataAsset == null)
                skeletonDataAsset = (SkeletonDataAsset)ScriptableObject.CreateInstance(typeof(SkeletonDataAsset));
            if (string.IsNullOrEmpty(skeletonDataAsset.name)) skeletonDataAsset.name = gameObject != null ? gameObject.name : "skeleton";
            skeleton = new Skeleton(skeletonDataAsset.GetSkeletonData(false));
            state = new AnimationState(skeletonDataAsset.GetAnimationStateData());
            skeleton.SetToSetupPose();
            if (!string.IsNullOrEmpty(startingAnimation)) state.SetAnimation(0, startingAnimation, startingLoop);
        }
        public virtual void Update() => Update(Time.deltaTime);
        public virtual void Update(float deltaTime)
        {
            if (!IsValid) return;
            deltaTime *= timeScale;
            skeleton.Update(deltaTime);
            state.Update(deltaTime);
            state.Apply(skeleton);
        }
        public virtual void LateUpdate()
        {
            if (IsValid) skeleton.UpdateWorldTransform();
        }
    }

    /// <summary>Keeps its transform at a bone of skeletonRenderer (in the renderer's space) each LateUpdate.</summary>
    public class BoneFollower : MonoBehaviour
    {
        public SkeletonRenderer skeletonRenderer;
        internal string boneName;
        internal bool followBoneRotation = true;
        [NonSerialized] internal Bone bone;

        /// <summary>Follows the named bone; returns whether the renderer has a skeleton to find it in.</summary>
        public bool SetBone(string name)
        {
            boneName = name;
            bone = null;
            if (skeletonRenderer == null || skeletonRenderer.Skeleton == null) return false;
            bone = skeletonRenderer.Skeleton.FindBone(name);
            return bone != null;
        }

        public virtual void LateUpdate()
        {
            if (skeletonRenderer == null || string.IsNullOrEmpty(boneName)) return;
            if (bone == null || bone.Skeleton != skeletonRenderer.Skeleton) { if (!SetBone(boneName)) return; }
            var rt = skeletonRenderer.transform;
            bone.Skeleton.UpdateWorldTransform();
            var world = rt.TransformPoint(new Vector3(bone.WorldX, bone.WorldY, 0f));
            transform.position = world;
            if (followBoneRotation)
                transform.rotation = rt.rotation * Quaternion.Euler(0f, 0f, bone.WorldRotationX);
        }
    }

    /// <summary>Runs the constraints registered with it (SkeletonUtilityConstraint, in src) each LateUpdate.</summary>
    public class SkeletonUtility : MonoBehaviour
    {
        readonly List<SkeletonUtilityConstraint> constraints = new List<SkeletonUtilityConstraint>();
        public void RegisterConstraint(SkeletonUtilityConstraint constraint) { if (!constraints.Contains(constraint)) constraints.Add(constraint); }
        public void UnregisterConstraint(SkeletonUtilityConstraint constraint) => constraints.Remove(constraint);
        void LateUpdate() { foreach (var c in constraints.ToArray()) c.DoUpdate(); }
    }

    /// <summary>Names the bone of the parent SkeletonUtility's skeleton that its GameObject stands for.</summary>
    public class SkeletonUtilityBone : MonoBehaviour
    {
    }
}

namespace Spine.Unity.Modules
{
    /// <summary>Draws a range of a skeleton's slots with its own MeshRenderer (nothing is drawn here).</summary>
    [RequireComponent(typeof(MeshRenderer), typeof(MeshFilter))]
    public class SkeletonPartsRenderer : MonoBehaviour
    {
        MeshRenderer meshRenderer;
        public MeshRenderer MeshRenderer
        {
            get
            {
                if (meshRenderer == null) meshRenderer = GetComponent<MeshRenderer>();
                if (meshRenderer == null) meshRenderer = gameObject.AddComponent<MeshRenderer>();
                return meshRenderer;
            }
        }
    }
}
