/// <summary>
/// Isolate filter kinds, FEVER (0) to DUMMY (5).
/// </summary>
public enum IsolateFilterType
{
		FEVER,
		STATE,
		DAMAGE,
		ESCAPE,
		SKILL,
		DUMMY
}
