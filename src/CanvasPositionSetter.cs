/*
 * Moves the canvas to StartPosition in local space once, when Start runs.
 */
using UnityEngine;

public class CanvasPositionSetter : MonoBehaviour
{
    public Canvas canvas;

	public Vector3 StartPosition;

	private void Start()
	{
		canvas.transform.localPosition = StartPosition;
	}
}
