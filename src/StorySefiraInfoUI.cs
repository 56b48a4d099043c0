/*
 * Builds and shows the list of department leaders. Init hides the window, destroys every row under
 * targetLayout and creates a fresh StorySefiraInfoItemUI row for each sefira with a level above
 * zero, skipping KETHER and DAAT. OpenWindow and CloseWindow set IsActive. Setting it true
 * activates the object and calls Show on the sibling UIController, and setting it false calls
 * Hide.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class StorySefiraInfoUI : MonoBehaviour
{
	public GameObject infoItemPrefab;
	public Transform targetLayout;
	private List<StorySefiraInfoItemUI> _items;
	private bool _isActive;

	private UIController CTRL
	{
		get
		{
			return base.GetComponent<UIController>();
		}
	}

	public bool IsActive
	{
		get
		{
			return this._isActive;
		}
		private set
		{
			this._isActive = value;
			if (value)
			{
				// Closing calls only Hide, so the game object itself stays active.
				base.gameObject.SetActive(value);
				this.CTRL.Show();
			}
			else
			{
				this.CTRL.Hide();
			}
		}
	}

	public void Awake()
	{
		this._items = new List<StorySefiraInfoItemUI>();
	}

	private void Start()
	{
	}

	public void AddSefiraInfoItem(SefiraCharacterModel model)
	{
		// The row is parented under targetLayout, which is how Init later finds it to destroy it.
		// It is not added to _items.
		GameObject gameObject = UnityEngine.Object.Instantiate<GameObject>(this.infoItemPrefab, this.targetLayout);
		gameObject.SetActive(true);
		StorySefiraInfoItemUI component = gameObject.GetComponent<StorySefiraInfoItemUI>();
		component.Init(model);
	}

	public void OpenWindow()
	{
		this.IsActive = true;
	}

	public void CloseWindow()
	{
		UnityEngine.Debug.Log("Close");
		this.IsActive = false;
	}

	public void Init()
	{
		base.gameObject.SetActive(false);
		IEnumerator enumerator = this.targetLayout.GetEnumerator();
		try
		{
			while (enumerator.MoveNext())
			{
				object obj = enumerator.Current;
				Transform transform = (Transform)obj;
				// Destroy takes effect at the end of the frame, so the old rows still exist while
				// the new ones are added below.
				UnityEngine.Object.Destroy(transform.gameObject);
			}
		}
		finally
		{
			IDisposable disposable;
			if ((disposable = (enumerator as IDisposable)) != null)
			{
				disposable.Dispose();
			}
		}
		foreach (SefiraCharacterModel v in SefiraCharacterManager.instance.GetList())
		{
			if (v.level > 0 && v.sefira != SefiraEnum.KETHER && v.sefira != SefiraEnum.DAAT)
			{
				this.AddSefiraInfoItem(v);
			}
		}
	}
}
