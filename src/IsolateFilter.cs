/*
 * Drives an overlay effect's Animator bool and holds it back while any filter registered as higher
 * priority is active. Setting Activated first caches the SpriteRenderer's sprite if it is not yet
 * cached. It then touches the Animator only when a sprite exists and no higher filter is active.
 * The Animator is fetched on every access, and the Image and SpriteRenderer are fetched from that
 * Animator's GameObject.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

[global::System.Serializable]
public class IsolateFilter : MonoBehaviour
{
	private Sprite _renderSprite;

	public IsolateFilterType type = IsolateFilterType.DUMMY;

	public bool hasSpecialAnimKey;

	public string specialAnimKey = "Play";

	[HideInInspector]
	public List<IsolateFilter> higherDisplayed = new List<IsolateFilter>();

	public bool _activated;

	[HideInInspector]
	public Sprite renderSprite
	{
		get
		{
			return _renderSprite;
		}
		set
		{
			_renderSprite = value;
			spriteRenderer.sprite = _renderSprite;
		}
	}

	public Animator renderAnim
	{
		get
		{
			Animator component = GetComponent<Animator>();
			if ((bool)component)
			{
				return component;
			}
			return null;
		}
	}

	public Image renderTarget
	{
		get
		{
			Image image = ((Component)renderAnim).GetComponent<Image>();
			if ((bool)image)
			{
				return image;
			}
			return null;
		}
	}

	public bool Activated
	{
		get
		{
			return _activated;
		}
		set
		{
			// The flag is stored even when the animation is suppressed, so lower filters checking
			// canDisplayed still see this filter as active.
			_activated = value;
			// Calling Start here caches the sprite if the setter runs before Unity has called
			// Start.
			if (_renderSprite == null)
			{
				Start();
			}
			if (!(_renderSprite == null))
			{
				if (canDisplayed() && (bool)renderSprite)
				{
					SetAnimValue(value);
				}
			}
		}
	}

	public SpriteRenderer spriteRenderer
	{
		get
		{
			SpriteRenderer component = ((Component)renderAnim).GetComponent<SpriteRenderer>();
			if ((bool)component)
			{
				return component;
			}
			return null;
		}
	}

	public Color renderColor
	{
		get
		{
			return spriteRenderer.color;
		}
		set
		{
			spriteRenderer.color = value;
		}
	}

	/// <summary>
	/// Returns true when no higher filter is registered or none of them is activated.
	/// </summary>
	public bool canDisplayed()
	{
		if (higherDisplayed.Count == 0)
		{
			return true;
		}
		foreach (IsolateFilter item in higherDisplayed)
		{
			if (item.Activated)
			{
				return false;
			}
		}
		return true;
	}

	public void AddHigherFilter(params IsolateFilter[] filter)
	{
		IsolateFilter[] array = filter;
		foreach (IsolateFilter item in array)
		{
			higherDisplayed.Add(item);
		}
	}

	/// <summary>
	/// A special key overrides the type table, and DAMAGE and unlisted types use PlayOnce.
	/// </summary>
	public string GetAnimKey()
	{
		if (hasSpecialAnimKey)
		{
			return specialAnimKey;
		}
		switch (type)
		{
		case IsolateFilterType.FEVER:
			return "Play";
		case IsolateFilterType.STATE:
			return "Play";
		case IsolateFilterType.DAMAGE:
			return "PlayOnce";
		case IsolateFilterType.SKILL:
			return "Play";
		case IsolateFilterType.ESCAPE:
			return "Play";
		default:
			return "PlayOnce";
		}
	}

	public void SetAnimValue(bool value)
	{
		// Damage filters always set their key to true and immediately clear _activated, so they
		// never stay active to block lower filters.
		if (type == IsolateFilterType.DAMAGE)
		{
			renderAnim.SetBool(GetAnimKey(), value: true);
			_activated = false;
		}
		else
		{
			renderAnim.SetBool(GetAnimKey(), value);
		}
	}

	public void SetAnimValueToFalse()
	{
		Activated = false;
	}

	public void Start()
	{
		if (_renderSprite == null)
		{
			_renderSprite = spriteRenderer.sprite;
		}
	}
}
