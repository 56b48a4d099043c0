/*
 * Abstract bone constraint that, when enabled, caches its bone and the nearest parent
 * SkeletonUtility and registers itself there; disabling unregisters it.
 */
using UnityEngine;
using UnityEngine.Serialization;

namespace Spine.Unity {
	[RequireComponent(typeof(SkeletonUtilityBone)), ExecuteInEditMode]
	public abstract class SkeletonUtilityConstraint : MonoBehaviour {
		protected SkeletonUtilityBone utilBone;
		protected SkeletonUtility skeletonUtility;

		public abstract void DoUpdate ();

		protected virtual void OnEnable () {
			utilBone = GetComponent<SkeletonUtilityBone>();
			skeletonUtility = transform.GetComponentInParent<SkeletonUtility>();
			skeletonUtility.RegisterConstraint(this);
		}

		protected virtual void OnDisable () {
			// Unregisters from the utility cached in OnEnable, pairing with the earlier
			// RegisterConstraint call.
			skeletonUtility.UnregisterConstraint(this);
		}
	}
}
