/// <summary>
/// Message contract with a single parameterless Enable call.
/// </summary>
public interface IEnableMessage
{
		void Enable();
}
