/*
 * Builds and drives a focus frame. Four corner objects and a caption are placed around a width by
 * height box, and each gets a UnitMouseEventEffect. One unscaled timer feeds all of them every
 * frame. Enabling starts a repeating overlay pulse, while a click swaps to one short click
 * animation, after which the object deactivates itself.
 */
using System;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;

public class UnitMouseEventFocus : MonoBehaviour
{
	public GameObject f1;

	public GameObject f2;

	public GameObject f3;

	public GameObject f4;

	public GameObject text;

	public float width;

	public float height;

	private const string originalText = "MouseFocusMove";

	private const string rabbitText = "RabbitProtocolMoveFocus";

	private bool _rabbitEnabled;

	private UnitMouseEventEffect.EffectType _currentEffectType;

	private float FocusAnimFreq_Overlay = 1f;

	private float FocusAnimFreq_Click = 0.3f;

	/// <summary>
	/// Filled in Awake; Update gives every entry the same timer values, so all pieces move in step.
	/// </summary>
	private List<UnitMouseEventEffect> _effectList = new List<UnitMouseEventEffect>();

	private UnscaledTimer _focusAnimTimer = new UnscaledTimer();

	private string textValue
	{
		get
		{
			if (RabbitEnabled)
			{
				return "RabbitProtocolMoveFocus";
			}
			return "MouseFocusMove";
		}
	}

	public bool RabbitEnabled
	{
		get
		{
			return _rabbitEnabled;
		}
		set
		{
			_rabbitEnabled = value;
		}
	}

	public void Awake()
	{
		RabbitEnabled = false;
		// Corners sit half the width and height from the center: with width 200 and height 100, f1
		// is at (-100, 50) and f4 at (100, -50).
		f1.transform.localPosition = new Vector3(0f - width / 2f, height / 2f, 0f);
		f2.transform.localPosition = new Vector3(width / 2f, height / 2f, 0f);
		f3.transform.localPosition = new Vector3(0f - width / 2f, 0f - height / 2f, 0f);
		f4.transform.localPosition = new Vector3(width / 2f, 0f - height / 2f, 0f);
		text.transform.localPosition = new Vector3(0f, height / 2f, 0f);
		Text component = text.GetComponent<Text>();
		component.text = LocalizeTextDataModel.instance.GetText("MouseFocusMove");
		Color color = Color.white;
		// If parsing fails, the UIColorManager color is used, and white if reading it throws.
		if (!ColorUtility.TryParseHtmlString("#FF9441FF", out color))
		{
			try
			{
				color = UIColorManager.instance.orange;
			}
			catch (NullReferenceException ex)
			{
				Debug.LogError(ex);
				color = Color.white;
			}
		}
		component.color = color;
		component.horizontalOverflow = HorizontalWrapMode.Overflow;
		component.verticalOverflow = VerticalWrapMode.Overflow;
		component.fontSize = 44;
		component.resizeTextForBestFit = false;
		text.AddComponent<FontLoadScript>().neededType = FontType.TITLE;
		// Effects are attached after the placement above so that Init records those positions as
		// the resting pose.
		AttachScript(f1, UnitMouseEventEffect.EffectPosition.LEFT_UP);
		AttachScript(f2, UnitMouseEventEffect.EffectPosition.RIGHT_UP);
		AttachScript(f3, UnitMouseEventEffect.EffectPosition.LEFT_DOWN);
		AttachScript(f4, UnitMouseEventEffect.EffectPosition.RIGHT_DOWN);
		AttachScript(text, UnitMouseEventEffect.EffectPosition.CENTER_UP);
	}

	private void AttachScript(GameObject target, UnitMouseEventEffect.EffectPosition pos)
	{
		UnitMouseEventEffect unitMouseEventEffect = target.GetComponent<UnitMouseEventEffect>();
		if (unitMouseEventEffect == null)
		{
			unitMouseEventEffect = target.AddComponent<UnitMouseEventEffect>();
		}
		unitMouseEventEffect.Init(pos);
		// The Contains check stops a repeated AttachScript on one object from driving it twice per
		// frame.
		if (!_effectList.Contains(unitMouseEventEffect))
		{
			_effectList.Add(unitMouseEventEffect);
		}
	}

	public void OnEnable()
	{
		Text component = text.GetComponent<Text>();
		component.text = LocalizeTextDataModel.instance.GetText(textValue);
		StartFocusAnimation_Overlay();
	}

	private void Update()
	{
		if (!_focusAnimTimer.started)
		{
			return;
		}
		// Pieces get the elapsed time before RunTimer advances the timer.
		foreach (UnitMouseEventEffect effect in _effectList)
		{
			effect.EffectUpdate(_focusAnimTimer.maxTime, _focusAnimTimer.elapsed);
		}
		if (_focusAnimTimer.RunTimer())
		{
			// An overlay restarts for another period, so the pulse loops. A click run ends by
			// hiding the object, and its OnEnable later restarts the pulse.
			if (_currentEffectType == UnitMouseEventEffect.EffectType.OVERLAY)
			{
				_focusAnimTimer.StartTimer(FocusAnimFreq_Overlay);
			}
			else
			{
				base.gameObject.SetActive(false);
			}
		}
	}

	public void StartFocusAnimation_Overlay()
	{
		// Does nothing while any animation runs, so a click in progress is not cut short.
		if (!_focusAnimTimer.started)
		{
			_currentEffectType = UnitMouseEventEffect.EffectType.OVERLAY;
			foreach (UnitMouseEventEffect effect in _effectList)
			{
				effect.SetEffectType(_currentEffectType);
			}
			_focusAnimTimer.StartTimer(FocusAnimFreq_Overlay);
		}
	}

	public void StopEffect()
	{
		// Update returns early once the timer stops, leaving the pieces in their current pose.
		_focusAnimTimer.StopTimer();
	}

	public void StartFoucsAnimation_Click()
	{
		_focusAnimTimer.StopTimer();
		_currentEffectType = UnitMouseEventEffect.EffectType.CLICK;
		foreach (UnitMouseEventEffect effect in _effectList)
		{
			effect.SetEffectType(_currentEffectType);
		}
		_focusAnimTimer.StartTimer(FocusAnimFreq_Click);
	}

	public bool IsDisableEffect()
	{
		// True only while the click animation is running.
		if (_focusAnimTimer.started)
		{
			return _currentEffectType == UnitMouseEventEffect.EffectType.CLICK;
		}
		return false;
	}
}
