/*
 * Builds a line of text as separate TextMesh letters under a camera-parented object, then animates
 * them with four unscaled timers. GenDesc positions the object, Init picks the font and measures a
 * space, and UpdateText lays out hidden letters and restarts the timers. Each Update reveals at
 * most one letter per frame as the activate timer advances, fades alpha from startAlpha toward
 * endAlpha, and when the enable timer ends starts the disable timer, whose fade ends by destroying
 * the object. Position and letter scale are rescaled every frame from the camera's orthographic
 * size.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class SefiraBossDesc : MonoBehaviour
{
	public const string Src = "Effect/SefiraBoss/SefiraBossText";
	public string text = string.Empty;
	public int fontSize = 20;
	public TextAnchor textAnchor = TextAnchor.MiddleLeft;
	public float smallMinScale = 0.6f;
	public float smallMaxScale = 0.8f;
	public float bigMinScale = 1.2f;
	public float bigMaxScale = 1.6f;
	[Header("RootRotation")]
	public float minRootRotation = -50f;
	public float maxRootRotation = 50f;
	[Header("Rotation")]
	public float minRotation = -10f;
	public float maxRotation = 10f;
	[Header("Alpha")]
	public float startAlpha = 0.3f;
	public float endAlpha = 1f;
	public float alphaTransitionTime = 1f;
	[Header("Enable")]
	public float enableTime = 5f;
	public float disableTime = 1f;
	public float xRatioMin = -0.8f;
	public float xRatioMax = 0.8f;
	public float yRatioMin = -0.8f;
	public float yRatioMax = 0.8f;
	public float customSpcaing = 3f;
	public SpriteRenderer layerSetter;
	public List<SefiraBossDesc.TextUnit> textList;
	public FontType fontType;
	private Font _font;
	public Transform textPivot;
	private int currentGenIndex;
	public TextMesh dummyMesh;
	private float spaceWidth;
	public bool check;
	private Color outlineColor = Color.black;
	private Color innerColor = Color.black;
	private UnscaledTimer _alphaTimer = new UnscaledTimer();
	private UnscaledTimer _enableTimer = new UnscaledTimer();
	private UnscaledTimer _disableTimer = new UnscaledTimer();
	private UnscaledTimer _activateTimer = new UnscaledTimer();
	public const float zeroSize = 22f;
	public const float zeroX = 38f;
	public const float zeroY = 21.375f;
	private SefiraEnum _sefira;
	private Vector3 initialPos = Vector3.zero;
	private int MaxCharCount
	{
		get
		{
			return text.Length;
		}
	}
	public Camera MainCamera
	{
		get
		{
			return Camera.main;
		}
	}
	private float CameraRatio
	{
		get
		{
			// Ratio against a reference size of 22; for example, orthographicSize 11 gives 0.5,
			// halving both offset and letter scale.
			return MainCamera.orthographicSize / 22f;
		}
	}
	private float CurrentAlpha
	{
		// While the enable timer runs, alpha follows the fade-in and then holds at endAlpha once
		// the alpha timer is no longer started; afterwards it falls from 1 to 0 over the disable
		// timer.
		get
		{
			if (_enableTimer.started)
			{
				if (!_alphaTimer.started)
				{
					return endAlpha;
				}
				return Mathf.Lerp(startAlpha, endAlpha, _alphaTimer.Rate);
			}
			else
			{
				return 1f - _disableTimer.Rate;
			}
		}
	}
	private void Start()
	{
		check = false;
	}
	public static SefiraBossDesc GenDesc(string text)
	{
		GameObject original = Prefab.LoadPrefab("Effect/SefiraBoss/SefiraBossText");
		SefiraBossDesc component = original.GetComponent<SefiraBossDesc>();
		component.Init(text);
		component.transform.SetParent(Camera.main.transform);
		Vector3 pos = Vector3.zero;
		// Random ratios are scaled to fixed reference extents; for example, ratio 0.5 gives x 19,
		// which SetInitialPos then multiplies by CameraRatio.
		float offsetX = UnityEngine.Random.Range(component.xRatioMin, component.xRatioMax) * 38f;
		float offsetY = UnityEngine.Random.Range(component.yRatioMin, component.yRatioMax) * 21.375f;
		// Positive local z places the text in front of the parent camera.
		pos.z = 10f;
		pos.x = offsetX;
		pos.y = offsetY;
		component.SetInitialPos(pos);
		return component;
	}
	public void SetInitialPos(Vector3 pos)
	{
		initialPos = pos;
		base.transform.localPosition = initialPos * CameraRatio;
	}
	public void Init(string desc)
	{
		text = desc;
		SetFont(fontType);
		// Every letter's outline gets this colour in UpdateText, so it must be set before
		// UpdateText runs.
		outlineColor = UIColorManager.instance.GetSefiraColor(this._sefira).imageColor;
		UpdateText();
		check = false;
	}
	private void Update()
	{
		if (check)
		{
			check = false;
			UpdateText();
		}
		if (_alphaTimer.started)
		{
			SetAlpha();
			if (_alphaTimer.RunTimer())
			{
			}
		}
		if (_activateTimer.started)
		{
			// Letters are revealed in order as the timer's rate grows; with 10 letters and rate
			// 0.35, indices up to 3 are allowed, but only one is activated per frame.
			if (this.currentGenIndex <= (int)(_activateTimer.Rate * (float)MaxCharCount) && this.currentGenIndex < MaxCharCount)
			{
				this.textList[this.currentGenIndex++].text.gameObject.SetActive(true);
			}
			if (_activateTimer.RunTimer())
			{
			}
		}
		// The end of the enable period starts the fade-out; the disable timer then drives SetAlpha
		// until it finishes and the object is destroyed.
		if (_enableTimer.started && _enableTimer.RunTimer())
		{
			_disableTimer.StartTimer(disableTime);
		}
		if (_disableTimer.started)
		{
			SetAlpha();
			if (_disableTimer.RunTimer())
			{
				Debug.Log("Ended");
				UnityEngine.Object.Destroy(base.gameObject);
			}
		}
		// Reapplied every frame so the effect follows camera zoom changes.
		base.transform.localPosition = initialPos * CameraRatio;
		textPivot.localScale = Vector3.one * CameraRatio;
	}
	public void SetFont(FontType type)
	{
		fontType = type;
		Font font = GlobalGameManager.currentLanguageFont.GetFont(type).font;
		this._font = font;
		this.dummyMesh.gameObject.SetActive(true);
		MeshRenderer component = this.dummyMesh.GetComponent<MeshRenderer>();
		this.dummyMesh.font = font;
		component.material = font.material;
		this.dummyMesh.text = "a";
		float letterWidth = component.bounds.size.x;
		this.dummyMesh.text = "a a";
		// The space width is the widened span minus two letters; for example, "a" at 0.4 and "a a"
		// at 1.0 give 0.2.
		float measuredSpaceWidth = component.bounds.size.x - 2f * letterWidth;
		this.dummyMesh.gameObject.SetActive(false);
		this.spaceWidth = measuredSpaceWidth;
		Debug.Log(this.spaceWidth);
	}
	public Quaternion GetRotation()
	{
		return Quaternion.Euler(0f, 0f, UnityEngine.Random.Range(minRotation, maxRotation));
	}
	public Quaternion GetRootRotation()
	{
		return Quaternion.Euler(0f, 0f, UnityEngine.Random.Range(this.minRootRotation, this.maxRootRotation));
	}
	public float GetRandomScale(bool prev)
	{
		if (prev)
		{
			return UnityEngine.Random.Range(this.bigMinScale, this.bigMaxScale);
		}
		return UnityEngine.Random.Range(this.smallMinScale, this.smallMaxScale);
	}
	private void SetAlpha()
	{
		foreach (SefiraBossDesc.TextUnit textUnit in this.textList)
		{
			Color color = textUnit.text.color;
			color.a = CurrentAlpha;
			textUnit.text.color = color;
			Color outlineColor = textUnit.outline.outlineColor;
			outlineColor.a = CurrentAlpha;
			textUnit.outline.outlineColor = outlineColor;
		}
	}
	public void UpdateText()
	{
		base.transform.localRotation = Quaternion.Euler(Vector3.zero);
		this._alphaTimer.StartTimer(this.alphaTransitionTime);
		this._enableTimer.StartTimer(this.enableTime);
		// The reveal lasts between half of enableTime and all of it; with 5 that is 2.5 to 5
		// seconds.
		this._activateTimer.StartTimer(this.enableTime - UnityEngine.Random.Range(0f, this.enableTime / 2f));
		this.currentGenIndex = 0;
		// Letters from an earlier build are destroyed so a rebuild does not stack copies.
		if (this.textList.Count != 0)
		{
			foreach (SefiraBossDesc.TextUnit textUnit in this.textList)
			{
				UnityEngine.Object.Destroy(textUnit.text.gameObject);
			}
			this.textList.Clear();
		}
		float cursorX = 0f;
		float pivotScaleX = this.textPivot.lossyScale.x;
		float pivotScaleY = this.textPivot.lossyScale.y;
		// A zero lossy scale would make the inverse below divide by zero, so 1 is used instead.
		if (pivotScaleX == 0f)
		{
			pivotScaleX = 1f;
		}
		if (pivotScaleY == 0f)
		{
			pivotScaleY = 1f;
		}
		// cursorX accumulates advance in world units; multiplying by these inverses turns it into
		// offsets local to textPivot.
		float inverseScaleX = 1f / pivotScaleX;
		float inverseScaleY = 1f / pivotScaleY;
		// True for the first letter and for each letter after a space, which selects the big scale
		// range.
		bool startsWord = true;
		foreach (char c in text)
		{
			GameObject gameObject = new GameObject(string.Format("SefiraBossText : {0}", c));
			gameObject.transform.SetParent(this.textPivot);
			MeshRenderer meshRenderer = gameObject.AddComponent<MeshRenderer>();
			TextMesh textMesh = gameObject.AddComponent<TextMesh>();
			TextMeshOutline textOutline = gameObject.AddComponent<TextMeshOutline>();
			SefiraBossDesc.TextUnit item = new SefiraBossDesc.TextUnit
			{
				mesh = meshRenderer,
				text = textMesh,
				outline = textOutline
			};
			this.textList.Add(item);
			float randomScale = this.GetRandomScale(startsWord);
			gameObject.transform.localScale = Vector3.one * randomScale;
			gameObject.transform.localRotation = this.GetRotation();
			// Letters are laid along local x only; the whole line is tilted afterwards by the root
			// rotation.
			Vector3 localPosition = new Vector3(cursorX * inverseScaleX, 0f, 0f);
			gameObject.transform.localPosition = localPosition;
			textMesh.font = this._font;
			textMesh.text = c.ToString();
			textMesh.fontSize = this.fontSize;
			meshRenderer.material = this._font.material;
			textMesh.anchor = this.textAnchor;
			textMesh.color = Color.black;
			if (c == ' ')
			{
				startsWord = true;
				cursorX += this.spaceWidth * randomScale * 3f + this.customSpcaing * pivotScaleX;
			}
			else if (!startsWord)
			{
				cursorX += meshRenderer.bounds.size.x * randomScale + this.customSpcaing * pivotScaleX;
			}
			else
			{
				startsWord = false;
				// A word's first letter also subtracts smallMaxScale times the pivot scale; for
				// example, width 0.5, scale 1.4, spacing 3 and scale 1 advance 0.7 + 3 − 0.8 =
				// 2.9.
				cursorX += meshRenderer.bounds.size.x * randomScale + this.customSpcaing * pivotScaleX - this.smallMaxScale * pivotScaleX;
			}
			meshRenderer.sortingLayerID = this.layerSetter.sortingLayerID;
			meshRenderer.sortingOrder = this.layerSetter.sortingOrder;
			textOutline.outlineColor = this.outlineColor;
			// Each letter starts hidden; Update activates it when the reveal reaches its index.
			textMesh.gameObject.SetActive(false);
		}
		base.transform.localRotation = this.GetRootRotation();
	}
	[Serializable]
	public class TextUnit
	{
		public MeshRenderer mesh;
		public TextMesh text;
		public TextMeshOutline outline;
	}
}
