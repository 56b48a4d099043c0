/*
 * Fills an arm's renderers from the worker's armor sprites, taking the left-side set when flag is
 * true and the right-side set otherwise.
 */
using UnityEngine;

namespace DeadEffect;

public class ArmPartRenderer : WorkerPartRenderer
{
	public SpriteRenderer UpperArm;

	public SpriteRenderer LowerArm;

	public SpriteRenderer Hand;

	public Sprite LeftHandSprite;

	public override void SetWorker(WorkerModel worker, bool flag = false)
	{
		// Hand is only replaced for the left arm; otherwise it keeps the sprite it was given.
		if (flag)
		{
			Hand.sprite = LeftHandSprite;
		}
		// UpperArm may be left unassigned, but LowerArm must be set.
		if (UpperArm != null)
		{
			SpriteRenderer upperArm = UpperArm;
			Sprite sprite = (UpperArm.sprite = (flag ? worker.spriteData.Armor.Arm_Left_Up : worker.spriteData.Armor.Arm_Right_Up));
			upperArm.sprite = sprite;
		}
		LowerArm.sprite = ((!flag) ? worker.spriteData.Armor.Arm_Right_Down : worker.spriteData.Armor.Arm_Left_Down);
	}
}
