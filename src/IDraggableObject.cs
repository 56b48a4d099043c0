/*
 * Drag-and-drop contract covering drag start, building the dragged GameObject, end, cancel and the
 * drop result.
 */
using UnityEngine;

public interface IDraggableObject
{
		GameObject GenDraggedObject(string name);

		void OnEndDrag();

		void OnCanceled();

		void OnDragStart();

		DraggedObject GetDraggingObject();

		void OnDropEnd(Drop drop, bool state);
}
