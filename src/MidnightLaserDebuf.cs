/// <summary>
/// Halves the movement of the unit it is on for a lifetime of 0.5, and copies may stack without
/// limit.
/// </summary>
public class MidnightLaserDebuf : UnitBuf {
	private const float speedFactor = 0.5f;
	public const float defaultLifeTime = 0.5f;

	public MidnightLaserDebuf() {
		this.remainTime = MidnightLaserDebuf.defaultLifeTime;
		this.duplicateType = BufDuplicateType.UNLIMIT;
		this.type = UnitBufType.MIDNIGHT_MOVEMENT;
	}

	public override void FixedUpdate() {
		base.FixedUpdate();
	}

	public override float MovementScale() {
		return speedFactor;
	}
}
