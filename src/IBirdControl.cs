/// <summary>
/// Control hooks for moving to a gate MapNode, hiding, and boss and gate events.
/// </summary>
public interface IBirdControl
{
		void MakeMoveToGate(MapNode dest);

		void OnArrivedAndHide();

		void OnBossActivate();

		void OnBossSuppressed();

		void OnGateSuppressed();
}
