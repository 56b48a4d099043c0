/*
 * Wraps a CreatureCameraUtil_Inspector so that callers can ask whether the main camera sees a
 * target's sprite. The constructor reads the sprite size once. If the sprite is missing, the
 * helper stays disabled and both checks throw.
 */
namespace CreatureCameraUtil;

public class CreatureCameraUtil
{
	private bool _isEnabled;

	public UnitModel target;

	public CreatureCameraUtil_Inspector inspector;

	public bool IsEnabled => _isEnabled;

	public CreatureCameraUtil(UnitModel target, CreatureCameraUtil_Inspector inspector)
	{
		this.target = target;
		this.inspector = inspector;
		_isEnabled = inspector.ReadRange();
	}

	public static UnityEngine.Camera GetCamera()
	{
		return UnityEngine.Camera.main;
	}

	public bool CheckCamera()
	{
		if (!IsEnabled)
		{
			throw new System.Exception();
		}
		return inspector.Check(GetCamera());
	}

	public bool CheckIgnoreOrtho()
	{
		if (!IsEnabled)
		{
			throw new System.Exception();
		}
		return inspector.CheckIgnoreOrtho(GetCamera());
	}
}
