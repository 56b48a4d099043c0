/*
 * Lights the clock's lamps one per call with digits of the current local time and shows them again
 * in a roulette UI. Each ClockLamp holds one lamp's number sprite, particle and activation flag.
 * TurnOnLamp activates the first lamp not yet lit, and ResetLamp turns every lit lamp off.
 * ViewRoulette spawns the roulette prefab, copies the lamp sprites into it and lets the UI reveal
 * each number through DisplayNumber.
 */
using System;
using UnityEngine;
using Spine.Unity;

/// <summary>
/// 시간 되돌리기 시계
/// </summary>
public class ReverseClockAnim : CreatureAnimScript
{
	#region Sound Source Constant
	public const string _SOUND_SRC = "creature/ReverseClock/WarpClock_";
	#endregion

	[Serializable]
	public class ClockLamp
	{
		[SpineSlot]
		public string[] lamp;
		[SpineAttachment(currentSkinOnly: true)]
		public string[] lampAttach;
		public SpriteRenderer number;
		public bool isActivated;
		public GameObject particleObj;

		public void TurnOn(SkeletonAnimator skel, Sprite s)
		{
			particleObj.SetActive(true);
			isActivated = true;
			number.enabled = true;
			number.sprite = s;
		}
		public void TurnOff(SkeletonAnimator skel)
		{
			particleObj.SetActive(false);
			isActivated = false;
			number.enabled = false;
			number.sprite = null;
		}
	}

	public Sprite[] numSprites;
	public ClockLamp[] lampSlots;
	public GameObject rouletteObject;
	public SkeletonAnimator skelAnimator;
	public ReverseClockUI rouletteUI;
	public ReverseClockAnimEventHandler animEventHandler;
	private SpineOptimizerModule _module;
	public void SetModel(UnitModel model)
	{
		_module = new SpineOptimizerModule(skelAnimator.GetComponent<Spine.Unity.SkeletonRenderer>(), model, 1f);
	}
    private void Update()
    {
		if(_module != null)
			_module.Update();
    }
	public bool TurnOnLamp()
	{
		bool isFinish = true;
		// Example at 14:37: lamp 0 shows 1, lamp 1 shows 4, lamp 2 shows 3 and lamp 3 shows 7; any
		// lamp past index 3 gets sprite 0.
		for (int i = 0; i < lampSlots.Length; i++)
		{
			if (!lampSlots[i].isActivated)
			{
				DateTime dt = DateTime.Now;
				int idx = 0;
				switch (i)
				{
					case 0:
						idx = dt.Hour / 10;
						break;
					case 1:
						idx = dt.Hour % 10;
						break;
					case 2:
						idx = dt.Minute / 10;
						break;
					case 3:
						idx = dt.Minute % 10;
						break;
				}

				lampSlots[i].TurnOn(skelAnimator, numSprites[idx]);
				animEventHandler.PlayWorkStartSound();

				// Returns true when the lamp just lit is the last one, and also when no unlit lamp
				// was found; false when unlit lamps remain.
				if (i == lampSlots.Length - 1)
				{
					isFinish = true;
				}
				else
				{
					isFinish = false;
				}

				break;
			}
		}

		return isFinish;
	}

	public void ResetLamp()
    {
		for (int i = 0; i < lampSlots.Length; i++)
		{
			if (lampSlots[i].isActivated)
			{
				lampSlots[i].TurnOff(skelAnimator);
			}
		}
	}

	public void ViewRoulette()
    {
		rouletteUI = Instantiate(rouletteObject).GetComponentInChildren<ReverseClockUI>();
		rouletteUI.SetViewingEvent(DisplayNumber);
		rouletteUI.canvas.worldCamera = UIActivateManager.instance.GetCam();

		for (int i = 0; i < lampSlots.Length; i++)
		{
			// The UI's numSprites must have an entry at each lamp index.
			rouletteUI.SetSprites(i, lampSlots[i].number.sprite);
		}
	}

	public void HideRoulette()
    {
		if (rouletteUI != null)
			Destroy(rouletteUI.root);
    }

	private void DisplayNumber(int i)
    {
		rouletteUI.numSprites[i].enabled = true;
		rouletteUI.numSprites[i].transform.GetChild(0).gameObject.SetActive(true);
    }

}
