/// <summary>
/// Agent motion kinds: ATTACK_MOTION (0) and PANIC_ATTACK_MOTION (1).
/// </summary>
public enum AgentMotion
{
		ATTACK_MOTION,
		PANIC_ATTACK_MOTION
}
