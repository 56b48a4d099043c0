using Spine;
using Spine.Unity;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.SceneManagement;

// Token: 0x02000543 RID: 1347
public class GrandmaBugAnim : StandingItemAnim, IAnimatorEventCalled
{
	// Token: 0x04004951 RID: 18769
	public GrandmaBug script;

	// Token: 0x04004952 RID: 18770
	public AudioSource src;

	// Token: 0x04004953 RID: 18771
	public GameObject center;

	// Token: 0x04004954 RID: 18772
	public SkeletonUIEvent anim_skeleton;

	// Token: 0x04004955 RID: 18773
	public AnimationCurve yValueCurve;

	// Token: 0x04004956 RID: 18774
	public GameObject appearEffect;

	// Token: 0x04004957 RID: 18775
	public const string soundPrefix = "RandomEvent/HordeOfBugs/Bug3_";

	// Token: 0x04004958 RID: 18776
	private const float eatTime = 44f / 60f;

	// Token: 0x04004959 RID: 18777
	private bool appearPosSet = false;

	// Token: 0x0400495A RID: 18778
	private bool updateAnim = false;

	// Token: 0x0400495B RID: 18779
	private GrandmaBug.AnimationState updateAnimState;

	// Token: 0x0400495C RID: 18780
	public Timer EatTimer = new Timer();

	// Token: 0x0400495D RID: 18781
	private bool enableControl = false;

	// Token: 0x0400495E RID: 18782
	public static string[] animString = new string[]
	{
		"Default",
		"Digout",
		"DigIn",
		"Spawn"
	};

	// Token: 0x0400495F RID: 18783
	public Timer appearTimer = new Timer();

	// Token: 0x04004961 RID: 18785
	private bool disappearEffectMake = false;

	// Token: 0x04004962 RID: 18786
	public List<GameObject> createEffect;

	// Token: 0x04004963 RID: 18787
	public GameObject disappearEffect;

	// Token: 0x04004964 RID: 18788
	private int currentEffectCount;

	// Token: 0x04004965 RID: 18789
	public float y_up = 5f;

	// Token: 0x04004966 RID: 18790
	private List<GrandmaBugAnim.AgentControl> currentControls = new List<GrandmaBugAnim.AgentControl>();

	/// <summary>
	/// Hides the canvas and subscribes to the skeleton's events, so call once per skeleton; a
	/// second call subscribes every handler again and each event then fires twice.
	/// </summary>
	public void SetScript(GrandmaBug script)
	{
		this.script = script;
		this.SetActive(false);
		this.AttachHandler();
	}

	/// <summary>
	/// Raises each target's lift height by y_up before the flight starts. The same list is kept,
	/// not copied, and is cleared when the Eat2 event arrives.
	/// </summary>
	public void StartDeadWorkerControl(List<GrandmaBugAnim.AgentControl> targets)
	{
		this.enableControl = true;
		foreach (GrandmaBugAnim.AgentControl agentControl in targets)
		{
			agentControl.distance_y += this.y_up;
		}
		this.currentControls = targets;
	}

	public void AttachHandler()
	{
		this.anim_skeleton.graphic.AnimationState.Complete += this.CompleteEvent;
		this.anim_skeleton.graphic.AnimationState.Event += this.HandleEvent;
		this.anim_skeleton.graphic.AnimationState.Start += this.StartEvent;
	}

	public void StartEvent(TrackEntry entry)
	{
		string name = entry.Animation.Name;
		// The appear timer runs for exactly the Digout clip's length, so its Rate moves from 0 to
		// 1 across the whole dig-out.
		if (name == "Digout")
		{
			this.appearTimer.StartTimer(entry.Animation.Duration);
		}
		if (name == "DigIn")
		{
			// Resets the spawn-effect index and the one-shot disappear guard each time DigIn
			// starts, so a later dig-in can show its effects again.
			this.currentEffectCount = 0;
			this.disappearEffectMake = false;
		}
		this.SoundMake(name);
	}

	public void AppearEffect()
	{
		this.appearEffect.SetActive(true);
	}

	public void AppearAnim()
	{
		this.unit.animTargetAnim.SetTrigger("Appear");
	}

	public void CompleteEvent(TrackEntry entry)
	{
		string name = entry.Animation.Name;
		// After Digout or Spawn ends, go back to the looping default clip and snap the centre back
		// to its resting offset.
		if (name == "Digout" || name == "Spawn")
		{
			this.SetAnimation(GrandmaBug.AnimationState.DEAFULT);
			this.appearPosSet = false;
			this.center.GetComponent<RectTransform>().anchoredPosition = Vector2.zero;
			this.appearTimer.StopTimer();
		}
		if (name == "DigIn")
		{
			this.script.OnDisappear();
		}
	}

	public void HandleEvent(TrackEntry entry, Spine.Event e)
	{
		string animName = entry.Animation.Name;
		string eventName = e.Data.Name;
		if (animName == "Digout")
		{
			if (eventName == "Eat")
			{
				// Starts the throw window of 44/60 s (about 0.733 s); FixedUpdate drives the
				// controlled agents along this timer.
				this.EatTimer.StartTimer(eatTime);
				this.script.InvokeAppearDamage();
				this.AppearEffect();
			}
			else if (eventName == "Eat2")
			{
				// Eat2 ends the throw. Stopping control and clearing the list here means
				// FixedUpdate no longer moves the agents.
				this.EatTimer.StopTimer();
				this.enableControl = false;
				this.currentControls.Clear();
			}
		}
		else if (animName == "Spawn")
		{
			if (eventName == "Create")
			{
				this.script.InvokeSpawn();
				// Each Create event uses the next entry of createEffect, so the list needs at
				// least as many entries as the Spawn clip has Create events.
				this.createEffect[this.currentEffectCount++].SetActive(true);
			}
		}
		else if (animName == "DigIn" && !this.disappearEffectMake && eventName == "Create")
		{
			this.disappearEffectMake = true;
			this.disappearEffect.SetActive(true);
			this.SoundMake("Shout");
		}
		// Close is handled for any animation, not only for the one cases above.
		if (eventName == "Close")
		{
			this.script.MakeCloseMentalDamage();
		}
	}

	public void SoundMake(string src)
	{
		// Stopping first cuts off a clip still playing on this source before the new one starts.
		this.src.Stop();
		AudioClip clip = Resources.Load<AudioClip>("Sounds/" + GrandmaBugAnim.soundPrefix + src);
		this.src.PlayOneShot(clip);
	}

	public void SetActive(bool state)
	{
		this.unit.canvas.gameObject.SetActive(state);
	}

	public void SetAnimation(GrandmaBug.AnimationState animState)
	{
		int num = (int)animState;
		bool loop = false;
		// APPEAR turns on the rising-centre offset in FixedUpdate; only DEAFULT loops, and every
		// other state plays once.
		if (animState == GrandmaBug.AnimationState.APPEAR)
		{
			this.appearPosSet = true;
		}
		if (animState == GrandmaBug.AnimationState.DEAFULT)
		{
			loop = true;
		}
		// The enum value is the index into animString, so the enum order must match that array.
		this.SetAnimation(GrandmaBugAnim.animString[num], loop);
	}

	public void SetAnimation(string state)
	{
		this.anim_skeleton.UpdateAnimation(state, false);
	}

	public void SetAnimation(string state, bool loop)
	{
		this.anim_skeleton.UpdateAnimation(state, loop);
	}

	public void Dead()
	{
	}

	public void AnimReset()
	{
	}

	public void AgentReset()
	{
	}

	public void AnimatorEventInit()
	{
	}

	public void AttackCalled(int i)
	{
	}

	public void AttackDamageTimeCalled()
	{
	}

	public void CreatureAnimCall(int i, CreatureBase script)
	{
	}

	public void OnCalled()
	{
	}

	public void OnCalled(int i)
	{
	}

	public void SimpleReset()
	{
	}

	private void FixedUpdate()
	{
		if (this.updateAnim)
		{
			this.SetAnimation(this.updateAnimState);
			this.updateAnim = false;
		}
		this.EatTimer.RunTimer();
		if (this.enableControl)
		{
			foreach (GrandmaBugAnim.AgentControl agentControl in this.currentControls)
			{
				agentControl.FixedExecute(this.EatTimer.elapsed, this.yValueCurve.Evaluate(this.EatTimer.Rate), this.EatTimer.maxTime);
			}
		}
		this.appearTimer.RunTimer();
		if (this.appearPosSet)
		{
			// The centre starts y_up below rest and rises to 0 as appearTimer.Rate goes from 0 to
			// 1. With y_up = 5 and Rate 0.4, the offset is -(5 - 2) = -3.
			float num = Mathf.Lerp(0f, this.y_up, this.appearTimer.Rate);
			this.center.GetComponent<RectTransform>().anchoredPosition = new Vector2(0f, -(this.y_up - num));
		}
	}

	// Token: 0x02000544 RID: 1348
	public class AgentControl
	{
		// Token: 0x06002EDA RID: 11994 RVA: 0x002FADF1 File Offset: 0x002F8FF1
		public void SetSpriteLayerSetter(SpriteLayerSetter setter)
		{
			this.setter = setter;
		}

		// Token: 0x06002EDB RID: 11995 RVA: 0x002FADFC File Offset: 0x002F8FFC
		public void FixedExecute(float elap, float yCurveVal, float max)
		{
			// progress is the share of the throw that has passed, from 0 to 1. x goes straight from the
			// start to the target, while the height is the linear lift times the curve value. With
			// distance_y 5, progress 0.5 and curve 1.2, the agent is 3 above its start.
			float progress = elap / max;
			float x = Mathf.Lerp(this.initalPosition.x, this.targetPosition.x, progress);
			Vector3 position = this.targetWorkerUnit.transform.position;
			float lift = Mathf.Lerp(0f, this.distance_y, progress);
			lift *= yCurveVal;
			this.targetWorkerUnit.transform.position = new Vector3(x, this.initalPosition.y + lift, position.z);
			// At 70% of the throw the agent moves to a lower sort layer; at 90% it bursts and is
			// hidden. The flags stop either step from repeating.
			if (!this.exploded && progress >= 0.9f)
			{
				this.exploded = true;
				this.MakeExplodeEffect();
			}
			if (!this.spritechanged && progress >= 0.7f)
			{
				this.ChangeLayer();
				this.spritechanged = true;
			}
		}

		// Token: 0x06002EDC RID: 11996 RVA: 0x002FAEB4 File Offset: 0x002F90B4
		private void MakeExplodeEffect()
		{
			ExplodeGutEffect explodeGutEffect = null;
			if (ExplodeGutManager.instance.MakeEffects(this.targetWorkerUnit.transform.position, ref explodeGutEffect))
			{
				explodeGutEffect.particleCount = UnityEngine.Random.Range(3, 9);
				ExplodeGutEffect explodeGutEffect2 = explodeGutEffect;
				explodeGutEffect2.ground = this.targetWorker.GetMovableNode().GetCurrentViewPosition().y;
				float max = 0f;
				float num = 0f;
				explodeGutEffect.Shoot(ExplodeGutEffect.Directional.CENTRAL, null);
				if (this.targetWorker.GetMovableNode().GetPassage() != null)
				{
					this.targetWorker.GetMovableNode().GetPassage().GetVerticalRange(ref max, ref num);
					explodeGutEffect.SetCurrentPassage(this.targetWorker.GetMovableNode().GetPassage());
				}
			}
			// The worker unit is hidden whether or not the gut effect could be made.
			this.targetWorkerUnit.gameObject.SetActive(false);
		}

		// Token: 0x06002EDD RID: 11997 RVA: 0x002FAF6A File Offset: 0x002F916A
		public void ChangeLayer()
		{
			this.setter.renderer.sortingOrder = 0;
			this.setter.OnClickButton();
		}

		// Token: 0x04004967 RID: 18791
		public WorkerModel targetWorker;

		// Token: 0x04004968 RID: 18792
		public WorkerUnit targetWorkerUnit;

		// Token: 0x04004969 RID: 18793
		public float distance_x;

		// Token: 0x0400496A RID: 18794
		public float distance_y;

		// Token: 0x0400496B RID: 18795
		public Vector2 initalPosition;

		// Token: 0x0400496C RID: 18796
		public Vector2 targetPosition;

		// Token: 0x0400496D RID: 18797
		private SpriteLayerSetter setter;

		// Token: 0x0400496E RID: 18798
		private bool exploded = false;

		// Token: 0x0400496F RID: 18799
		private bool spritechanged = false;
	}

	// Token: 0x02000546 RID: 1350
	private struct AnimationUpdateParamters
	{
		// Token: 0x04004970 RID: 18800
		public GrandmaBug.AnimationState animState;

		// Token: 0x04004971 RID: 18801
		public bool loop;
	}
}
