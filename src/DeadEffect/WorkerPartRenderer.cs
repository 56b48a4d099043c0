/*
 * Base for dead-effect body parts: subclasses fill their sprites in SetWorker and may override
 * SetState, which Start calls once.
 */
using UnityEngine;

namespace DeadEffect;

public class WorkerPartRenderer : MonoBehaviour
{
	public bool FixRotation = true;

	public virtual void SetWorker(WorkerModel worker, bool flag = false)
	{
	}

	public virtual void SetState()
	{
	}

	public virtual void Start()
	{
		SetState();
	}

	public virtual void Update()
	{
		// Each frame the part takes the negative of its parent's local z angle, so a parent turned
		// 30 degrees leaves the part at -30 and upright; skipped when FixRotation is off or there
		// is no parent.
		Transform parent = base.transform.parent;
		if (!(parent == null) && FixRotation)
		{
			Vector3 eulerAngles = parent.transform.localRotation.eulerAngles;
			eulerAngles.z = 0f - eulerAngles.z;
			base.transform.localRotation = Quaternion.Euler(eulerAngles);
		}
	}
}
