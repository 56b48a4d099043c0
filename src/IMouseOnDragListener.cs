/// <summary>
/// Drag-area listener that reports drag selectability and handles area enter and exit.
/// </summary>
public interface IMouseOnDragListener
{
		bool IsDragSelectable();

		void OnEnterDragArea();

		void OnExitDragArea();
}
