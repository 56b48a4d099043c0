/*
 * Fades in a loading screen's text lines and the map nodes the save has unlocked, and drives the
 * async map-layer load that sits behind it. OnEnable hides every graphic and builds the list of
 * unlocked nodes; Update then runs three per-frame fades: text lines in order, unlocked nodes one
 * by one, and finally the DAAT lines together. Once text and nodes are both done, a 30-frame
 * countdown clears LoadingScene.loadingScene. Loading ends when that flag is cleared and the map
 * layer is missing or no longer loading.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
public class ContinueLoadingScene : LoadingScene
{
	/// <summary>
	/// Each read returns a new random per-frame alpha step between 0.05 and 0.08, so the DAAT lines
	/// fade at different speeds.
	/// </summary>
	private static float alphaAdded_DaatLine
	{
		get
		{
			return UnityEngine.Random.Range(ContinueLoadingScene._alphaAdded_DaatLineMin, ContinueLoadingScene._alphaAdded_DaatLineMax);
		}
	}
	private void OnEnable()
	{
		this.sefiraIndexer = new List<int>();
		// The first text's colour, with alpha 0, is reused for every text, so all lines take that
		// colour; texts and sefiras must each hold at least one entry.
		Color white = this.texts[0].text.color;
		white.a = 0f;
		for (int i = 0; i < this.texts.Length; i++)
		{
			this.texts[i].text.color = white;
		}
		Color sefiraColor = this.sefiras[0].name.color;
		sefiraColor.a = 0f;
		for (int j = 0; j < this.sefiras.Length; j++)
		{
			if (this.sefiras[j].lines != null)
			{
				for (int k = 0; k < this.sefiras[j].lines.Length; k++)
				{
					this.sefiras[j].lines[k].color = new Color(255f, 255f, 255f, 0f);
				}
			}
			this.sefiras[j].sefira.color = new Color(255f, 255f, 255f, 0f);
			this.sefiras[j].name.color = sefiraColor;
		}
		for (int l = 0; l < this.daatLines.Length; l++)
		{
			this.daatLines[l].line.color = new Color(255f, 255f, 255f, 0f);
		}
		// The values added are positions in the sefiras array, so its inspector order must follow
		// this sequence: MALKUT at 0 through DAAT at 10.
		if (SefiraManager.instance.IsOpened(SefiraEnum.MALKUT))
		{
			this.sefiraIndexer.Add(0);
		}
		if (SefiraManager.instance.IsOpened(SefiraEnum.YESOD))
		{
			this.sefiraIndexer.Add(1);
		}
		if (SefiraManager.instance.IsOpened(SefiraEnum.NETZACH))
		{
			this.sefiraIndexer.Add(2);
		}
		if (SefiraManager.instance.IsOpened(SefiraEnum.HOD))
		{
			this.sefiraIndexer.Add(3);
		}
		if (SefiraManager.instance.IsOpened(SefiraEnum.TIPERERTH1))
		{
			this.sefiraIndexer.Add(4);
		}
		if (SefiraManager.instance.IsOpened(SefiraEnum.CHESED))
		{
			this.sefiraIndexer.Add(5);
		}
		if (SefiraManager.instance.IsOpened(SefiraEnum.GEBURAH))
		{
			this.sefiraIndexer.Add(6);
		}
		if (SefiraManager.instance.IsOpened(SefiraEnum.CHOKHMAH))
		{
			this.sefiraIndexer.Add(7);
		}
		if (SefiraManager.instance.IsOpened(SefiraEnum.BINAH))
		{
			this.sefiraIndexer.Add(8);
		}
		if (SefiraManager.instance.IsOpened(SefiraEnum.KETHER))
		{
			this.sefiraIndexer.Add(9);
		}
		if (SefiraManager.instance.IsOpened(SefiraEnum.DAAT))
		{
			this.sefiraIndexer.Add(10);
		}
		this.layerInited = false;
		this.textLoaded = false;
		this.sefiraLoaded = false;
		this.loadingCountDown = 30;
        this.currentIndex = 0;
		this.currentSefiraIndex = 0;
		this.isLoading = true;
		if (ExpandUI.instance != null)
		{
			ExpandUI.instance.SceneLoadAnim.gameObject.SetActive(false);
		}
	}
	private void Update()
	{
		// The map layer can appear after this object is enabled, so the load is started on the
		// first frame it exists, and only once.
		if (!this.layerInited && SefiraMapLayer.instance != null)
		{
			Debug.Log("MapLayer Init");
			this.layerInited = true;
			SefiraMapLayer.instance.LoadLayerAsync();
		}
		// Texts fade in strictly in order: the current one gains 0.04 alpha per frame (about 25
		// frames) before the next one starts, until the last one is opaque.
		Color color = this.texts[this.texts.Length - 1].text.color;
		if (color.a < 1f)
		{
			if (this.currentIndex < this.texts.Length)
			{
				Color color2 = this.texts[this.currentIndex].text.color;
                color2.a += ContinueLoadingScene._alphaAdded_Text;
				this.texts[this.currentIndex].text.color = color2;
				if (color2.a >= 1f)
				{
					this.currentIndex++;
				}
			}
		}
        else if (currentIndex >= 100)
        {
            textLoaded = true;
        }
        else
        {
            currentIndex += 1;
        }
		// Only one unlocked node animates at a time. Its connecting lines gain 0.13 per frame,
		// then the node and its name gain 0.13, then the index moves on.
		if (this.currentSefiraIndex < this.sefiraIndexer.Count)
		{
			ContinueLoadingScene.SefiraObject sefiraObject = this.sefiras[this.sefiraIndexer[this.currentSefiraIndex]];
			if (sefiraObject.lines.Length > 0)
			{
				Color color3 = sefiraObject.lines[0].color;
				if (color3.a < 1f)
				{
					for (int i = 0; i < sefiraObject.lines.Length; i++)
					{
						Color color4 = sefiraObject.lines[i].color;
						color4.a += 0.13f;
						sefiraObject.lines[i].color = color4;
					}
				}
				else
				{
					Color color5 = sefiraObject.sefira.color;
					if (color5.a < 1f)
					{
						Color color6 = sefiraObject.sefira.color;
						color6.a += 0.13f;
						sefiraObject.sefira.color = color6;
						Color color7 = sefiraObject.name.color;
						color7.a += 0.13f;
						sefiraObject.name.color = color7;
					}
					else
					{
						this.currentSefiraIndex++;
					}
				}
			}
			else if (sefiraObject.sefira.color.a < 1f)
			{
				Color color8 = sefiraObject.sefira.color;
				color8.a += ContinueLoadingScene._alphaAdded_Sefira;
				sefiraObject.sefira.color = color8;
				Color color9 = sefiraObject.name.color;
				color9.a += ContinueLoadingScene._alphaAdded_Sefira;
				sefiraObject.name.color = color9;
			}
			else
			{
				this.currentSefiraIndex++;
			}
		}
		else if (SefiraManager.instance.IsOpened(SefiraEnum.DAAT))
		{
			// flag stays true only if every DAAT line already had a step and was opaque before
			// this frame. The first pass only assigns each line's random step, so completion takes
			// at least one more frame.
			bool flag = true;
			for (int j = 0; j < this.daatLines.Length; j++)
			{
				if (this.daatLines[j].alphaAdded <= 0f)
				{
					this.daatLines[j].alphaAdded = ContinueLoadingScene.alphaAdded_DaatLine;
					flag = false;
				}
				else
				{
					Color color10 = this.daatLines[j].line.color;
					if (color10.a < 1f)
					{
						color10.a += this.daatLines[j].alphaAdded;
						this.daatLines[j].line.color = color10;
						flag = false;
					}
				}
			}
			if (flag)
			{
				this.sefiraLoaded = true;
			}
		}
		else
		{
			this.sefiraLoaded = true;
		}
		if (this.textLoaded && this.sefiraLoaded)
		{
			// loadingCountDown is reset in OnEnable, so every run waits
			// the 30 frames.
			if (this.loadingCountDown > 0)
			{
				this.loadingCountDown--;
			}
			else
			{
				LoadingScene.loadingScene = false;
			}
		}
		// The handover happens when the countdown has cleared the shared flag and the map is not
		// still loading. Setting loadingScene back to true re-arms it for the next loading screen.
		if (SefiraMapLayer.instance == null || !SefiraMapLayer.instance.nowLoading)
		{
			if (!LoadingScene.loadingScene)
			{
				this.isLoading = false;
				LoadingScene.loadingScene = true;
			}
		}
	}
	public ContinueLoadingScene.TextObject[] texts;
	public ContinueLoadingScene.SefiraObject[] sefiras;
	public ContinueLoadingScene.DaatLine[] daatLines;
	private int currentIndex;
	private int currentSefiraIndex;
	private List<int> sefiraIndexer;
	private bool textLoaded;
	private bool sefiraLoaded;
	private int loadingCountDown = 30;
	private const float _alphaAdded_Sefira = 0.065f;
	private const float _alphaAdded_Text = 0.04f;
	private const float _alphaAdded_DaatLineMin = 0.05f;
	private const float _alphaAdded_DaatLineMax = 0.08f;
	[Serializable]
	public class TextObject
	{
		public Text text;
		public int index;
	}
	[Serializable]
	public class SefiraObject
	{
		public Image[] lines;
		public Image sefira;
		public Text name;
	}
	[Serializable]
	public class DaatLine
	{
		public Image line;
		public float alphaAdded;
	}
}
