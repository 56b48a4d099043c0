/// <summary>
/// Point listener that reports whether it listens and handles point enter and exit.
/// </summary>
public interface IMouseOnPointListener
{
		bool HasPointListener();

		void OnPointEnter();

		void OnPointExit();
}
