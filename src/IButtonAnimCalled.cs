/// <summary>
/// Button animation hooks for enter, exit, click and disable.
/// </summary>
public interface IButtonAnimCalled
{
		void OnEnter();

		void OnExit();

		void OnClick();

		void OnButtonDisable();
}
