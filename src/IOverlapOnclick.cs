/*
 * Click, enter and exit hooks for overlapping clickable objects.
 */
using UnityEngine.EventSystems;

public interface IOverlapOnclick
{
		void OnClick();

		void OnEnter();

		void OnExit();
}
