/*
 * Extends a passage to show an alarm frame instead of its lights while any escaped creature it can
 * detect stands inside. Update scans the passage model's entered targets each frame, toggles the
 * frame and lights, then runs the base passage update.
 */
using UnityEngine;

public class PassageWayObject : PassageObject, IObserver
{
	public SpriteRenderer EscapeFrame;

	private GameObject escapedEffect;
	
	void Awake()
	{
		if (overlayShader != null)
			overlayShader.enabled = false;
		if (mouseFocus != null)
			mouseFocus.gameObject.SetActive(false);
	}

	void Start()
	{
		if (LightObjects != null)
			LightObjects.SetActive(true);
		if (EscapeFrame != null)
		{
			escapedEffect = EscapeFrame.gameObject;
		}

		if (model != null)
			Height = model.height;
		
	}

	protected override void Update()
	{
		bool escaped = false;
		foreach (var target in model.GetEnteredTargets())
		{
			if (target.GetUnit() is CreatureModel)
			{
				// Creatures that cannot be detected in a passage are skipped even when escaped.
				if (!(target.GetUnit() as CreatureModel).script.IsSensoredInPassage()) continue;
				if ((target.GetUnit() as CreatureModel)?.state == CreatureState.ESCAPE)
				{
					escaped = true;
					break;
				}
			}
		}
		// Without an EscapeFrame, nothing is toggled.
		if (escapedEffect != null)
		{
			if (!escapedEffect.activeInHierarchy)
			{
				if (escaped)
				{
					escapedEffect.SetActive(true);
					if (LightObjects != null)
						LightObjects.SetActive(false);
				}
			}
			if (escapedEffect.activeInHierarchy && !escaped)
			{
				escapedEffect.SetActive(false);
				if (LightObjects != null)
					LightObjects.SetActive(true);
			}
		}
		
		base.Update();
	}
	
}
