/// <summary>
/// Deploy hooks for registration, reset notification and color assignment.
/// </summary>
public interface IDeployResetCalled
{
		void Registration();

		void DeployResetCalled();

		void DeployColorSetted(UnityEngine.Color c);
}
