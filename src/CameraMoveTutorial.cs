/*
 * Shows the drag-camera hint, records where the camera stood when the step started, and completes
 * once the camera has moved far enough from there, hiding the hint again.
 */
using UnityEngine;

public class CameraMoveTutorial : Tutorial
{
	public override void StartTutorial()
	{
		base.StartTutorial();
		this.defaultPos = CameraMover.instance.targetCamera.transform.position;
		TutorialManager.instance.DragCameraTutorialImage.SetActive(true);
	}

	public override void CheckIfHappening()
	{
		base.CheckIfHappening();
		Vector3 position = CameraMover.instance.targetCamera.transform.position;
		// The move must be strictly greater than 1 unit, so going from (0,0,0) to (0.6,0.8,0) is
		// exactly 1 and does not count.
		if (Vector3.Distance(this.defaultPos, position) > this._neededMove)
		{
			this.CompleteTutorial();
		}
	}

	public override void CompleteTutorial()
	{
		TutorialManager.instance.DragCameraTutorialImage.SetActive(false);
		base.CompleteTutorial();
	}

	private Vector3 defaultPos;

	private float _neededMove = 1f;
}
