/*
 * Holds one worker's animator controller and Spine skeleton asset, both resolved from resource
 * paths. The constructors only record ids and paths, and nothing is loaded until LoadData runs.
 * MakeDefault instead wraps assets the caller already holds, so it is ready at once.
 */
using Spine.Unity;

namespace WorkerSpine
{
    public class WorkerSpineAnimatorData
    {
        public int id = -1;
        public string name = "Not Initialized";
        public string animatorSrc = string.Empty;
        public string skeletonSrc = string.Empty;
        public UnityEngine.RuntimeAnimatorController animator;
        public SkeletonDataAsset skeletonData;
        /// <summary>
        /// Set by LoadData or MakeDefault, and never reset afterwards.
        /// </summary>
        private bool _isLoaded = false;
        public WorkerSpineAnimatorData()
        {
        }

        public WorkerSpineAnimatorData(int id, string name)
        {
            this.id=id;
            this.name= name;
        }
        public WorkerSpineAnimatorData(int id, string name, string animatorSrc, string skeletonSrc)
        {
            this.id = id;
            this.name = name;
            this.animatorSrc = animatorSrc;
            this.skeletonSrc=skeletonSrc;

        }

        public bool IsLoaded { get { return _isLoaded; } }

        public void LoadData()
        {
            // The flag is raised before loading, so it only means a load was attempted.
            // Resources.Load returns null for a missing path, and IsLoaded still reads true.
            _isLoaded = true;
            animator = UnityEngine.Resources.Load<UnityEngine.RuntimeAnimatorController>(animatorSrc);
            skeletonData = UnityEngine.Resources.Load<SkeletonDataAsset>(skeletonSrc);
        }

        public static WorkerSpineAnimatorData MakeDefault(UnityEngine.RuntimeAnimatorController animator, SkeletonDataAsset dataAsset)
        {
            // An id of -1 matches the field's uninitialized default, so id alone cannot tell a
            // default from an unset entry.
            var data = new WorkerSpineAnimatorData() { animator = animator, skeletonData = dataAsset, name = "Default", id = -1};
            data._isLoaded = true;
            return data;
        }
    }
}
