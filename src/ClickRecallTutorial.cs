/*
 * Points at the recall button of the MALKUT recover gauge and completes when the recall-button
 * notice arrives. The observer is registered first in StartTutorial and removed both on completion
 * and when the component is disabled, so the subscription is dropped whichever happens first.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ClickRecallTutorial : Tutorial, IObserver
{
	public override void StartTutorial()
	{
		Notice.instance.Observe(NoticeName.OnClickRecallButton, this);
		List<SefiraRecoverGaugeUI> list = new List<SefiraRecoverGaugeUI>(UnityEngine.Object.FindObjectsOfType<SefiraRecoverGaugeUI>());
		using (List<SefiraRecoverGaugeUI>.Enumerator enumerator = list.GetEnumerator())
		{
			while (enumerator.MoveNext())
			{
				SefiraRecoverGaugeUI sefiraRecoverGaugeUI = enumerator.Current;
				// Only the MALKUT gauge is used. If none exists, the target canvas and arrow keep
				// their values and the tutorial still starts.
				if (sefiraRecoverGaugeUI.sefiraEnum == SefiraEnum.MALKUT)
				{
					// A MALKUT gauge without a button canvas ends the tutorial before it starts.
					if (!sefiraRecoverGaugeUI || !sefiraRecoverGaugeUI.buttonCanvas)
					{
						Debug.LogError("no sefira?");
						this.CompleteTutorial();
						return;
					}
					this.targetCanvas[0] = sefiraRecoverGaugeUI.buttonCanvas;
					this.ArrowTargets[0] = sefiraRecoverGaugeUI.buttonCanvas.gameObject;
					break;
				}
			}
		}
		base.StartTutorial();
	}

	public void OnNotice(string notice, params object[] param)
	{
		if (notice == NoticeName.OnClickRecallButton)
		{
			this.CompleteTutorial();
		}
	}

	private void OnDisable()
	{
		Notice.instance.Remove(NoticeName.OnClickRecallButton, this);
	}

	public override void CompleteTutorial()
	{
		Notice.instance.Remove(NoticeName.OnClickRecallButton, this);
		base.CompleteTutorial();
	}
}
