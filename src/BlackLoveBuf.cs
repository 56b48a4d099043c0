/*
 * Buf that takes an agent out of control. The constructor stops the agent's current action, and
 * Init forces a panic if needed and installs BlackLovePanicReady as the panic action. It watches
 * OnAgentPanicReturn and removes itself when this agent recovers. OnDestroy unsubscribes, destroys
 * any heart sprite made by MakeHeart, and clears the panic shadow.
 */
using System;
using UnityEngine;

public class BlackLoveBuf : UnitBuf, IObserver
{
	private SpriteRenderer renderer;

	private WorkerModel actor;

	public BlackLoveBuf(WorkerModel actor)
	{
		this.type = UnitBufType.BLACKLOVEBUF;
		this.actor = actor;
		actor.StopAction();
	}

	public override void Init(UnitModel model)
	{
		if (!this.actor.IsPanic())
		{
			// Mental is zeroed only when the agent is not already panicking; the BlackLove panic
			// action is installed in both cases.
			this.actor.mental = 0f;
			this.actor.Panic();
		}
		this.actor.CurrentPanicAction = new BlackLovePanicReady(this.actor, this);
		Notice.instance.Observe(NoticeName.OnAgentPanicReturn, this);
	}

	/// <summary>
	/// Does nothing per tick, without calling the base FixedUpdate.
	/// </summary>
	public override void FixedUpdate()
	{
	}

	private void GetControl()
	{
		this.actor.RemoveUnitBuf(this);
	}

	public override void OnDestroy()
	{
		Notice.instance.Remove(NoticeName.OnAgentPanicReturn, this);
		if (this.renderer)
		{
			UnityEngine.Object.Destroy(this.renderer.gameObject);
		}
		if (this.actor is AgentModel)
		{
			(this.actor as AgentModel).GetUnit().spriteSetter.SetPanicShadow(false, RwbpType.N);
		}
	}

	/// <summary>
	/// Creates a sprite object at the agent's eye gift position. Keeping it in renderer lets
	/// OnDestroy destroy it.
	/// </summary>
	public void MakeHeart()
	{
		Transform transform = this.actor.GetWorkerUnit().spriteSetter.GetGiftPos(EGOgiftAttachRegion.EYE).transform;
		GameObject gameObject = new GameObject("BlackLove_Heart");
		this.renderer = gameObject.AddComponent<SpriteRenderer>();
		gameObject.transform.SetParent(transform);
		gameObject.transform.localScale = new Vector3(0.55f, 0.55f, 1f);
		gameObject.transform.localRotation = Quaternion.Euler(Vector3.zero);
		gameObject.transform.localPosition = new Vector3(-0.172f, 0f, -0.01f);
		Sprite sprite = Resources.Load<Sprite>("SpineData/AgentCTRL/blackWorkerCTRL/eye_black_heart");
		this.renderer.sprite = sprite;
	}

	public void OnNotice(string notice, params object[] param)
	{
		if (notice == NoticeName.OnAgentPanicReturn)
		{
			AgentModel agentModel = param[0] as AgentModel;
			// Panic-return notices for other agents are ignored.
			if (agentModel == this.actor)
			{
				this.GetControl();
			}
		}
	}
}
