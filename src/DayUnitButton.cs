/*
 * A hand-made button that fades the colour of every graphic beneath it between normal,
 * highlighted, pressed and disabled states. ReadGraphics snapshots each descendant graphic's
 * colour. Pointer events, or a change to _interactable noticed in Update, pick a target state
 * through Transition, which records the current colours and starts the timer. Each frame Update
 * blends from those saved colours toward the target by the timer's rate. When RunTimer returns
 * true, it sets the exact target colours and commits the new state. Hover and click sounds go
 * through StoryViewer.Controller.AudioCilp.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class DayUnitButton : MonoBehaviour {

	public enum ButtonState
	{
		NORMAL,
		HIGHLIGHTED,
		PRESSED,
		DISABLED
	}

	#region Structs
	public class GraphicData
	{
		public MaskableGraphic targetGraphic;
		/// <summary>
		/// Colour at the moment the current transition began; it is the start point of the blend.
		/// </summary>
		public Color transitionSave;
		public Color initialColor = Color.white;
		public Color disableColor = Color.white;

		public void LerpColor(Color targetColor, float rate)
		{
			SetColor(Color.Lerp(transitionSave, targetColor, rate));
		}

		public void SetColor(Color c)
		{
			targetGraphic.color = c;
		}
	}
	#endregion

	#region Global private members
	ButtonState _currentState;
	ButtonState _transState;
	List<GraphicData> graphics = new List<GraphicData>();
	UnscaledTimer _timer = new UnscaledTimer();
	#endregion

	#region Event
	public UnityEvent onClick;
	#endregion

	#region Colors
	/// <summary>
	/// Set by whoever creates the button. Update compares it to _isInteractable and starts a
	/// transition on any change.
	/// </summary>
	public bool _interactable = false;
	bool _isInteractable = false;
	bool _isEntered = false;
	public Image frame;
	public Text dayText;
	public string textId = string.Empty;
	[Header("Color State")]
	public Color highlighted;
	public Color pressed;
	public Color disabled;
	#endregion
	[Header("Transition Time")]	
	public float _transTime = .1f;

	void Awake () {
	}

	/// <summary>
	/// Must run after the instance's children are set up, since the colours read here are the ones
	/// NORMAL returns to and DISABLED fades.
	/// </summary>
	public void ReadGraphics()
	{
		graphics.Clear ();
		ReadGraphics(transform);
	}

	private void ReadGraphics(Transform t)
	{
		// The root is skipped, so only descendants are faded.
		if (t != transform) {
			var g = t.GetComponent<MaskableGraphic> ();
			if (g != null) {
				// The disabled colour keeps the RGB and sets alpha to 0.3, whatever the original
				// alpha was.
				graphics.Add (new GraphicData () {
					initialColor = g.color, 
					disableColor = new Color (g.color.r, g.color.g, g.color.b, .3f),
					targetGraphic = g
				});
			}
		}
		if (t.childCount > 0) {
			foreach (Transform tr in t) {

				ReadGraphics (tr);
			}
		}
	}

	// Use this for initialization
	void Start () {
		// A button created disabled fades to DISABLED here. An enabled one has nothing to do:
		// Update's call to OnSetInteractable(true) asks for NORMAL, the default state, and
		// Transition ignores it.
		if (!_interactable) {
			_isInteractable = false;
			OnSetInteractable (_interactable);
		}
	}

	// Update is called once per frame
	void Update () {
		if (_timer.started) {
			float r = _timer.Rate;
			SetColor (r);
			if (_timer.RunTimer ()) {
				OnRunTimer ();
			}
		}

		if (_interactable != _isInteractable) {
			_isInteractable = _interactable;
			OnSetInteractable (_interactable);
		}
	}

	public void OnPointerEnter()
	{
		if (!_interactable)
			return;
		_isEntered = true;
		Transition (ButtonState.HIGHLIGHTED);
		StoryViewer.Controller.AudioCilp.OnPlayInList (0);
	}

	public void OnPointerUp()
	{
		if (!_interactable)
			return;
		if (!_isEntered)
			return;
		Transition (ButtonState.HIGHLIGHTED);
	}

	public void OnPointerPressed()
	{
		if (!_interactable)
			return;
		if (!_isEntered)
			return;
		Transition (ButtonState.PRESSED);
	}

	public void OnPointerExit()
	{
		if (!_interactable)
			return;
		_isEntered = false;
		Transition (ButtonState.NORMAL);
	}

	void Transition(ButtonState state)
	{
		// Skips only when idle and already in the requested state. A transition in progress is
		// always restarted, from the colours showing now.
		if (!_timer.started && _currentState == state)
			return;

		OnStartTransition ();

		_timer.StartTimer (_transTime);
		_transState = state;
	}

	public void OnSetInteractable(bool state)
	{
		if (state) {
			Transition (ButtonState.NORMAL);
		} else {
			Transition (ButtonState.DISABLED);
		}
	}

	void SetColor(float rate)
	{
		if (_transState == ButtonState.NORMAL) {
			foreach(var i in graphics)
			{
				i.LerpColor (i.initialColor, rate);
			}
		} else if (_transState == ButtonState.DISABLED) {
			foreach(var i in graphics)
			{
				i.LerpColor (i.disableColor, rate);
			}
		
		} else {
			var targetColor = GetTargetColor (_transState);

			foreach (var i in graphics) {
				i.LerpColor (targetColor, rate);
			}
		}
	}

	void OnRunTimer()
	{
		_currentState = _transState;

		if (_currentState == ButtonState.NORMAL) {
			foreach(var i in graphics)
			{
				i.SetColor (i.initialColor);
			}
		} else if (_currentState == ButtonState.DISABLED) {
			foreach(var i in graphics)
			{
				i.SetColor(i.disableColor);
			
			}
		} else {
			// Only HIGHLIGHTED and PRESSED reach here, so GetTargetColor's white default is not
			// hit from this call.
			var targetColor = GetTargetColor (_transState);

			foreach (var i in graphics) {
				i.SetColor (targetColor);
			}
		}
	}

	Color GetTargetColor(ButtonState state)
	{
		switch (state) {
		case ButtonState.HIGHLIGHTED:
			return highlighted;
		case ButtonState.PRESSED:
			return pressed;
		default:
			return Color.white;
		}
	}

	void OnStartTransition()
	{
		foreach (var i in graphics) {
			i.transitionSave = i.targetGraphic.color;
		}
	}

	public void OnClick()
	{
		if (!_interactable)
			return;
		onClick.Invoke ();
		StoryViewer.Controller.AudioCilp.OnPlayInList (1);
		// Resets to NORMAL and clears _isEntered after the click.
		OnPointerExit ();
	}
}
