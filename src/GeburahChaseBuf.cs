/// <summary>
/// Blocks a chased agent from taking work: on creation it installs CheckWork, which always returns
/// false, as the agent's work-command check, stops a managing agent and cancels its work; OnDestroy
/// puts the dummy check back.
/// </summary>
public class GeburahChaseBuf : UnitBuf
{
	public GeburahChaseBuf(GeburahCoreScript geburah, AgentModel target)
	{
		this._script = geburah;
		this._targetAgent = target;
		this.type = UnitBufType.GEBURAH_CHASE;
		target.SetWorkCommandCheckEvnet(new AgentModel.CheckCommandState(this.CheckWork));
		if (target.GetState() == AgentAIState.MANAGE)
		{
			target.StopAction();
		}
		target.ForcelyCancelWork();
	}

	public override void FixedUpdate()
	{
	}

	public override void OnDestroy()
	{
		this._targetAgent.SetWorkCommandCheckEvnet(new AgentModel.CheckCommandState(AgentModel.DummyCheckCommand));
	}

	public bool CheckWork()
	{
		return false;
	}

	private GeburahCoreScript _script;

	private AgentModel _targetAgent;
}
