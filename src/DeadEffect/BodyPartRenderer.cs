/*
 * Copies the worker's armor body sprite and three coat sprites onto this part's renderers. The
 * flag has no effect here, so both sides get the same sprites.
 */
using UnityEngine;

namespace DeadEffect;

public class BodyPartRenderer : WorkerPartRenderer
{
	public SpriteRenderer Body;

	public SpriteRenderer CoatLeft;

	public SpriteRenderer CoatRight;

	public SpriteRenderer CoatBack;

	public override void SetWorker(WorkerModel worker, bool flag = false)
	{
		Body.sprite = worker.spriteData.Armor.Body;
		CoatLeft.sprite = worker.spriteData.Armor.Coat_Left;
		CoatRight.sprite = worker.spriteData.Armor.Coat_Right;
		CoatBack.sprite = worker.spriteData.Armor.Coat_Back;
	}
}
