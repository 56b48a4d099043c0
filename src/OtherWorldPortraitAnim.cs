/*
 * Supplies effect instances and portrait canvas images for the OtherWorldPortrait creature.
 */
using UnityEngine;

public class OtherWorldPortraitAnim : CreatureAnimScript
{
	public BufRenderer bufRenderer;

	public GameObject initEffect;

	public GameObject deadEffect;

	public GameObject[] canvasImgs;

	public WorkerPortraitSetter workerPortrait;

	private OtherWorldPortrait _script;

	private global::WorkerSprite.WorkerSprite _agentSprite;

	private GameObject _curTargetEffect;

	private GameObject _curVictimEffect;

	public void SetScript(OtherWorldPortrait s)
	{
		_script = s;
	}

	public void SetAgentSprite(AgentModel am)
	{
		workerPortrait.SetWorker(am);
	}

	public GameObject SetEffect(int i, Transform t)
	{
		switch (i)
		{
		// Index 0 spawns the init effect and index 1 the dead effect, each as a child of t; any
		// other index returns null.
		case 0:
			return Object.Instantiate<GameObject>(initEffect, t);
		case 1:
			return Object.Instantiate<GameObject>(deadEffect, t);
		default:
			return null;
		}
	}

	public void SetPortraitCanvasImg(int idx)
	{
		// An index past the end changes nothing, a negative index hides every image, and a valid
		// index shows only that image. With 3 images, idx 1 hides images 0 and 2 and shows image
		// 1.
		if (idx >= canvasImgs.Length)
		{
			return;
		}
		for (int i = 0; i < canvasImgs.Length; i++)
		{
			canvasImgs[i].SetActive(false);
		}
		if (idx >= 0)
		{
			canvasImgs[idx].SetActive(true);
		}
	}
}
