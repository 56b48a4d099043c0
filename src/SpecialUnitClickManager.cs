/*
 * Keeps one lazily created shared object that caches the interface elements under the mouse, so
 * every caller in a frame reuses a single EventSystem raycast. The cache stays filled until
 * OnLateUpdate clears it, so that must run once per frame for later frames to get fresh results.
 */
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.EventSystems;

public class SpecialUnitClickManager
{
	public delegate void ClickEvent(Vector3 pos);

	public static SpecialUnitClickManager _instance;

	private List<RaycastResult> mouseRaycastResult;

	public static SpecialUnitClickManager instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = new SpecialUnitClickManager();
			}
			return _instance;
		}
	}

	/// <summary>
	/// Clearing the cache here makes the next GetMouseRaycast call cast again.
	/// </summary>
	public void OnLateUpdate()
	{
		mouseRaycastResult = null;
	}

	public List<RaycastResult> GetMouseRaycast()
	{
		if (mouseRaycastResult != null)
		{
			return mouseRaycastResult;
		}
		PointerEventData pointerEventData = new PointerEventData(EventSystem.current);
		pointerEventData.position = Input.mousePosition;
		mouseRaycastResult = new List<RaycastResult>();
		EventSystem.current.RaycastAll(pointerEventData, mouseRaycastResult);
		return mouseRaycastResult;
	}

	/// <summary>
	/// pos gets the mouse position only when a new raycast runs, and keeps the caller's value when
	/// the cached list is returned.
	/// </summary>
	public List<RaycastResult> GetMouseRaycast(ref Vector3 pos)
	{
		if (mouseRaycastResult != null)
		{
			return mouseRaycastResult;
		}
		PointerEventData pointerEventData = new PointerEventData(EventSystem.current);
		pointerEventData.position = Input.mousePosition;
		mouseRaycastResult = new List<RaycastResult>();
		EventSystem.current.RaycastAll(pointerEventData, mouseRaycastResult);
		pos = pointerEventData.position;
		return mouseRaycastResult;
	}
}
