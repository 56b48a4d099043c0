/*
 * Sets the upper and lower leg sprites from the worker's armor, picking the left-side pair when
 * flag is true and the right-side pair otherwise.
 */
using UnityEngine;

namespace DeadEffect;

public class LegPartRenderer : WorkerPartRenderer
{
	public SpriteRenderer UpperLeg;

	public SpriteRenderer LowerLeg;

	public override void SetWorker(WorkerModel worker, bool flag = false)
	{
		UpperLeg.sprite = ((!flag) ? worker.spriteData.Armor.Leg_Right_Up : worker.spriteData.Armor.Leg_Left_Up);
		LowerLeg.sprite = ((!flag) ? worker.spriteData.Armor.Leg_Right_Down : worker.spriteData.Armor.Leg_Left_Down);
	}
}
