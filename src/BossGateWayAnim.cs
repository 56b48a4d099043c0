/// <summary>
/// The gate's animation side plays a level-up trigger as birds enter and hides itself at LV4. It
/// offers a death motion only before LV4.
/// </summary>
public class BossGateWayAnim : CreatureAnimScript
{
	private BossGateWay script;

	public void SetScript(BossGateWay script)
	{
		this.script = script;
	}

	public void OnEnterBird()
	{
		if (script.gateWayState == BossGateWay.GateWayState.LV4)
		{
			base.gameObject.SetActive(value: false);
		}
		else
		{
			animator.SetTrigger("LevelUp");
		}
	}

	public override bool HasDeadMotion()
	{
		return script.gateWayState != BossGateWay.GateWayState.LV4;
	}

	public override void PlayDeadMotion()
	{
		base.PlayDeadMotion();
		animator.SetTrigger("Dead");
	}
}
