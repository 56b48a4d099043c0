/*
 * Runs a click-to-continue step: after a short lockout, a left-button release starts a countdown,
 * and the tutorial completes when that countdown runs out. StartTutorial first chooses the arrow
 * target from the global tutorial step and this step's Order. It skips the base start when that
 * lookup already had to complete the tutorial.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ClickTutorial : Tutorial
{
	public override void CheckIfHappening()
	{
		base.CheckIfHappening();
		// Clicks during the first blockTime seconds (1 by default, unaffected by Time.timeScale)
		// are ignored.
		if (this.blockTime > 0f)
		{
			this.blockTime -= Time.unscaledDeltaTime;
			return;
		}
		if (Input.GetMouseButtonUp(0))
		{
			this.pauseTimer = 0f;
			this.clicked = true;
		}
		// Timer counts down from the first release. With Timer 0 the tutorial completes on the
		// same call as the click; with 0.5 it completes about half a real second later.
		if (this.clicked)
		{
			this.Timer -= Time.unscaledDeltaTime;
			if (this.Timer < 0f)
			{
				this.CompleteTutorial();
			}
		}
	}

	public override void StartTutorial()
	{
		if (this.ArrowTargets.Length > 0)
		{
			// The flag is reset before SetArrow, so a value left over from an earlier run can't
			// suppress this start.
			this.completedEarly = false;
			this.SetArrow(GlobalGameManager.instance.tutorialStep);
			if (this.completedEarly)
			{
				return;
			}
		}
		base.StartTutorial();
	}

	private void SetArrow(int step)
	{
		// Any step other than 2 or 3 uses the first-step targets.
		switch (step)
		{
		case 1:
			this.SetArrow_FirstStep();
			return;
		case 2:
			this.SetArrow_SecondStep();
			return;
		case 3:
			this.SetArrow_ThirdStep();
			return;
		default:
			this.SetArrow_FirstStep();
			return;
		}
	}

	private void SetArrow_FirstStep()
	{
		IsolateRoom isolateRoom = UnityEngine.Object.FindObjectOfType<IsolateRoom>();
		List<SefiraRecoverGaugeUI> list = new List<SefiraRecoverGaugeUI>(UnityEngine.Object.FindObjectsOfType<SefiraRecoverGaugeUI>());
		SefiraRecoverGaugeUI sefiraRecoverGaugeUI = null;
		using (List<SefiraRecoverGaugeUI>.Enumerator enumerator = list.GetEnumerator())
		{
			while (enumerator.MoveNext())
			{
				SefiraRecoverGaugeUI sefiraRecoverGaugeUI2 = enumerator.Current;
				if (sefiraRecoverGaugeUI2.sefiraEnum == SefiraEnum.MALKUT)
				{
					// A MALKUT gauge without a button canvas completes the tutorial and sets
					// completedEarly, so StartTutorial won't run the base start afterwards.
					if (!sefiraRecoverGaugeUI2 || !sefiraRecoverGaugeUI2.buttonCanvas)
					{
						Debug.LogError("no sefira?");
						this.completedEarly = true;
						this.CompleteTutorial();
						return;
					}
					sefiraRecoverGaugeUI = sefiraRecoverGaugeUI2;
					break;
				}
			}
		}
		// Only Order values 14, 15, 40 and 41 retarget the arrow, and only when Unity finds an
		// IsolateRoom; any other Order leaves ArrowTargets[0] as it was.
		switch (this.Order)
		{
		case 14:
			if (isolateRoom != null)
			{
				this.ArrowTargets[0] = isolateRoom.ProgressBar.ActiveContorl;
			}
			break;
		case 15:
			if (isolateRoom != null)
			{
				this.ArrowTargets[0] = isolateRoom.CumlativeCubeCount.gameObject;
			}
			break;
		case 40:
			if (isolateRoom != null)
			{
				this.ArrowTargets[0] = isolateRoom.overloadUI.gameObject;
			}
			break;
		case 41:
			if (isolateRoom != null)
			{
				this.ArrowTargets[0] = isolateRoom.overloadUI.gameObject;
			}
			break;
		}
	}

	private void SetArrow_SecondStep()
	{
	}

	private void SetArrow_ThirdStep()
	{
		IsolateRoom isolateRoom = UnityEngine.Object.FindObjectOfType<IsolateRoom>();
		UnityEngine.Object.FindObjectOfType<SefiraRecoverGaugeUI>();
		// In the third step only Order 1 retargets the arrow, pointing it at the room's counter
		// control.
		if (this.Order == 1)
		{
			if (isolateRoom != null)
			{
				this.ArrowTargets[0] = isolateRoom.CounterActiveControl.gameObject;
			}
		}
	}

	public float Timer;

	private bool clicked;

	public float blockTime = 1f;

	private bool completedEarly;
}
