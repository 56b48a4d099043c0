using System;
using UnityEngine;
using Spine;
using Spine.Unity;
using UnityEngine.Events;
using UnityEngine.Audio;

// Token: 0x02000547 RID: 1351
public class MotherBugAnim : StandingItemAnim, IAnimatorEventCalled, IOverlapOnclick
{
	// Token: 0x06002EDF RID: 11999 RVA: 0x002FB256 File Offset: 0x002F9456
	private void Awake()
	{
		// Stores the centre's resting local position; SetAnimation and the end of DigOut restore
		// it.
		this._defaultPosition = this.center.transform.localPosition;
	}

	// Token: 0x06002EE0 RID: 12000 RVA: 0x002FB26E File Offset: 0x002F946E
	public void SetScript(MotherBug script)
	{
		this.script = script;
		this.AttachHandler();
	}

	// Token: 0x06002EE1 RID: 12001 RVA: 0x002FB27D File Offset: 0x002F947D
	public void AttachHandler()
	{
		this.anim_skeleton.graphic.AnimationState.Complete += this.CompleteEvent;
		this.anim_skeleton.graphic.AnimationState.Event += this.EventHandler;
		this.anim_skeleton.graphic.AnimationState.Start += this.StartEvent;
	}

	// Token: 0x06002EE2 RID: 12002 RVA: 0x002FB2B9 File Offset: 0x002F94B9
	public void StartEvent(TrackEntry entry)
	{
		// The daughter index starts again from 0 at the start of every Spawn clip.
		if (entry.Animation.Name == "Spawn")
		{
			this._spawnCounter = 0;
			Debug.Log("init spawncounter");
		}
	}

	// Token: 0x06002EE3 RID: 12003 RVA: 0x002FB2E8 File Offset: 0x002F94E8
	public void EventHandler(TrackEntry entry, Spine.Event eventData)
	{
		string name = eventData.Data.Name;
		GameObject dirtEffect = null;
		Vector3 centerPosition = this.center.transform.position;
		// The effect offset from the centre is (1.3, 1.4). The x is mirrored when the bug faces
		// left, so dirt comes out on its facing side.
		float effectOffsetX = 1.3f;
		float effectOffsetY = 1.4f;
		float spawnEffectX = -0.1f;
		float spawnEffectY = 4.8f;
		if (this.script.Movable.GetDirection() == UnitDirection.LEFT)
		{
			effectOffsetX *= -1f;
		}
		Vector3 effectPosition = new Vector3(centerPosition.x + effectOffsetX, centerPosition.y + effectOffsetY, centerPosition.z);
		if (name != null)
		{
			if (!(name == "Create"))
			{
				if (!(name == "Eat"))
				{
					if (!(name == "Digin"))
					{
						// Digout makes dirt only after the first DigOut clip has completed; before
						// that, initEffect is still false.
						if (name == "Digout" && this.initEffect)
						{
							dirtEffect = Prefab.LoadPrefab("Effect/RandomEvent/HordeOfBugs/GroundExplode_Middle");
							dirtEffect.transform.position = effectPosition;
							dirtEffect.transform.localScale = Vector3.one;
							dirtEffect.transform.localRotation = Quaternion.identity;
						}
					}
					else
					{
						dirtEffect = Prefab.LoadPrefab("Effect/RandomEvent/HordeOfBugs/GroundExplode_Middle");
						dirtEffect.transform.position = effectPosition;
						dirtEffect.transform.localScale = Vector3.one;
						dirtEffect.transform.localRotation = Quaternion.identity;
					}
				}
				else
				{
					// The same damage call is made at the end of DigOut. The blood prefab is
					// picked by facing: bloodEffect_right or bloodEffect_left.
					this.script.GiveDamageInRange(3.7f, 1.8f);
					string path = string.Empty;
					if (this.script.Movable.GetDirection() == UnitDirection.RIGHT)
					{
						path = "right";
					}
					else
					{
						path = "left";
					}
					GameObject bloodEffect = Prefab.LoadPrefab("Effect/RandomEvent/HordeOfBugs/bloodEffect_" + path);
					bloodEffect.transform.SetParent(this.center.transform);
					bloodEffect.transform.localPosition = new Vector3(3.5f, 0.9f, 0f);
					bloodEffect.transform.localScale = Vector3.one;
					bloodEffect.transform.localRotation = Quaternion.identity;
				}
			}
			else
			{
				GameObject spawnEffect = Prefab.LoadPrefab("Effect/RandomEvent/HordeOfBugs/SpawnEffect");
				spawnEffect.transform.SetParent(this.center.transform);
				spawnEffect.transform.localPosition = new Vector3(spawnEffectX, spawnEffectY, 0f);
				spawnEffect.transform.localScale = Vector3.one;
				spawnEffect.transform.localRotation = Quaternion.identity;
				// Each Create event passes the next index, 0, 1, 2 and so on, to CreateDaughter.
				this.script.CreateDaughter(this._spawnCounter++);
			}
		}
	}

	// Token: 0x06002EE4 RID: 12004 RVA: 0x002FB5E0 File Offset: 0x002F97E0
	public void CompleteEvent(TrackEntry entry)
	{
		string name = entry.Animation.Name;
		if (name != null)
		{
			// Every finishing clip except DigIn returns to the looping move and walks to the
			// entrance only if no command is running, so an order already given is not overridden.
			if (!(name == "DigOut"))
			{
				if (!(name == "Create"))
				{
					if (!(name == "Eat"))
					{
						if (!(name == "Spawn"))
						{
							if (name == "DigIn")
							{
								this.script.OnDisappear();
							}
						}
						else
						{
							this.SetAnimation(MotherBug.AnimationState.MOVE);
							this.script.SetPhase(MotherBug.MotherPhase.Default);
							// After spawning, the next spawn is timed 20 s later.
							this.script.makeChildTimer.StartTimer(20f);
							if (this.script.Model.GetCurrentCmd() == null)
							{
								this.script.Model.MoveToNode(this.script.entranceNode, new StandingCommand.OnCommandEnd(this.script.ReadyToTeleport));
							}
						}
					}
					else
					{
						this.SetAnimation(MotherBug.AnimationState.MOVE);
						this.script.SetPhase(MotherBug.MotherPhase.Default);
						if (this.script.Model.GetCurrentCmd() == null)
						{
							this.script.Model.MoveToNode(this.script.entranceNode, new StandingCommand.OnCommandEnd(this.script.ReadyToTeleport));
						}
					}
				}
				else
				{
					this.SetAnimation(MotherBug.AnimationState.MOVE);
					this.script.SetPhase(MotherBug.MotherPhase.Default);
					if (this.script.Model.GetCurrentCmd() == null)
					{
						this.script.Model.MoveToNode(this.script.entranceNode, new StandingCommand.OnCommandEnd(this.script.ReadyToTeleport));
					}
				}
			}
			else
			{
				this.SetAnimation(MotherBug.AnimationState.MOVE);
				this.script.SetPhase(MotherBug.MotherPhase.Default);
				this.script.GiveDamageInRange(3.7f, 1.8f);
				this.initEffect = true;
				if (this.script.Model.GetCurrentCmd() == null)
				{
					this.script.Model.MoveToNode(this.script.entranceNode, new StandingCommand.OnCommandEnd(this.script.ReadyToTeleport));
				}
				this.center.transform.localPosition = this._defaultPosition;
			}
		}
	}

	// Token: 0x06002EE5 RID: 12005 RVA: 0x002FB75E File Offset: 0x002F995E
	public void SoundMake(string src)
	{
		// Sounds are skipped when the bug is far from the camera.
		if (!this.script.CanRangeInCamera())
		{
			return;
		}
		this.src.Stop();
		this.src.PlayOneShot(Resources.Load<AudioClip>("Sounds/" + src));
	}

	// Token: 0x06002EE6 RID: 12006 RVA: 0x002FB79C File Offset: 0x002F999C
	public void MakeSound(string src, float volume)
	{
		if (!this.script.CanRangeInCamera())
		{
			return;
		}
		this.src.Stop();
		this.src.PlayOneShot(Resources.Load<AudioClip>("Sounds/" + src), volume);
	}

	// Token: 0x06002EE7 RID: 12007 RVA: 0x002FB7D7 File Offset: 0x002F99D7
	public void SetActive(bool state)
	{
		this.unit.canvas.gameObject.SetActive(state);
	}

	// Token: 0x06002EE8 RID: 12008 RVA: 0x002FB7F0 File Offset: 0x002F99F0
	public void SetAnimation(MotherBug.AnimationState animState)
	{
		int stateIndex = (int)animState;
		bool loop = false;
		// Resets the elapsed time and centre offset so the MADE_BY_THIRD hop in Update starts from
		// rest.
		this._currentState = animState;
		this._elapsedTime = 0f;
		this.center.transform.localPosition = this._defaultPosition;
		switch (animState)
		{
		case MotherBug.AnimationState.ATTACK:
			this.MakeSound(MotherBugAnim.sound_src + MotherBugAnim.soundString[stateIndex], MotherBugAnim.volume[stateIndex]);
			break;
		// MADE_BY_THIRD has no entry of its own in the arrays. It uses index 1, the DigOut sound
		// and clip, at the SoundMake volume and not at volume[1].
		case MotherBug.AnimationState.MADE_BY_THIRD:
			if (this.script.defaultSound != null && this.script.defaultSound.src.isPlaying)
			{
				this.script.defaultSound.Stop();
				this.script.defaultSound = null;
			}
			this.SoundMake(MotherBugAnim.sound_src + MotherBugAnim.soundString[1]);
			break;
		case MotherBug.AnimationState.MOVE:
			// The move loop starts only if none is playing, so coming back to MOVE does not stack
			// loops.
			if (this.script.defaultSound == null)
			{
				this.script.defaultSound = SoundEffectPlayer.Play(MotherBugAnim.sound_src + MotherBugAnim.soundString[stateIndex], this.center.transform, MotherBugAnim.volume[stateIndex]);
			}
			loop = true;
			break;
		default:
			if (this.script.defaultSound != null && this.script.defaultSound.src.isPlaying)
			{
				this.script.defaultSound.Stop();
				this.script.defaultSound = null;
			}
			this.MakeSound(MotherBugAnim.sound_src + MotherBugAnim.soundString[stateIndex], MotherBugAnim.volume[stateIndex]);
			break;
		}
		// MADE_BY_THIRD is outside animString, so it plays the DigOut clip instead.
		if (animState == MotherBug.AnimationState.MADE_BY_THIRD)
		{
			this.SetAnimation(MotherBugAnim.animString[1], loop);
			return;
		}
		this.SetAnimation(MotherBugAnim.animString[stateIndex], loop);
	}

	// Token: 0x06002EE9 RID: 12009 RVA: 0x002FB97F File Offset: 0x002F9B7F
	protected override void Update()
	{
		this._elapsedTime += Time.deltaTime;
		if (this._currentState == MotherBug.AnimationState.MADE_BY_THIRD)
		{
			// The height is the parabola -10(t+0.4)(t-0.633). It is 2.53 at t=0, peaks near 3.2 at
			// t≈0.12, and reaches 0 at t=0.633. Z is 0.01 until t=0.32.
			this.center.transform.localPosition = this._defaultPosition + new Vector3(0f, -(this._elapsedTime + 0.4f) * (this._elapsedTime - 0.633f) * 10f, (this._elapsedTime >= 0.32f) ? 0f : 0.01f);
		}
	}

	// Token: 0x06002EEA RID: 12010 RVA: 0x002FB9BE File Offset: 0x002F9BBE
	public void SetAnimation(string state)
	{
		this.anim_skeleton.UpdateAnimation(state, false);
	}

	// Token: 0x06002EEB RID: 12011 RVA: 0x002FB9CD File Offset: 0x002F9BCD
	public void SetAnimation(string state, bool loop)
	{
		this.anim_skeleton.UpdateAnimation(state, loop);
	}

	// Token: 0x06002EEC RID: 12012 RVA: 0x00049E1B File Offset: 0x0004801B
	public void Dead()
	{
	}

	// Token: 0x06002EED RID: 12013 RVA: 0x00049E1B File Offset: 0x0004801B
	public void AnimReset()
	{
	}

	// Token: 0x06002EEE RID: 12014 RVA: 0x00049E1B File Offset: 0x0004801B
	public void AgentReset()
	{
	}

	// Token: 0x06002EEF RID: 12015 RVA: 0x00049E1B File Offset: 0x0004801B
	public void AnimatorEventInit()
	{
	}

	// Token: 0x06002EF0 RID: 12016 RVA: 0x00049E1B File Offset: 0x0004801B
	public void AttackCalled(int i)
	{
	}

	// Token: 0x06002EF1 RID: 12017 RVA: 0x00049E1B File Offset: 0x0004801B
	public void AttackDamageTimeCalled()
	{
	}

	// Token: 0x06002EF2 RID: 12018 RVA: 0x00049E1B File Offset: 0x0004801B
	public void CreatureAnimCall(int i, CreatureBase script)
	{
	}

	// Token: 0x06002EF3 RID: 12019 RVA: 0x00049E1B File Offset: 0x0004801B
	public void OnCalled()
	{
	}

	// Token: 0x06002EF4 RID: 12020 RVA: 0x00049E1B File Offset: 0x0004801B
	public void OnCalled(int i)
	{
	}

	// Token: 0x06002EF5 RID: 12021 RVA: 0x00049E1B File Offset: 0x0004801B
	public void SimpleReset()
	{
	}

	// Token: 0x06002EF6 RID: 12022 RVA: 0x002FB9DC File Offset: 0x002F9BDC
	private void FixedUpdate()
	{
		if (this.updateAnim)
		{
			this.SetAnimation(this.updateAnimState);
			this.updateAnim = false;
		}
	}

	// Token: 0x06002EF7 RID: 12023 RVA: 0x002FB9F8 File Offset: 0x002F9BF8
	public void OnClick()
	{
		// Clicks do nothing while the game is paused.
		if (Time.timeScale == 0f)
		{
			return;
		}
		OverlappedUIElement.MakeGunShot();
		// Each click deals 20 R damage.
		this.script.Model.TakeDamage(new DamageInfo(RwbpType.R, 20f));
	}

	// Token: 0x06002EF8 RID: 12024 RVA: 0x002FBA28 File Offset: 0x002F9C28
	public void OnEnter()
	{
		Debug.Log("Mouse enter");
		CursorManager.instance.CursorSet(MouseCursorType.SCOPE);
	}

	// Token: 0x06002EF9 RID: 12025 RVA: 0x002FBA3F File Offset: 0x002F9C3F
	public void OnExit()
	{
		CursorManager.instance.CursorSet(MouseCursorType.NORMAL);
	}

	// Token: 0x04004972 RID: 18802
	public const string effect_src = "Effect/RandomEvent/HordeOfBugs/";

	// Token: 0x04004973 RID: 18803
	public const string sound_src = "RandomEvent/HordeOfBugs/MotherBug/Bug2_";

	// Token: 0x04004974 RID: 18804
	public MotherBug script;

	// Token: 0x04004975 RID: 18805
	public AudioSource src;

	// Token: 0x04004976 RID: 18806
	private MotherBug.AnimationState updateAnimState = MotherBug.AnimationState.APPEAR;

	// Token: 0x04004977 RID: 18807
	private MotherBug.AnimationState _currentState = MotherBug.AnimationState.APPEAR;

	// Token: 0x04004978 RID: 18808
	public GameObject center;

	// Token: 0x04004979 RID: 18809
	public GameObject click;

	// Token: 0x0400497A RID: 18810
	public SkeletonUIEvent anim_skeleton;

	// Token: 0x0400497B RID: 18811
	private bool initEffect = false;

	// Token: 0x0400497C RID: 18812
	private bool updateAnim = false;

	// Token: 0x0400497D RID: 18813
	private int _spawnCounter;

	// Token: 0x0400497E RID: 18814
	private float _elapsedTime;

	// Token: 0x0400497F RID: 18815
	public static string[] soundString = new string[]
	{
		"Move",
		"DigOut",
		"DigIn",
		"Spawn",
		"Eat"
	};

	// Token: 0x04004980 RID: 18816
	public static string[] animString = new string[]
	{
		"Move",
		"DigOut",
		"DigIn",
		"Spawn",
		"Eat"
	};

	// Token: 0x04004981 RID: 18817
	public static float[] volume = new float[]
	{
		1f,
		0.4f,
		0.4f,
		1f,
		0.7f
	};

	// Token: 0x04004982 RID: 18818
	private Vector3 _defaultPosition;

	// Token: 0x02000548 RID: 1352
	private struct AnimationUpdateParamters
	{
		// Token: 0x04004983 RID: 18819
		public MotherBug.AnimationState animState;

		// Token: 0x04004984 RID: 18820
		public bool loop;
	}
}
