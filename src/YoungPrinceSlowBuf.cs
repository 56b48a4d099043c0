public class YoungPrinceSlowBuf : UnitBuf
{
	private const float _remainTime = 1f;

	private const float _slowScale = 0.5f;

	public YoungPrinceSlowBuf()
	{
		duplicateType = BufDuplicateType.ONLY_ONE;
		type = UnitBufType.YOUNGPRINCE_SLOW;
	}

	public override void Init(UnitModel model)
	{
		base.Init(model);
		remainTime = 1f;
	}

	public override float MovementScale()
	{
		return 0.5f;
	}
}
