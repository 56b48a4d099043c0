/*
 * Animates one corner bracket or caption. Init records its resting local pose. The focus owner
 * then drives EffectUpdate each frame with a timer's length and elapsed time. In OVERLAY mode the
 * piece pulses outward. In CLICK mode it shrinks along a shared curve while its alpha fades.
 * SetEffectType snaps the piece back to its resting pose and full alpha before a new animation
 * begins.
 */
using UnityEngine;
using UnityEngine.UI;

public class UnitMouseEventEffect : MonoBehaviour
{
	public enum EffectPosition
	{
		LEFT_UP,
		LEFT_DOWN,
		RIGHT_UP,
		RIGHT_DOWN,
		CENTER_UP
	}

	public enum EffectType
	{
		OVERLAY,
		CLICK
	}

	private Vector3 _startScale;

	private Vector3 _startPosition;

	private AnimationCurve curve;

	private EffectPosition _position = EffectPosition.LEFT_DOWN;

	private SpriteRenderer _spriteRenderer;

	private MaskableGraphic _uiRenderer;

	private EffectType _currentEffect = EffectType.CLICK;

	/// <summary>
	/// True once Init found a SpriteRenderer or MaskableGraphic, so SetRenderAlpha has something to
	/// fade.
	/// </summary>
	private bool _renderCatched;

	private bool _isInitiated;

	public float OverlayEffectFactor_Scale = 1.1f;

	public float OverlayEffectFactor_Position = 1.02f;

	/// <summary>
	/// Call this after the object is placed, since both effects scale from the pose captured here.
	/// </summary>
	public void Init(EffectPosition position)
	{
		_startScale = base.transform.localScale;
		_startPosition = base.transform.localPosition;
		_position = position;
		_isInitiated = true;
		_spriteRenderer = base.gameObject.GetComponent<SpriteRenderer>();
		if (_spriteRenderer == null)
		{
			_uiRenderer = base.gameObject.GetComponent<MaskableGraphic>();
			if (_uiRenderer != null)
			{
				_renderCatched = true;
			}
		}
		else
		{
			_renderCatched = true;
		}
	}

	public void StartEffect(EffectType type)
	{
		if (_isInitiated)
		{
			_currentEffect = type;
		}
	}

	private void ResetTransform()
	{
		if (_isInitiated)
		{
			base.transform.localScale = _startScale;
			base.transform.localPosition = _startPosition;
			SetRenderAlpha(1f);
		}
	}

	public void EffectUpdate(float freq, float rate)
	{
		if (_isInitiated)
		{
			switch (_currentEffect)
			{
			case EffectType.OVERLAY:
				OverlayUpdate(freq, rate);
				break;
			case EffectType.CLICK:
				ClickUpdate(freq, rate);
				break;
			}
		}
	}

	public void SetEffectType(EffectType type)
	{
		_currentEffect = type;
		ResetTransform();
	}

	private void Start()
	{
		curve = UnitMouseEventManager.instance.ClickTransitionCurve;
	}

	private void OnEnable()
	{
		ResetTransform();
	}

	/// <summary>
	/// This is a triangle wave over one period. With max 1 and elap 0.25 or 0.75 the fraction is
	/// 0.5, giving a position factor of 1.01 and a scale of 1.05. It peaks at mid-period and is 1
	/// at both ends. Positions are multiplied, so pieces move outward from the parent's origin.
	/// </summary>
	private void OverlayUpdate(float max, float elap)
	{
		float halfPeriod = max / 2f;
		float foldedElap = elap;
		float positionFactor = 1f;
		float scaleFactor = 1f;
		if (elap > halfPeriod)
		{
			foldedElap = max - elap;
		}
		positionFactor = Mathf.Lerp(1f, OverlayEffectFactor_Position, foldedElap / halfPeriod);
		scaleFactor = Mathf.Lerp(1f, OverlayEffectFactor_Scale, foldedElap / halfPeriod);
		base.transform.localPosition = _startPosition * positionFactor;
		base.transform.localScale = _startScale * scaleFactor;
	}

	private void ClickUpdate(float max, float elap)
	{
		// With max 0.3 and elap 0.15, time is 0.5, so alpha is 0.5 and the pose is scaled by the
		// curve's value at 0.5.
		float time = elap / max;
		float num = curve.Evaluate(time);
		base.transform.localPosition = _startPosition * num;
		base.transform.localScale = _startScale * num;
		SetRenderAlpha(1f - time);
	}

	private void SetRenderAlpha(float value)
	{
		if (!_renderCatched)
		{
			return;
		}
		if (_spriteRenderer != null)
		{
			Color spriteColor = _spriteRenderer.color;
			spriteColor.a = value;
			_spriteRenderer.color = spriteColor;
		}
		if (_uiRenderer != null)
		{
			Color uiColor = _uiRenderer.color;
			uiColor.a = value;
			_uiRenderer.color = uiColor;
		}
	}
}
