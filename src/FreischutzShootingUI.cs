/*
 * Shows a software aiming cursor for the Freischutz shot and fires while the left button is held.
 * StartShooting stores the animation, hides and locks the system cursor and shows the cursor
 * sprites. Update keeps the sprites under the mouse. Once the button is down, Shot passes the
 * world point to ReadyToShoot, restores the cursor and destroys this object.
 */
using UnityEngine;
using UnityEngine.UI;

public class FreischutzShootingUI : MonoBehaviour
{
	public Canvas _canvas;
	public GameObject _cursorSprite;
	public GameObject _cursorAfterImage;

	FreischutzAnim _anim;

	public void StartShooting(FreischutzAnim a)
	{
		_anim = a;
		_canvas.worldCamera = UIActivateManager.instance.GetCam();

		CursorManager.instance.cursorMode = CursorMode.ForceSoftware;
		Cursor.visible = false;
		CursorManager.instance.LockCursor();
		_cursorSprite.SetActive(true);
		_cursorAfterImage.SetActive(true);
	}

	public void FinishShooting()
	{
		CursorManager.instance.UnlockCursor();
		CursorManager.instance.cursorMode = CursorMode.Auto;
		CursorManager.instance.CursorSet(MouseCursorType.NORMAL);
		Cursor.visible = true;
		_cursorSprite.SetActive(false);
		_cursorAfterImage.SetActive(false);
	}

	void Update()
	{
		if (Input.GetMouseButton(0))
			Shot();

		if(_cursorSprite.activeInHierarchy)
		{
			Vector3 mousePos = Camera.main.ScreenToWorldPoint(Input.mousePosition);

			_cursorSprite.transform.position = new Vector3(mousePos.x, mousePos.y, 0);
			// Scaled by the orthographic size so the sprite keeps its on-screen size. At size 15
			// the cursor is at scale 1, mirrored on x, and the afterimage is twice as large.
			_cursorSprite.transform.localScale = new Vector3(-1, 1, 1) * Camera.main.orthographicSize / 15;

			_cursorAfterImage.transform.position = new Vector3(mousePos.x, mousePos.y, 0);
			_cursorAfterImage.transform.localScale = new Vector3(-1, 1, 1) * Camera.main.orthographicSize / 7.5f;
		}
	}

	void Shot()
	{
		Vector3 mousePos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
		// Flattened to z 0 so the target lies on the 2D play plane.
		mousePos.z = 0;
		_anim.ReadyToShoot(mousePos);

		FinishShooting();
		Destroy(gameObject);
	}
}
