/*
 * Receives scroll input as a UnityEngine.EventSystems PointerEventData.
 */
using UnityEngine.EventSystems;

public interface IScrollMessageReciever
{
		void OnScroll(PointerEventData eventData);
}
