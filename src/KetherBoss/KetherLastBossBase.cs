/*
 * Drives the final Kether stage from collected energy, split into ten equal levels of the day's
 * energy need. Each Update ticks the active effects and timers. EnergyUpdate then sends a dialogue
 * line whenever the energy ratio passes the next scripted threshold. When energy reaches the next
 * level, it raises CurrentLevel, trims the excess and sets fillBlock. EnergyLevelChange starts
 * that level's effects, each held in one slot per effect type. OnStageStart must run first,
 * because it sets the energy maximum, the pivot, the background mover and the events the rest
 * relies on.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace KetherBoss
{
	public class KetherLastBossBase : KetherBossBase
	{
		/// <summary>
		/// Fills the dialogue schedule in ascending order. Each threshold goes into the queue and
		/// into the dictionary, where it maps to its array index, which later serves as the
		/// description index.
		/// </summary>
		public KetherLastBossBase()
		{
			this.type = KetherBossType.E4;
			this.sefiraEnum = SefiraEnum.KETHER;
			this.convEnergyQueue.Clear();
			this.convEnergyDic.Clear();
			for (int i = 0; i < KetherLastBossBase.convEnergyPercent.Length; i++)
			{
				float num = KetherLastBossBase.convEnergyPercent[i];
				this.convEnergyQueue.Enqueue(num);
				this.convEnergyDic.Add(num, i);
			}
		}

		public Transform EffectPivot { get; private set; }

		public KetherLastBossBase.KetherLastEvent LightOnEvent
		{
			get
			{
				return this._lightOnEvent;
			}
		}

		/// <summary>
		/// Returns 100 once the queue is empty, a ratio that energy never normally reaches, so
		/// EnergyUpdate stops dequeuing instead of calling Dequeue on an empty queue.
		/// </summary>
		private float _currentQueueTop
		{
			get
			{
				if (this.convEnergyQueue.Count > 0)
				{
					return this.convEnergyQueue.Peek();
				}
				return 100f;
			}
		}

		/// <summary>
		/// Energy per level, for example 1000 * 0.1 = 100 when the day needs 1000.
		/// </summary>
		private float EnergyUnit
		{
			get
			{
				return this._energyMax * KetherLastBossBase._energyLevelInv;
			}
		}

		public int CurrentLevel { get; private set; }

		/// <summary>
		/// Returns the effect already in the slot unless overwrite is set; otherwise creates a new
		/// instance for the type, stores it and calls OnStart. A type with no case keeps whatever
		/// the slot held.
		/// </summary>
		public KetherLastEffectBase AddEffect(KetherLastEffectType type, bool overwrite = false)
		{
			KetherLastEffectBase ketherLastEffectBase = this._effects[(int)type];
			if (ketherLastEffectBase != null && !overwrite)
			{
				return ketherLastEffectBase;
			}
			switch (type)
			{
			case KetherLastEffectType.WHITEFADE:
				ketherLastEffectBase = new WhiteFadeEffect(this);
				break;
			case KetherLastEffectType.MOVE_BACKGROUND:
				ketherLastEffectBase = new BackGroundMoveEffect(this);
				break;
			case KetherLastEffectType.CONCENTRATION_LIGHT:
				ketherLastEffectBase = new EnergyConcentrateEffect(this);
				break;
			case KetherLastEffectType.FIRE_LIGHT:
				ketherLastEffectBase = new FireLightEffect(this);
				break;
			case KetherLastEffectType.MOVE_CAMERA:
				ketherLastEffectBase = new MoveCameraEffect(this);
				break;
			case KetherLastEffectType.FADEOUT:
				ketherLastEffectBase = new FadeoutEffect(this);
				break;
			case KetherLastEffectType.ROTATE_CAMERA:
				ketherLastEffectBase = new CameraRotationEvent(this);
				break;
			}
			this._effects[(int)type] = ketherLastEffectBase;
			if (ketherLastEffectBase != null)
			{
				ketherLastEffectBase.OnStart();
			}
			return ketherLastEffectBase;
		}

		public KetherLastEffectBase GetEffect(KetherLastEffectType type)
		{
			return this._effects[(int)type];
		}

		/// <summary>
		/// Calls OnDestroy and empties the slot, so a later AddEffect without overwrite builds a
		/// fresh instance.
		/// </summary>
		public void TerminateEffect(KetherLastEffectType type)
		{
			KetherLastEffectBase effect = this.GetEffect(type);
			if (effect != null)
			{
				effect.OnDestroy();
				this._effects[(int)type] = null;
			}
		}

		public override bool IsStartEmergencyBgm()
		{
			// Plays the first of the three tracks registered in OnStageStart, and returns false.
			SefiraBossManager.Instance.PlayBossBgm(0);
			return false;
		}

		public void TurnOnArriveEarthquake()
		{
			// Keeps the filter's current speed so Update can ease it to zero over these 3 seconds.
			this._arriveEarthquakeTimer.StartTimer(3f);
			CameraFilterPack_FX_EarthQuake component = Camera.main.GetComponent<CameraFilterPack_FX_EarthQuake>();
			if (component != null)
			{
				component.enabled = true;
				this._startEqSpeed = component.Speed;
			}
		}

		public override void OnStageStart()
		{
			// The UI camera filter is switched off for this stage.
			CameraFilterPack_AAA_SuperComputer uicamFilter = SefiraBossUI.Instance.GetUICamFilter(false);
			if (uicamFilter != null)
			{
				uicamFilter.enabled = false;
			}
			// Used as the full energy target; levels and thresholds are fractions of it.
			this._energyMax = StageTypeInfo.instnace.GetEnergyNeed(PlayerModel.instance.GetDay());
			this.CurrentLevel = 0;
			this.EffectPivot = EffectLayer.currentLayer.KetherPivot;
			// A child object is created under the layer's pivot and EffectPivot is rebound to it,
			// so effects attach to this child rather than to the layer's pivot.
			GameObject concentratePivot = new GameObject("KetherEnergyConcentrate");
			concentratePivot.transform.SetParent(this.EffectPivot);
			concentratePivot.transform.localPosition = Vector3.zero;
			concentratePivot.transform.localScale = Vector3.one;
			concentratePivot.transform.localRotation = Quaternion.Euler(Vector3.zero);
			this.EffectPivot = concentratePivot.transform;
			BackgroundLayer.CurrentLayer.LoadKetherFrame();
			GameObject moverObject = Prefab.LoadPrefab("Effect/SefiraBoss/Kether/KetherBackgroundMover");
			this.backgroundMover = moverObject.GetComponent<KetherBackgroundMover>();
			moverObject.transform.SetParent(BackgroundLayer.CurrentLayer.transform);
			moverObject.transform.localPosition = new Vector3(0f, -200f, 0f);
			moverObject.transform.localScale = Vector3.one;
			moverObject.transform.localRotation = Quaternion.Euler(Vector3.zero);
			// The mover stays inactive until level 6 turns it on.
			moverObject.SetActive(false);
			string[] bgmArray = new string[]
			{
				KetherLastBossBase.bgm0,
				KetherLastBossBase.bgm1,
				KetherLastBossBase.bgm2
			};
			SefiraBossManager.Instance.AddBossBgm(bgmArray);
			// The ending background gets two hooks: ActivateBackground runs from
			// DestroyBackgroundMover, and TurnOnLight is exposed through LightOnEvent.
			EndingBackground endingBackground = EndingBackground.CreateEndingBackground(this._energyMax);
			this._groundLevelBgTurnOn = new KetherLastBossBase.KetherLastEvent(endingBackground.ActivateBackground);
			this._lightOnEvent = new KetherLastBossBase.KetherLastEvent(endingBackground.TurnOnLight);
			// While this 2-second delay runs, EnergyUpdate sends no dialogue.
			this._startDelayTimer.StartTimer(2f);
		}

		public void DestroyBackgroundMover()
		{
			if (this.backgroundMover)
			{
				UnityEngine.Object.Destroy(this.backgroundMover.gameObject);
				this.backgroundMover = null;
			}
			if (this._groundLevelBgTurnOn != null)
			{
				this._groundLevelBgTurnOn();
			}
			CameraFilterPack_FX_EarthQuake component = Camera.main.GetComponent<CameraFilterPack_FX_EarthQuake>();
			if (component != null)
			{
				component.enabled = false;
			}
			// The frame call is wrapped so that an exception there is logged instead of stopping
			// the method.
			try
			{
				BackgroundLayer.CurrentLayer.KetherFrameEarthquake(false);
			}
			catch (Exception ex)
			{
				Debug.LogError(ex);
			}
		}

		public override void Update()
		{
			// Effects and timers are ticked before EnergyUpdate, so a level change made this frame
			// starts its effects on the next tick.
			base.Update();
			for (int i = 0; i < this._effects.Length; i++)
			{
				if (this._effects[i] != null)
				{
					this._effects[i].Update();
				}
			}
			if (this._startDelayTimer.started)
			{
				this._startDelayTimer.RunTimer();
			}
			if (this._arriveEarthquakeTimer.started)
			{
				// Assumes the camera carries the earthquake filter that TurnOnArriveEarthquake
				// enabled. Its speed falls linearly from the stored start speed to 0, and the
				// filter is switched off when the timer ends.
				CameraFilterPack_FX_EarthQuake component = Camera.main.GetComponent<CameraFilterPack_FX_EarthQuake>();
				float num = Mathf.Lerp(this._startEqSpeed, 0f, this._arriveEarthquakeTimer.Rate);
				component.Speed = num;
				if (this._arriveEarthquakeTimer.RunTimer())
				{
					component.enabled = false;
				}
			}
			this.EnergyUpdate();
		}

		/// <summary>
		/// Caps energy at the current level's share. With a maximum of 1000 at level 3, energy 340
		/// loses 40 and ends at 300. Energy below the cap is left alone.
		/// </summary>
		private void FixEnergy()
		{
			float energy = EnergyModel.instance.GetEnergy();
			float levelCap = this._energyMax * (float)this.CurrentLevel * KetherLastBossBase._energyLevelInv;
			float excess = energy - levelCap;
			if (excess > 0f)
			{
				EnergyModel.instance.SubEnergy(excess);
			}
		}

		private void EnergyUpdate()
		{
			// While fillBlock is set, energy is held at the level cap every frame, and no
			// thresholds or levels are checked.
			if (EnergyModel.instance.fillBlock)
			{
				this.FixEnergy();
				return;
			}
			float energy = EnergyModel.instance.GetEnergy();
			float energyRatio = energy / this._energyMax;
			// At most one threshold is dequeued per frame. A ratio of 0.35 walks through 0, 0.1,
			// 0.2 and 0.3 over four frames. Each index is removed from the dictionary once it has
			// been sent.
			if (!this._startDelayTimer.started && energyRatio >= this._currentQueueTop)
			{
				float key = this.convEnergyQueue.Dequeue();
				int descIndex = -1;
				if (this.convEnergyDic.TryGetValue(key, out descIndex))
				{
					string str = string.Empty;
					if (SefiraBossManager.Instance.TryGetBossDesc(SefiraEnum.KETHER, SefiraBossDescType.DEFAULT, descIndex, out str))
					{
						Notice.instance.Send(NoticeName.KetherConversation, new object[]
						{
							str
						});
					}
					this.convEnergyDic.Remove(key);
				}
			}
			// Raises the level by at most one per call. With a unit of 100 and energy 250 at level
			// 0, the level becomes 1, energy is trimmed to 100 and fillBlock is set.
			int reachedLevel = (int)(energy / this.EnergyUnit);
			if (reachedLevel >= this.CurrentLevel + 1)
			{
				this.CurrentLevel++;
				this.FixEnergy();
				EnergyModel.instance.fillBlock = true;
				this.EnergyLevelChange(this.CurrentLevel);
			}
			// At level 9, the concentration light's rate is refreshed every unscaled second to the
			// progress within the last level. With a maximum of 1000 and energy 950, that is (950
			// - 900) / 100 = 0.5. This relies on level 9 having added that effect.
			if (this.CurrentLevel == 9)
			{
				if (!this._contUpdateTimer.started)
				{
					this._contUpdateTimer.StartTimer(1f);
				}
				if (this._contUpdateTimer.RunTimer())
				{
					float levelEnergy = KetherLastBossBase._energyLevelInv * this._energyMax;
					float energyInLevel = energy - (float)this.CurrentLevel * levelEnergy;
					float levelProgress = energyInLevel / levelEnergy;
					EnergyConcentrateEffect energyConcentrateEffect = this.GetEffect(KetherLastEffectType.CONCENTRATION_LIGHT) as EnergyConcentrateEffect;
					energyConcentrateEffect.SetRate(levelProgress);
					this._contUpdateTimer.StartTimer(1f);
				}
			}
			else if (this._contUpdateTimer.started)
			{
				this._contUpdateTimer.StopTimer();
			}
			// Once energy passes 91% of the maximum at level 9 or above, the fire light is
			// started, and only once thanks to _lastInit.
			if (this.CurrentLevel >= 9 && !this._lastInit && energy >= 0.91f * this._energyMax)
			{
				this._lastInit = true;
				FireLightEffect fireLightEffect = this.AddEffect(KetherLastEffectType.FIRE_LIGHT, false) as FireLightEffect;
				fireLightEffect.StartEffect();
			}
		}

		public override void FixedUpdate()
		{
			base.FixedUpdate();
			for (int i = 0; i < this._effects.Length; i++)
			{
				if (this._effects[i] != null)
				{
					this._effects[i].FixedUpdate();
				}
			}
		}

		public void EnergyLevelChange(int currentLevel)
		{
			// Levels 1 to 5 rebuild the camera rotation each time. Level 6 starts the second
			// track, activates the background mover and creates the background movement. Levels 7
			// and 8 reuse that movement with larger distances. Level 9 creates the concentration
			// light, and level 10 fills it and moves the camera.
			switch (currentLevel)
			{
			case 1:
			case 2:
			case 3:
			case 4:
			case 5:
			{
				KetherLastEffectBase ketherLastEffectBase = this.AddEffect(KetherLastEffectType.ROTATE_CAMERA, true);
				(ketherLastEffectBase as CameraRotationEvent).StartRotation(currentLevel);
				break;
			}
			case 6:
			{
				SefiraBossManager.Instance.PlayBossBgm(1);
				// This relies on the mover created in OnStageStart not yet being removed by
				// DestroyBackgroundMover.
				this.backgroundMover.gameObject.SetActive(true);
				this.backgroundMover.TurnOn();
				this.MakeKetherSound(KetherLastBossBase.ShakeDown);
				this.MakeKetherSound(KetherLastBossBase.ShakeStart);
				KetherLastEffectBase ketherLastEffectBase = this.AddEffect(KetherLastEffectType.MOVE_BACKGROUND, true);
				(ketherLastEffectBase as BackGroundMoveEffect).StartVertiaclMovement(200f, true);
				break;
			}
			case 7:
			{
				KetherLastEffectBase ketherLastEffectBase = this.AddEffect(KetherLastEffectType.MOVE_BACKGROUND, false);
				(ketherLastEffectBase as BackGroundMoveEffect).StartVertiaclMovement(300f, false);
				break;
			}
			case 8:
			{
				KetherLastEffectBase ketherLastEffectBase = this.AddEffect(KetherLastEffectType.MOVE_BACKGROUND, false);
				(ketherLastEffectBase as BackGroundMoveEffect).StartVertiaclMovement(400f, false);
				ketherLastEffectBase = this.AddEffect(KetherLastEffectType.WHITEFADE, true);
				(ketherLastEffectBase as WhiteFadeEffect).StartEffect();
				break;
			}
			case 9:
			{
				KetherLastEffectBase ketherLastEffectBase = this.AddEffect(KetherLastEffectType.CONCENTRATION_LIGHT, true);
				(ketherLastEffectBase as EnergyConcentrateEffect).LoadParticle();
				this.MakeKetherSound(KetherLastBossBase.LaserLoad);
				break;
			}
			case 10:
			{
				KetherLastEffectBase ketherLastEffectBase = this.AddEffect(KetherLastEffectType.CONCENTRATION_LIGHT, false);
				(ketherLastEffectBase as EnergyConcentrateEffect).SetRate(1f);
				ketherLastEffectBase = this.AddEffect(KetherLastEffectType.MOVE_CAMERA, false);
				(ketherLastEffectBase as MoveCameraEffect).StartEffect();
				break;
			}
			}
		}

		public override bool IsCleared()
		{
			// Cleared once all ten levels are reached.
			return this.CurrentLevel >= KetherLastBossBase._energyLevel;
		}

		public override bool IsReadyToClose()
		{
			// The stage never reports itself ready to close here; it ends through ToCredit
			// instead.
			return false;
		}

		public override void OnCleared()
		{
			base.OnCleared();
			int descIndex = -1;
			float finalThreshold = 1f;
			// Sends the final line only if the 1.0 threshold has not already been sent and removed
			// by EnergyUpdate.
			if (this.convEnergyDic.TryGetValue(finalThreshold, out descIndex))
			{
				string str = string.Empty;
				if (SefiraBossManager.Instance.TryGetBossDesc(SefiraEnum.KETHER, SefiraBossDescType.DEFAULT, descIndex, out str))
				{
					Notice.instance.Send(NoticeName.KetherConversation, new object[]
					{
						str
					});
				}
			}
		}

		public void ToCredit()
		{
			Debug.LogError("To Credit");
			GameManager.currentGameManager.MoveToCredit();
		}

		public override SefiraBossDescType GetDescType(float defaultProb = 0.5f)
		{
			// defaultProb is ignored; the type depends only on the level, and levels 9 and 10 fall
			// to OVERLOAD5.
			switch (this.CurrentLevel)
			{
			case 0:
				return SefiraBossDescType.OVERLOAD1;
			case 1:
			case 2:
			case 3:
			case 4:
			case 5:
				return SefiraBossDescType.OVERLOAD2;
			case 6:
			case 7:
				return SefiraBossDescType.OVERLOAD3;
			case 8:
				return SefiraBossDescType.OVERLOAD4;
			default:
				return SefiraBossDescType.OVERLOAD5;
			}
		}

		public void MakeKetherSound(string sound)
		{
			// Builds a Resources path such as "Sounds/BGM/Boss/Kether/Laser_Load" and plays it as
			// a local clip.
			string text = KetherLastBossBase.soundFolder + sound;
			AudioClip clip = Resources.Load<AudioClip>(text);
			GlobalAudioManager.instance.PlayLocalClip(clip);
		}

		/// <summary>
		/// Level count and its reciprocal; both are used side by side, so they must change
		/// together.
		/// </summary>
		private static int _energyLevel = 10;
		private static float _energyLevelInv = 0.1f;
		public const string soundFolder = "Sounds/BGM/Boss/Kether/";
		private const string parentName = "KetherEnergyConcentrate";
		private const string bgMoverSrc = "Effect/SefiraBoss/Kether/KetherBackgroundMover";
		private const string bgm0 = "Sounds/BGM/Boss/Event/50/1_the night sky";
		private const string bgm1 = "Sounds/BGM/Boss/Event/50/2_Dark Fantasy Studio-Sun and moon";
		private const string bgm2 = "Sounds/BGM/Boss/Event/50/3_Dark Fantasy Studio-You are a giant";
		public static string LaserCast = "Laser_Cast";
		public static string LaserLoad = "Laser_Load";
		public static string LaserPing = "Laser_Ping";
		public static string ShakeDown = "Shake_Down";
		public static string ShakeEnd = "Shake_End";
		public static string ShakeMove = "Shake_Move";
		public static string ShakeStart = "Shake_Start";
		public KetherBackgroundMover backgroundMover;
		private KetherLastBossBase.KetherLastEvent _groundLevelBgTurnOn;
		private KetherLastBossBase.KetherLastEvent _lightOnEvent;
		/// <summary>
		/// One slot per effect type, indices 0 to 7, from WHITEFADE through ROTATE_CAMERA.
		/// </summary>
		private KetherLastEffectBase[] _effects = new KetherLastEffectBase[8];
		private bool _lastInit;
		private Queue<float> convEnergyQueue = new Queue<float>();
		private Dictionary<float, int> convEnergyDic = new Dictionary<float, int>();
		private float _energyMax = 10f;
		private UnscaledTimer _contUpdateTimer = new UnscaledTimer();
		private UnscaledTimer _arriveEarthquakeTimer = new UnscaledTimer();
		private const float _startDelayTime = 2f;
		private const float _arriveEarthquake = 3f;
		private float _startEqSpeed;
		private UnscaledTimer _startDelayTimer = new UnscaledTimer();
		/// <summary>
		/// Must stay ascending, because the queue is consumed front to back, and values must be
		/// distinct, because they are dictionary keys; a value's position is its dialogue index.
		/// </summary>
		private static float[] convEnergyPercent = new float[]
		{
			0f,
			0.1f,
			0.2f,
			0.3f,
			0.4f,
			0.5f,
			0.6f,
			0.7f,
			0.8f,
			0.85f,
			0.9f,
			0.95f,
			0.97f,
			1f
		};

		public delegate void KetherLastEvent();
	}

	public enum KetherLastEffectType
	{
		WHITEFADE = 0,
		MOVE_BACKGROUND,
		CONCENTRATION_LIGHT,
		FIRE_LIGHT,
		MOVE_CAMERA,
		FADEOUT,
		DUMMY,
		ROTATE_CAMERA,
		COUNT
	}

	public class KetherLastEffectBase
	{
		public KetherLastEffectBase(KetherLastBossBase bossBase)
		{
			this.bossBase = bossBase;
		}

		public KetherLastBossBase BossBase
		{
			get
			{
				return this.bossBase;
			}
		}

		public virtual void OnStart()
		{
		}

		public virtual void FixedUpdate()
		{
		}

		public virtual void Update()
		{
		}

		public virtual void OnDestroy()
		{
		}

		/// <summary>
		/// Clears the slot named by type, so a subclass must set type to its own effect type for
		/// this to remove it.
		/// </summary>
		public virtual void Terminate()
		{
			this.bossBase.TerminateEffect(this.type);
		}

		private KetherLastBossBase bossBase;

		protected KetherLastEffectType type = KetherLastEffectType.DUMMY;
	}
}
