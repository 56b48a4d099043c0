/*
 * Keeps one icon per status-effect type under a shared parent and resizes the icons so they fit a
 * fixed width. The dictionary is the only record of which effects are shown. Adding a type that is
 * already present returns its existing entry, and removing a type destroys its icon's GameObject.
 * Icon sizes are recomputed after every add and after every removal.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Pairs an icon GameObject with the Image that draws it; BufStateUI reads Render to set the sprite
/// and the size.
/// </summary>
public class BufRenderer : MonoBehaviour
{
	public Image Render;
}

public class BufStateUI : MonoBehaviour
{
	public static void Log(string log)
	{
		Debug.Log(BufStateUI.logPrefix + log);
	}

	public BufStateUI.BufData AddBuf(UnitBuf buf, Sprite sprite)
	{
		BufStateUI.BufData existingData = null;
		// Effect types are unique keys, so a second add of the same type is logged and returns the
		// first entry without making a new icon.
		if (this.dictionary.TryGetValue(buf.type, out existingData))
		{
			BufStateUI.Log("Duplicate " + buf.type);
			return existingData;
		}
		BufStateUI.BufData createdData = new BufStateUI.BufData();
		createdData.bufType = buf.type;
		BufStateUI.BufData newData = createdData;
		// A new GameObject has no BufRenderer yet, so the first branch runs and adds both
		// components here.
		GameObject gameObject = new GameObject("Buf:" + buf.type);
		BufRenderer component = gameObject.GetComponent<BufRenderer>();
		if (component == null)
		{
			component = gameObject.AddComponent<BufRenderer>();
			component.Render = component.gameObject.AddComponent<Image>();
		}
		else
		{
			component.Render = component.GetComponent<Image>();
		}
		// The local transform is reset after parenting so the icon sits at the parent's origin at
		// unit scale, whatever the parent's own transform is.
		component.transform.SetParent(this.parent);
		component.transform.localPosition = Vector3.zero;
		component.transform.localScale = Vector3.one;
		component.transform.localRotation = Quaternion.identity;
		component.Render.sprite = sprite;
		component.Render.GetComponent<RectTransform>().anchoredPosition = Vector2.zero;
		newData.render = component;
		this.dictionary.Add(newData.bufType, newData);
		this.SetList();
		return newData;
	}

	public BufStateUI.BufData AddBuf(UnitBuf buf, BufRenderer renderer, bool shouldCopy = false)
	{
		BufStateUI.BufData existingData = null;
		if (this.dictionary.TryGetValue(buf.type, out existingData))
		{
			BufStateUI.Log("Duplicate " + buf.type);
			return existingData;
		}
		BufStateUI.BufData createdData = new BufStateUI.BufData();
		createdData.bufType = buf.type;
		BufStateUI.BufData newData = createdData;
		// With shouldCopy set, the passed renderer is cloned, and the clone is the one shown and
		// stored; the given object is left where it was.
		if (shouldCopy)
		{
			GameObject gameObject = UnityEngine.Object.Instantiate<GameObject>(renderer.gameObject);
			BufRenderer component = gameObject.GetComponent<BufRenderer>();
			renderer = component;
		}
		newData.render = renderer;
		renderer.Render.transform.SetParent(this.parent);
		renderer.Render.transform.localPosition = Vector3.zero;
		renderer.Render.transform.localScale = Vector3.one;
		renderer.Render.transform.localRotation = Quaternion.identity;
		renderer.Render.GetComponent<RectTransform>().anchoredPosition = Vector2.zero;
		this.dictionary.Add(newData.bufType, newData);
		this.SetList();
		return newData;
	}

	private void SetList()
	{
		int iconCount = this.dictionary.Count;
		if (iconCount == 0)
		{
			return;
		}
		List<BufStateUI.BufData> list = new List<BufStateUI.BufData>(this.dictionary.Values);
		float iconSize = BufStateUI.default_ImageSize;
		// One or two icons keep a size of 128 each, and two of them fill the 256 range exactly.
		// From three icons on, the range is split evenly; for example, 4 icons give 256 / 4 = 64
		// units square.
		if (iconCount > 2)
		{
			iconSize = (float)BufStateUI.default_UIRange / (float)iconCount;
		}
		Vector2 sizeDelta = new Vector2(iconSize, iconSize);
		foreach (BufStateUI.BufData bufData in list)
		{
			bufData.render.Render.rectTransform.sizeDelta = sizeDelta;
		}
	}

	public void RemoveBuf(UnitBufType type)
	{
		BufStateUI.BufData bufData = null;
		// A type that is not present changes nothing here, but the remaining icons are still
		// resized.
		if (this.dictionary.TryGetValue(type, out bufData))
		{
			this.dictionary.Remove(type);
			UnityEngine.Object.Destroy(bufData.render.gameObject);
		}
		this.SetList();
	}

	private static string logPrefix = "<color=#AA2211>[BUF UI] </color>";

	private const float default_UIRange = 256f;

	private const float default_ImageSize = 128f;

	private const int factor = 2;

	public RectTransform parent;

	/// <summary>
	/// Keyed by effect type. Because it is public, code that edits it directly skips the logging,
	/// the duplicate check and the resizing done here.
	/// </summary>
	public Dictionary<UnitBufType, BufStateUI.BufData> dictionary = new Dictionary<UnitBufType, BufStateUI.BufData>();

	public class BufData
	{
		public UnitBufType bufType;

		public BufRenderer render;
	}
}
