/*
 * Dresses a head part for a dead worker: hair sprites, the panic mouth and eyebrow, and the dead
 * eye tinted with the worker's eye colour.
 */
using UnityEngine;

namespace DeadEffect;

public class HeadPartRenderer : WorkerPartRenderer
{
	public SpriteRenderer FrontHair;

	public SpriteRenderer RearHair;

	public SpriteRenderer Mouth;

	public SpriteRenderer Eye;

	public SpriteRenderer Eyebrow;

	public override void SetWorker(WorkerModel worker, bool flag = false)
	{
		FrontHair.sprite = worker.spriteData.FrontHair;
		RearHair.sprite = worker.spriteData.RearHair;
		Mouth.sprite = worker.spriteData.PanicMouth;
		Eye.sprite = worker.spriteData.EyeDead;
		Eyebrow.sprite = worker.spriteData.PanicEyeBrow;
		// Both hair layers take the worker's hair colour.
		Color color = (FrontHair.color = (RearHair.color = worker.spriteData.HairColor));
		Eye.color = worker.spriteData.EyeColor;
	}
}
