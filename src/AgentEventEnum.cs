/// <summary>
/// Agent event keys for room entry, room exit and finished work.
/// </summary>
public enum AgentEventEnum
{
		OnEnterRoom,
		OnExitRoom,
		OnFinishWork
}
