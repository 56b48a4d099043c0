/*
 * Reports a movement scale of 0 for a remainTime drawn between 1 and 2 when Init runs.
 */
using UnityEngine;

public class FixerPaleSlowBuf : UnitBuf
{
	private const float _movementScale = 0f;

	private const float _remainMin = 1f;

	private const float _remainMax = 2f;

	private static float remain => Random.Range(1f, 2f);

	public FixerPaleSlowBuf()
	{
		duplicateType = BufDuplicateType.ONLY_ONE;
	}

	public override void Init(UnitModel model)
	{
		base.Init(model);
		remainTime = remain;
	}

	public override float MovementScale()
	{
		return _movementScale;
	}
}
