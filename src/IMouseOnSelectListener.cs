/// <summary>
/// Select listener that reports selectability and handles select and unselect.
/// </summary>
public interface IMouseOnSelectListener
{
		bool IsSelectable();

		void OnSelect();

		void OnUnselect();
}
