/*
 * Runs a creature that cries while its qliphoth counter sits at 0. Crying brings a repeating cry
 * sound and a tinted room filter, and OnOtherCreatureReleaseWork drains energy. Finished work
 * always leaves the counter above zero. A worker without the FRIEND_TOKEN buf ends the crying and
 * is queued; each fixed update then asks the animation for GiveStone until GiveBuf hands that
 * worker the token and clears the queue. A worker who already holds the token only raises the
 * counter.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class GalaxyBoy : CreatureBase, IObserver
{
		/// <summary>
		/// Costs 1 energy, with a visual effect, only while the game is not stopped and the counter
		/// is 0. Release work on KIT-type creatures is ignored.
		/// </summary>
		private void OnOtherCreatureReleaseWork(CreatureModel creature)
		{
				if (GameManager.currentGameManager.state == GameState.STOP)
				{
						return;
				}
				if (!this.QliphothActivated)
				{
						return;
				}
				if (creature.metaInfo.creatureWorkType == CreatureWorkType.KIT)
				{
						return;
				}
				this.MakeEnergyDownEffect();
				EnergyModel.instance.SubEnergy(1f);
		}

		public bool QliphothActivated
		{
				get
				{
						return this.model.qliphothCounter == 0;
				}
		}

		private float _cryFreq
		{
				get
				{
						return UnityEngine.Random.Range(20f, 30f);
				}
		}

		public override void OnViewInit(CreatureUnit unit)
		{
				base.OnViewInit(unit);
				this.unitView = unit;
				this.anim = (GalaxyBoyAnim)this.unitView.animTarget;
				this.anim.SetScript(this);
				this.unitView.room.StateFilter.renderAnim.StopPlayback();
		}

		/// <summary>
		/// Does nothing when no sound exists, so OnFixedUpdate can call it every tick.
		/// </summary>
		private void SoundClear()
		{
				if (this._crySound != null)
				{
						if (this._crySound.gameObject != null)
						{
								UnityEngine.Object.Destroy(this._crySound.gameObject);
						}
						this._crySound = null;
				}
		}

		private void MakeCrySound()
		{
				this._crySound = base.MakeSound("creature/GalaxyBoy/GalaxyBoy_Cry");
		}

		/// <summary>
		/// Per-stage state is reset here, and the release-work subscription made here is removed
		/// again in OnStageRelease.
		/// </summary>
		public override void OnStageStart()
		{
				base.OnStageStart();
				this.lonelyStack = 0f;
				this.energyLoseCount = 0;
				this.speechTimer.TimerStart(false);
				this.currentBufTarget = null;
				Notice.instance.Observe(NoticeName.OnReleaseWork, this);
		}

		public override void OnStageRelease()
		{
				Notice.instance.Remove(NoticeName.OnReleaseWork, this);
		}

		/// <summary>
		/// Example: with the counter at 0 and the creature crying, a worker without the token
		/// finishes. Crying stops, the worker is queued, and the final check raises the counter to
		/// 1.
		/// </summary>
		public override void OnFinishWork(UseSkill skill)
		{
				base.OnFinishWork(skill);
				if (this.CheckAgentHasBuf(skill.agent))
				{
						this.model.AddQliphothCounter();
				}
				else
				{
						this.StopCrying();
						this.currentBufTarget = skill.agent;
				}
				if (this.model.qliphothCounter == 0)
				{
						this.model.AddQliphothCounter();
				}
		}

		/// <summary>
		/// The same buf instance goes on the agent and on its worker unit view with the animation's
		/// sprite. Clearing currentBufTarget stops OnFixedUpdate from requesting GiveStone again.
		/// </summary>
		public void GiveBuf()
		{
				if (this.currentBufTarget == null)
				{
						return;
				}
				FriendTokenBuf friendTokenBuf = new FriendTokenBuf(this);
				this.currentBufTarget.AddUnitBuf(friendTokenBuf);
				this.currentBufTarget.GetWorkerUnit().AddUnitBuf(friendTokenBuf, this.anim.bufSprite);
				this.currentBufTarget = null;
		}

		private bool CheckAgentHasBuf(AgentModel agent)
		{
				return agent.HasUnitBuf(UnitBufType.FRIEND_TOKEN);
		}

		/// <summary>
		/// While crying, the cry timer is started with a 20–30 s interval whenever it is not
		/// running, and each time it expires the old sound is replaced by a new one. The first cry
		/// is therefore heard only after one interval. The room filter is switched on or off to
		/// follow the crying flag.
		/// </summary>
		public override void OnFixedUpdate(CreatureModel creature)
		{
				base.OnFixedUpdate(creature);
				if (this._crying)
				{
						if (this._cryTimer.started)
						{
								if (this._cryTimer.RunTimer())
								{
										this.SoundClear();
										this.MakeCrySound();
								}
						}
						else
						{
								this._cryTimer.StartTimer(this._cryFreq);
						}
				}
				else if (this._crySound != null)
				{
						this.SoundClear();
				}
				if (this.currentBufTarget != null && this.anim.IsDefaultState())
				{
						this.anim.GiveStone();
				}
				if (this.speechTimer.TimerRun())
				{
						this.ShowSpeech();
				}
				if (this._crying)
				{
						if (!this.unitView.room.StateFilter.Activated)
						{
								this.unitView.room.StateFilter.Activated = true;
								this.unitView.room.StateFilter.renderColor = new Color(1f, 1f, 1f, 0.8f);
						}
				}
				else if (this.unitView.room.StateFilter.Activated)
				{
						this.unitView.room.StateFilter.Activated = false;
						this.unitView.room.StateFilter.renderColor = new Color(1f, 1f, 1f, 0.8f);
				}
		}

		private void LoseEnergy()
		{
				this.energyLoseDelay.StartTimer(1f);
		}

		private void ShowSpeech()
		{
				if (this.model.GetFeelingPercent() > 0f)
				{
						this.model.ShowCreatureSpeech("good");
				}
				else
				{
						this.model.ShowCreatureSpeech("bad");
				}
		}

		private void StopCrying()
		{
				this.anim.SetCryState(false);
				this._crying = false;
				this.unitView.room.StateFilter.renderColor = new Color(1f, 1f, 1f, 0.0f);
		}

		public override void AddedQliphothCounter()
		{
				if (this._crying)
				{
						this.StopCrying();
				}
		}

		public override void ActivateQliphothCounter()
		{
				this.unitView.room.StateFilter.renderColor = new Color(1f, 1f, 1f, 1f);
				this.anim.SetCryState(true);
				this._crying = true;
		}

		public bool IsMaxStack()
		{
				return this.lonelyStack >= 100f;
		}

		public override void RoomSpriteInit()
		{
				base.RoomSpriteInit();
				this.Unit.room.StateFilter.renderSprite = Resources.Load<Sprite>("Sprites/CreatureSprite/Isolate/State/" + this.model.metadataId);
		}

		public override bool HasRoomCounter()
		{
				return true;
		}

		public override void ResetQliphothCounter()
		{
				this.model.SetQliphothCounter(1);
		}

		public void OnNotice(string notice, params object[] param)
		{
		}

		/// <summary>
		/// Places the effect at the origin of this creature's isolate room at unit scale. It stops
		/// early if the prefab, unit or room is missing.
		/// </summary>
		private void MakeEnergyDownEffect()
		{
				GameObject gameObject = Prefab.LoadPrefab("Effect/Isolate/EnergyDown_GalaxyBoy");
				if (gameObject == null)
				{
						return;
				}
				CreatureUnit unit = this.model.Unit;
				if (unit == null)
				{
						return;
				}
				IsolateRoom room = unit.room;
				if (room == null)
				{
						return;
				}
				gameObject.transform.SetParent(room.transform);
				gameObject.transform.localScale = Vector3.one;
				gameObject.transform.localPosition = Vector3.zero;
		}

		private readonly float[] stargazerStack = new float[]
		{
				0.3f,
				0.25f,
				0.2f,
				0.15f,
				0.1f
		};

		private float lonelyStack;

		private const int MaxQliphothCounter = 5;

		private const int InitialQliphothCounter = 1;

		private Timer energyLoseDelay = new Timer();

		private CreatureBase.CreatureTimer speechTimer = new CreatureBase.CreatureTimer(10f);

		private const float stackIncreaseSpeed = 10f;

		private const float energyLoseValue = 0.2f;

		private const float qliphothSubEnergy = 1f;

		private int energyLoseCount;

		private bool _crying;

		private Timer _cryTimer = new Timer();

		private CreatureUnit unitView;

		private GalaxyBoyAnim anim;

		private AgentModel currentBufTarget;

		private SoundEffectPlayer _crySound;
}
