/*
 * Carries the heart mark given by LittleWitch and counts down the agent's transformation. Init
 * adds a heart icon to the worker's UI and loads the normal and broken sprites. On each
 * FixedUpdate, once the agent enters MANAGE toward anything but the witch, the heart breaks and a
 * 5 to 10 second timer starts. Leaving that state or targeting the witch resets the heart and
 * stops the timer. When the timer finishes while the agent is in a passage, the witch's
 * MakeCreature turns the agent into a child creature.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class LittleWitchBuf : UnitBuf
{
	private AgentModel Agent
	{
		get
		{
			return base.model as AgentModel;
		}
	}

	public LittleWitchBuf(LittleWitch witch)
	{
		this._witch = witch;
		this.type = UnitBufType.LITTLEWITCH_HEART;
		// ONLY_ONE keeps a single heart buff per unit.
		this.duplicateType = BufDuplicateType.ONLY_ONE;
	}

	public override void Init(UnitModel model)
	{
		base.Init(model);
		if (base.model is WorkerModel)
		{
			WorkerModel workerModel = base.model as WorkerModel;
			BufStateUI.BufData bufData = workerModel.GetWorkerUnit().AddUnitBuf(this, this._witch.AnimScript.bufRenderer, true);
			if (bufData != null)
			{
				this.Effect = bufData.render.gameObject;
				this.originalSprite = Resources.Load<Sprite>("Sprites/CreatureSprite/LittleWitch/HeartNormal");
				this.brokenSprite = Resources.Load<Sprite>("Sprites/CreatureSprite/LittleWitch/HeartBroken");
				this.EffectAnimator = this.Effect.GetComponent<Animator>();
				if (AnimatorUtil.HasParameter(this.EffectAnimator, "Speed"))
				{
					// The animator stays frozen at speed 0 until a countdown starts.
					this.EffectAnimator.SetFloat("Speed", 0f);
				}
				this.ResetHeart();
			}
		}
	}

	public override void FixedUpdate()
	{
		if (this._activateTimer.started)
		{
			if (this.Agent.GetState() != AgentAIState.MANAGE || this.Agent.target == this._witch.model)
			{
				this._activateTimer.StopTimer();
				this.ResetHeart();
				this.EffectAnimator.SetFloat("Speed", 0f);
			}
			else if (this.Agent.GetMovableNode().GetPassage() != null)
			{
				// The pulse speeds up with the timer at 0.5 plus twice the Rate, so a Rate of 0.5
				// gives 1.5. RunTimer is called only while the agent is in a passage.
				this.EffectAnimator.SetFloat("Speed", 0.5f + this._activateTimer.Rate * 2f);
				if (this._activateTimer.RunTimer())
				{
					this._witch.MakeCreature(this.Agent);
				}
			}
		}
		else if (this.Agent.GetState() == AgentAIState.MANAGE && this.Agent.target != this._witch.model)
		{
			// Breaking the heart and starting the random countdown happen together, on the first
			// tick the agent manages another target.
			this.BreakHeart();
			this.EffectAnimator.SetFloat("Speed", 0.5f);
			this._activateTimer.StartTimer(UnityEngine.Random.Range(5f, 10f));
		}
	}

	private void BreakHeart()
	{
		Image component = this.Effect.GetComponent<Image>();
		component.sprite = this.brokenSprite;
	}

	private void ResetHeart()
	{
		Image component = this.Effect.GetComponent<Image>();
		component.sprite = this.originalSprite;
	}

	public override void OnDestroy()
	{
		// The UI heart object is destroyed together with the buff.
		UnityEngine.Object.Destroy(this.Effect);
		base.OnDestroy();
	}

	private LittleWitch _witch;

	private GameObject Effect;

	private Animator EffectAnimator;

	private Sprite originalSprite;

	private Sprite brokenSprite;

	private Timer _activateTimer = new Timer();

	private const float _min = 5f;

	private const float _max = 10f;

	private const string EffectSrc = "Effect/Creature/LittleWitch/LittleWitch_BufEffect";

	private const string BrokenSrc = "Sprites/CreatureSprite/LittleWitch/HeartBroken";

	private const string NormalSrc = "Sprites/CreatureSprite/LittleWitch/HeartNormal";

	private const string animParam = "Speed";

	private const float startFreq = 0.5f;

	private const float multiplier = 2f;

	private static Vector2 bodyPosFix = new Vector2(0f, 3.37f);
}
