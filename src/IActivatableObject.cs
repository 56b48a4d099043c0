/// <summary>
/// Contract for activation, enter and exit, UI setup, closing and UI-area clicks.
/// </summary>
public interface IActivatableObject
{
		void Activate();

		void Deactivate();

		void OnEnter();

		void OnExit();

		void UIActivateInit();

		void Close();

		void OnUIAreaClick(UnityEngine.EventSystems.BaseEventData eventData);
}
