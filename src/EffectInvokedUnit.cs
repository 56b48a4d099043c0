/// <summary>
/// Unit an effect is invoked on: OWNER (0) or VICTIM (1).
/// </summary>
public enum EffectInvokedUnit
{
		OWNER,
		VICTIM
}
