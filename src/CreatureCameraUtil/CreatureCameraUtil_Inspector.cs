/*
 * Measures a sprite's world size and tests it against a camera. ReadRange sizes the sprite from
 * its local scale and reports whether a sprite exists. Each check first recalculates the size from
 * the absolute lossy scale, then compares an axis-aligned box centred on the transform with the
 * camera.
 */
using UnityEngine;

namespace CreatureCameraUtil;

[RequireComponent(typeof(SpriteRenderer))]
public class CreatureCameraUtil_Inspector : MonoBehaviour
{
	private float _xVal;

	private float _yVal;

	private SpriteRenderer CheckPivot => base.gameObject.GetComponent<SpriteRenderer>();

	private Vector2 CurrentPos => base.transform.position;

	private float Xval => _xVal / 2f;

	private float Yval => _yVal / 2f;

	public bool ReadRange()
	{
		Sprite sprite = CheckPivot.sprite;
		if (sprite == null)
		{
			return false;
		}
		float pixelWidth = sprite.rect.width;
		float pixelHeight = sprite.rect.height;
		float x = base.transform.localScale.x;
		float y = base.transform.localScale.y;
		float pixelsPerUnit = sprite.pixelsPerUnit;
		// Pixel size times scale, divided by pixels per unit, gives world units: 200 px at scale 1
		// and 100 ppu is 2 units wide, so Xval is 1.
		_xVal = pixelWidth * x / pixelsPerUnit;
		_yVal = pixelHeight * y / pixelsPerUnit;
		return true;
	}

	private void RangeUpdate()
	{
		Sprite sprite = CheckPivot.sprite;
		if (sprite == null)
		{
			return;
		}
		float pixelWidth = sprite.rect.width;
		float pixelHeight = sprite.rect.height;
		float x = Mathf.Abs(base.transform.lossyScale.x);
		float y = Mathf.Abs(base.transform.lossyScale.y);
		float pixelsPerUnit = sprite.pixelsPerUnit;
		_xVal = pixelWidth * x / pixelsPerUnit;
		_yVal = pixelHeight * y / pixelsPerUnit;
	}

	public bool Check(Camera target)
	{
		RangeUpdate();
		float orthographicSize = target.orthographicSize;
		float aspect = target.aspect;
		Vector2 vector = target.transform.position;
		float halfWidth = orthographicSize * aspect;
		float halfHeight = orthographicSize;
		// Camera half-width is orthographicSize times aspect; with size 5 and aspect 2 it is 10,
		// so a camera at x 0 misses a sprite at x 12 with half-width 1, because 10 <= 11. Touching
		// edges count as outside.
		if (vector.x + halfWidth <= CurrentPos.x - Xval || vector.x - halfWidth >= CurrentPos.x + Xval || vector.y + halfHeight <= CurrentPos.y - Yval || vector.y - halfHeight >= CurrentPos.y + Yval)
		{
			return false;
		}
		return true;
	}

	public bool CheckIgnoreOrtho(Camera target)
	{
		RangeUpdate();
		Vector2 vector = target.transform.position;
		// Only the camera's centre point must lie strictly inside the sprite box; the view size
		// plays no part.
		if (vector.x <= CurrentPos.x - Xval || vector.x >= CurrentPos.x + Xval || vector.y <= CurrentPos.y - Yval || vector.y >= CurrentPos.y + Yval)
		{
			return false;
		}
		return true;
	}
}
