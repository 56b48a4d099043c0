/*
 * Shows a full-screen progress card that fades in and counts a percentage from one value up to
 * another. It then waits for a click before passing a story key back to the caller. Show stores
 * the texts, range, callback and story, resets the timer and turns on raycasting for the
 * background. Update then drives everything from _t on a fixed three-second timeline. OnClick does
 * nothing until that timeline ends; then it fires the callback once and starts a one-second
 * fade-out, which UpdateFade applies to every child Graphic.
 */
using UnityEngine;
using UnityEngine.UI;

public class StorySeedUI : MonoBehaviour
{
	public delegate void StorySeedEnd(string angelaStory);

	public Image BackgroundImage;
	public Text SefiraText;
	public Text PercentText;
	public Text BottomText;
	private bool _increasing;
	private float _t;
	private int _from;
	private int _to;
	private string _nextAngelaStory = string.Empty;
	private bool _fadeIn;
	private float _fadeT;
	private StorySeedUI.StorySeedEnd _callback;

	private void Start()
	{
	}

	private void Update()
	{
		if (this._increasing)
		{
			// From 0 to 1 seconds, the background and texts fade in with alpha equal to _t. From 1
			// to 3 seconds, the sefira text fades in over two seconds. After 3 seconds, everything
			// is fully opaque.
			this._t += Time.deltaTime;
			if (this._t < 1f)
			{
				this.BackgroundImage.color = new Color(0f, 0f, 0f, this._t);
				this.PercentText.color = new Color(1f, 1f, 1f, this._t);
				this.BottomText.color = new Color(1f, 1f, 1f, this._t);
				this.SefiraText.color = new Color(1f, 1f, 1f, 0f);
				this.PercentText.text = this._from + "%";
			}
			else if (this._t < 3f)
			{
				this.BackgroundImage.color = Color.black;
				this.PercentText.color = Color.white;
				this.BottomText.color = Color.white;
				this.SefiraText.color = new Color(1f, 1f, 1f, (this._t - 1f) / 2f);
				if (this._t < 1.5f)
				{
					this.PercentText.text = this._from + "%";
				}
				else if (this._t >= 1.5f && this._t < 2.5f)
				{
					// The count runs over the second from 1.5 to 2.5 seconds. For example, with
					// _from 20, _to 60 and _t 2.0, Lerp(20, 60, 0.5) gives 40, so the text reads
					// "40%".
					int num = (int)Mathf.Lerp((float)this._from, (float)this._to, this._t - 1.5f);
					this.PercentText.text = num + "%";
				}
				else if (this._t >= 2.5f)
				{
					this.PercentText.text = this._to + "%";
				}
			}
			else
			{
				this.BackgroundImage.color = Color.black;
				this.PercentText.color = Color.white;
				this.BottomText.color = Color.white;
				this.SefiraText.color = Color.white;
				this.PercentText.text = this._to + "%";
			}
		}
		this.UpdateFade();
	}

	public void OnClick()
	{
		if (!this._increasing)
		{
			return;
		}
		// A click before 3 seconds is ignored. Clearing _callback and _increasing makes sure the
		// story is handed back only once.
		if (this._t >= 3f)
		{
			this._increasing = false;
			if (this._callback != null)
			{
				this._callback(this._nextAngelaStory);
			}
			this._callback = null;
			this.BackgroundImage.raycastTarget = false;
			this._fadeIn = false;
			// Setting _fadeIn to false with _fadeT at 1 makes UpdateFade lower the alpha from 1 to
			// 0 over one second. Because _increasing is now false, Update no longer overwrites
			// those alphas.
			this._fadeT = 1f;
		}
	}

	private void UpdateFade()
	{
		if (this._fadeIn && this._fadeT < 1f)
		{
			this._fadeT += Time.deltaTime;
			if (this._fadeT > 1f)
			{
				this._fadeT = 1f;
			}
			Graphic[] componentsInChildren = base.GetComponentsInChildren<Graphic>();
			Graphic[] array = componentsInChildren;
			for (int i = 0; i < array.Length; i++)
			{
				Graphic graphic = array[i];
				Color color = graphic.color;
				color.a = this._fadeT;
				graphic.color = color;
			}
		}
		else if (!this._fadeIn && this._fadeT > 0f)
		{
			// _fadeT is clamped at 0, then written as the alpha of every Graphic under this
			// object, including the ones Update colours.
			this._fadeT -= Time.deltaTime;
			if (this._fadeT < 0f)
			{
				this._fadeT = 0f;
			}
			Graphic[] componentsInChildren2 = base.GetComponentsInChildren<Graphic>();
			Graphic[] array2 = componentsInChildren2;
			for (int j = 0; j < array2.Length; j++)
			{
				Graphic graphic2 = array2[j];
				Color color2 = graphic2.color;
				color2.a = this._fadeT;
				graphic2.color = color2;
			}
		}
	}

	public void Show(string sefiraText, int from, int to, StorySeedUI.StorySeedEnd endCallback, string nextAngelaStroy)
	{
		this.SefiraText.text = sefiraText;
		this._increasing = true;
		this._nextAngelaStory = nextAngelaStroy;
		this._callback = endCallback;
		this._t = 0f;
		this._from = from;
		this._to = to;
		// The background stays a raycast target until OnClick turns it off.
		this.BackgroundImage.raycastTarget = true;
	}
}
