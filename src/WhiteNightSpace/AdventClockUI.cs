/*
 * Drives a clock overlay through a name flow and an advent flow, all on UnscaledTimer instances
 * polled in Update, so it keeps running while the game is paused. In the name flow, SetName with
 * activeEffect arms a pending reveal and shows _controller. OnEnableController then calls
 * StartNameEffect, and Update fades Desc in, sweeps the arrow one step, rings a bell and fades the
 * stored name in. In the full advent flow, StartAdventEvent and then AdventTimerStart process the
 * queued targets one at a time: camera move, then StartAdventAnim, then _adventAnimTimer, then the
 * next target. The simple flow converts all targets in one animation. _advent and _simpleAdvent
 * tell Update which ending to run, and _adventTimer caps how long either advent can last.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace WhiteNightSpace
{
	public class AdventClockUI : MonoBehaviour
	{
		public delegate void EndEvent();

		private const string soundSrc = "Sounds/creature/deathangel/Lucifer_Advent1";

		/// <summary>
		/// Angle between neighbouring name slots; SetName applies this same -30 step, so slot n
		/// sits at n * -30 degrees.
		/// </summary>
		private const float _clockFactor = -30f;

		/// <summary>
		/// Upper bound for _adventTimer in the full advent; when it runs out, Update forces
		/// OnEndAdventEffect even if targets remain.
		/// </summary>
		private const float _adventMaxTime = 80f;

		/// <summary>
		/// Upper bound for _adventTimer in the simple advent.
		/// </summary>
		private const float _simpleAdventMaxTime = 10f;

		public Canvas rootCanvas;

		public UIController _controller;

		public RectTransform Arrow;

		public Text[] Names;

		public Text Desc;

		public Image AdventBlackShader;

		private EndEvent _nameEffectEnd;

		private EndEvent _adevntEffectEnd;

		private ApostleGenData _currentAdventData;

		[Header("Effect")]
		public AnimationCurve _arrowTransitionCurve;

		public GameObject[] _adventDisabled;

		/// <summary>
		/// Captured from Names[0] in Awake, so every name fades from the first label's colour.
		/// </summary>
		[NonSerialized]
		public Color _NameTextOriginalColor;

		public Color _NameTextAdventColor;

		private Outline _currentAdventNameOutline;

		private Text _currentEffectText;

		private float _arrowInitialRotation;

		private float _arrowGoalRotation;

		private bool _nameEffect;

		private bool _advent;

		private bool _simpleAdvent;

		private UnscaledTimer _timer = new UnscaledTimer();

		private UnscaledTimer _arrowTimer = new UnscaledTimer();

		private UnscaledTimer _nameRevealTimer = new UnscaledTimer();

		private UnscaledTimer _adventTimer = new UnscaledTimer();

		private UnscaledTimer _adventAnimTimer = new UnscaledTimer();

		private Queue<ApostleGenData> _adventQueue = new Queue<ApostleGenData>();

		private List<ApostleGenData> _adventList = new List<ApostleGenData>();

		[Header("Time Info")]
		public float _nameEffectTime = 6f;

		public float _descEnableTime = 2f;

		public float _arrowMoveTime = 2f;

		public float _nameRevealTime = 1f;

		[Space(10f)]
		public float _advent_cameraMove = 1f;

		public float _advent_adventAnim = 4f;

		/// <summary>
		/// Starts at -1 so the first SetName, even with index 0, computes arrow rotations.
		/// </summary>
		private int currentNameIndex = -1;

		private void Awake()
		{
			// Must run before Init, which paints every name with this colour; Names must have at
			// least one element.
			_NameTextOriginalColor = Names[0].color;
			Init();
		}

		private void Start()
		{
			// Hidden at startup; SetName with an effect or StartSimpleAdventEvent turns it back
			// on.
			base.gameObject.SetActive(false);
		}

		public void SetEffect(bool isAdvent)
		{
			GameObject[] adventDisabled = _adventDisabled;
			foreach (GameObject gameObject in adventDisabled)
			{
				gameObject.SetActive(!isAdvent);
			}
		}

		private void Update()
		{
			if (_adventTimer.started && _adventTimer.RunTimer())
			{
				OnEndAdventEffect();
			}
			if (_adventAnimTimer.started)
			{
				// Lookups through _currentAdventData can throw; the error is logged so the
				// RunTimer check below still advances the sequence.
				try
				{
					float a = Mathf.Lerp(0f, 1f, Mathf.Min(_adventAnimTimer.Rate * 2f, 1f));
					// The colour finishes blending at half the animation. For example, Rate 0.25
					// gives a 0.5 blend, and any Rate from 0.5 on gives the full advent colour.
					Color color = Color.Lerp(_NameTextOriginalColor, _NameTextAdventColor, Mathf.Min(_adventAnimTimer.Rate * 2f, 1f));
					if (!_simpleAdvent)
					{
						Names[_currentAdventData.index].color = color;
						SetAlpha(Desc, _adventAnimTimer.Rate);
					}
					else
					{
						Text[] names = Names;
						foreach (Text text in names)
						{
							text.color = color;
							// Runs after the colour assignment, so the alpha follows Rate linearly
							// rather than the blended colour's alpha.
							SetAlpha(text, _adventAnimTimer.Rate);
						}
					}
				}
				catch (Exception exception)
				{
					Debug.LogError(exception);
				}
				if (_adventAnimTimer.RunTimer())
				{
					if (!_simpleAdvent)
					{
						// Moves to the next queued target; an empty queue ends the whole advent
						// there.
						ExecuteNextAdventTarget();
					}
					else
					{
						_adventTimer.StopTimer();
						foreach (ApostleGenData adventList in _adventList)
						{
							try
							{
								// Puts converted units back on scaled time, except entries with
								// index 11.
								if (adventList.index != 11)
								{
									adventList.AposlteModel.Unit.animTarget.animator.updateMode = AnimatorUpdateMode.Normal;
								}
							}
							catch (Exception exception2)
							{
								Debug.LogError(exception2);
							}
						}
						// Ends the advent (resume, music, hide) before notifying the listener.
						OnEndAdventEffect();
						if (_adevntEffectEnd != null)
						{
							_adevntEffectEnd();
						}
					}
				}
			}
			if (_timer.started)
			{
				// Linear fade-in: with the default 2 s, Desc is at alpha 0.5 after 1 s.
				if (_timer.elapsed <= _descEnableTime)
				{
					float alpha = _timer.elapsed / _descEnableTime;
					SetAlpha(Desc, alpha);
				}
				else if (Desc.color.a < 1f)
				{
					SetAlpha(Desc, 1f);
					_arrowTimer.StartTimer(_arrowMoveTime);
				}
				// At _nameEffectTime the listener is told, and the overlay stays up only if an
				// advent follows.
				if (_timer.RunTimer())
				{
					if (_nameEffectEnd != null)
					{
						_nameEffectEnd();
					}
					if (!_advent)
					{
						_controller.Hide();
					}
					// Pairs with the StopMove in StartNameEffect.
					CameraMover.instance.ReleaseMove();
				}
			}
			if (_arrowTimer.started)
			{
				if (_arrowGoalRotation != _arrowInitialRotation)
				{
					// The curve shapes the sweep. For index 2 it runs from -60 to -90 degrees.
					float num = _arrowTransitionCurve.Evaluate(_arrowTimer.Rate);
					float rotation = Mathf.Lerp(_arrowInitialRotation, _arrowGoalRotation, num);
					SetArrowRotation(rotation);
				}
				if (_arrowTimer.RunTimer())
				{
					MakeSound("creature/deathangel/Lucifer_Bell0");
					SetArrowRotation(_arrowGoalRotation);
					// Reveals a name only if SetName armed one with activeEffect.
					if (_currentEffectText != null)
					{
						_nameRevealTimer.StartTimer(_nameRevealTime);
					}
				}
			}
			if (_nameRevealTimer.started)
			{
				// Safe to dereference because this timer only starts when _currentEffectText is
				// set.
				SetAlpha(_currentEffectText, _nameRevealTimer.Rate);
				if (_nameRevealTimer.RunTimer())
				{
					SetAlpha(_currentEffectText, 1f);
				}
			}
		}

		/// <summary>
		/// Resets the arrow to 0 degrees, empties and hides every name, and parents the overlay to
		/// the current effect layer with the UI camera.
		/// </summary>
		private void Init()
		{
			AdventBlackShader.gameObject.SetActive(false);
			SetArrowRotation(0f);
			Text[] names = Names;
			foreach (Text text in names)
			{
				text.text = string.Empty;
				text.color = _NameTextOriginalColor;
				SetAlpha(text, 0f);
			}
			base.transform.SetParent(EffectLayer.currentLayer.transform);
			rootCanvas.worldCamera = UIActivateManager.instance.GetCam();
		}

		public void SetNameEffectEndEvent(EndEvent EndEvent)
		{
			_nameEffectEnd = EndEvent;
		}

		public void SetAdventEffectEndEvent(EndEvent EndEvent)
		{
			_adevntEffectEnd = EndEvent;
		}

		private void SetArrowRotation(float rotation)
		{
			Arrow.localRotation = Quaternion.Euler(0f, 0f, rotation);
		}

		/// <summary>
		/// A higher index than any seen so far moves the sweep window; index 3 gives -90 to -120. A
		/// repeated or lower index leaves the rotations unchanged.
		/// </summary>
		public void SetName(int index, string name, bool activeEffect = false)
		{
			if (currentNameIndex < index)
			{
				currentNameIndex = index;
				_arrowInitialRotation = (float)currentNameIndex * -30f;
				_arrowGoalRotation = (float)(currentNameIndex + 1) * -30f;
			}
			Text text = Names[index];
			text.text = name;
			if (activeEffect)
			{
				SetAlpha(text, 0f);
				// Remembered for the reveal that follows the arrow sweep in Update.
				_currentEffectText = text;
				// Consumed by OnEnableController, which starts the timed effect once the
				// controller is enabled.
				_nameEffect = true;
				SetAlpha(Desc, 0f);
				base.gameObject.SetActive(true);
				_controller.Show();
				// Parks the arrow on the previous slot so the arrow timer can sweep it forward.
				SetArrowRotation(_arrowInitialRotation);
				Debug.Log("Tick");
				MakeSound("creature/deathangel/Lucifer_Tick1");
			}
			else
			{
				// Without the effect, the name and the arrow jump straight to their final state.
				SetAlpha(text, 1f);
				SetArrowRotation(_arrowGoalRotation);
			}
		}

		public void SetAlpha(MaskableGraphic graphic, float alpha)
		{
			// Only alpha changes; RGB is preserved.
			Color color = graphic.color;
			color.a = alpha;
			graphic.color = color;
		}

		public void StartNameEffect()
		{
			_timer.StartTimer(_nameEffectTime);
			// Because _advent is false, the end of _timer hides the controller.
			_advent = false;
			SetEffect(false);
			SetAlpha(Desc, 0f);
			CameraMover.instance.StopMove();
		}

		/// <summary>
		/// Full advent: unique music, black shader, forced controller show, and an 80 s cap.
		/// Targets come later from AdventTimerStart.
		/// </summary>
		public void StartAdventEvent()
		{
			BgmManager.instance.LoadUniqueBgm("Sounds/creature/deathangel/Lucifer_Advent1");
			_advent = true;
			_simpleAdvent = false;
			SetEffect(true);
			AdventBlackShader.gameObject.SetActive(true);
			_controller.animator.SetTrigger("ForcelyShow");
			_adventTimer.StartTimer(80f);
			Desc.gameObject.SetActive(true);
			CameraMover.instance.StopMove();
		}

		/// <summary>
		/// Simple advent: no shader or description, game paused until OnEndAdventEffect resumes it,
		/// and a 10 s cap.
		/// </summary>
		public void StartSimpleAdventEvent()
		{
			_advent = true;
			_simpleAdvent = true;
			SetEffect(true);
			AdventBlackShader.gameObject.SetActive(false);
			_controller.gameObject.SetActive(true);
			_controller.Show();
			_adventTimer.StartTimer(10f);
			Desc.gameObject.SetActive(false);
			base.gameObject.SetActive(true);
			GameManager.currentGameManager.Pause(PAUSECALL.INGAMEEFFECT);
			CameraMover.instance.StopMove();
			MakeSound("creature/deathangel/Lucifer_Bell0");
		}

		public void AdventTimerStart(List<ApostleGenData> adventTargets)
		{
			_adventQueue.Clear();
			_adventList.Clear();
			// The full list feeds the description text for each target; the queue is consumed one
			// entry per ExecuteNextAdventTarget.
			_adventList.AddRange(adventTargets);
			for (int i = 0; i < adventTargets.Count; i++)
			{
				ApostleGenData apostleGenData = adventTargets[i];
				_adventQueue.Enqueue(adventTargets[i]);
			}
			// An empty list ends the advent at once through the empty-queue branch.
			ExecuteNextAdventTarget();
		}

		/// <summary>
		/// One shared animation timer covers every target, and Update finishes the advent when it
		/// ends. Targets without AposlteModel are skipped, and targets already dead still have
		/// their apostle escape.
		/// </summary>
		public void SimpleAdventStart(List<ApostleGenData> adventTargets)
		{
			_adventAnimTimer.StartTimer(_advent_adventAnim);
			_adventList.Clear();
			_adventList.AddRange(adventTargets);
			foreach (ApostleGenData adventTarget in adventTargets)
			{
				if (adventTarget.AposlteModel != null)
				{
					ChildCreatureUnit unit = adventTarget.AposlteModel.Unit;
					unit.gameObject.SetActive(true);
					// Unscaled animation lets the apostle move while the game is paused.
					unit.animTarget.animator.updateMode = AnimatorUpdateMode.UnscaledTime;
					adventTarget.target.GetWorkerUnit().gameObject.SetActive(false);
					// Only a living target is released from the portrait effect and killed.
					if (!adventTarget.target.IsDead())
					{
						if (adventTarget.target.HasUnitBuf(UnitBufType.OTHER_WORLD_PORTRAIT_VICTIM))
						{
							CreatureModel creatureModel = CreatureManager.instance.FindCreature(300104L);
							if (creatureModel != null)
							{
								(creatureModel.script as OtherWorldPortrait).ReleaseVictim(adventTarget.target as AgentModel);
							}
						}
						adventTarget.target.invincible = false;
						adventTarget.target.Die();
					}
					(adventTarget.AposlteModel.script as DeathAngelApostle).Escape();
				}
			}
		}

		/// <summary>
		/// Runs the deferred name effect once, and clears the flag so re-enabling the controller
		/// doesn't replay it.
		/// </summary>
		public void OnEnableController()
		{
			if (_nameEffect)
			{
				StartNameEffect();
				_nameEffect = false;
			}
		}

		public void OnDisableController()
		{
		}

		public void ExecuteNextAdventTarget()
		{
			// Returns the previous apostle to scaled time before moving on.
			if (_currentAdventData != null && _currentAdventData.AposlteModel != null)
			{
				ChildCreatureUnit unit = _currentAdventData.AposlteModel.Unit;
				unit.animTarget.animator.updateMode = AnimatorUpdateMode.Normal;
			}
			if (_adventQueue.Count == 0)
			{
				_currentAdventData = null;
				OnEndAdventEffect();
				if (_adevntEffectEnd != null)
				{
					_adevntEffectEnd();
				}
				return;
			}
			CameraMover.instance.StopMove();
			MakeSound("creature/deathangel/Lucifer_Bell0");
			ApostleGenData apostleGenData2 = (_currentAdventData = _adventQueue.Dequeue());
			SetAlpha(Desc, 0f);
			// Passes index + 1 together with the whole target list.
			Desc.text = PlagueDoctor.GetApostleDescRefined(apostleGenData2.index + 1, _adventList);
			Vector3 currentViewPosition = apostleGenData2.target.GetCurrentViewPosition();
			float currentScale = apostleGenData2.target.GetMovableNode().currentScale;
			// Zoom follows the target's scale: scale 1 gives 5 and scale 0.5 gives 3. The view
			// point is raised by the scale.
			float num = 5f - (1f - currentScale) * 4f;
			currentViewPosition.y += 1f * currentScale;
			// Registered before the move so StartAdventAnim runs when the camera arrives. Its
			// timer then ends in Update, which calls back here, forming the per-target loop.
			CameraMover.instance.SetEndCall(StartAdventAnim);
			CameraMover.instance.CameraMoveEvent(currentViewPosition, num, _advent_cameraMove);
			if (apostleGenData2.AposlteModel != null)
			{
				ChildCreatureUnit unit = apostleGenData2.AposlteModel.Unit;
				unit.gameObject.SetActive(true);
				unit.animTarget.animator.updateMode = AnimatorUpdateMode.UnscaledTime;
				apostleGenData2.target.GetWorkerUnit().gameObject.SetActive(false);
				if (apostleGenData2.target.HasUnitBuf(UnitBufType.OTHER_WORLD_PORTRAIT_VICTIM))
				{
					CreatureModel creatureModel = CreatureManager.instance.FindCreature(300104L);
					if (creatureModel != null)
					{
						(creatureModel.script as OtherWorldPortrait).ReleaseVictim(apostleGenData2.target as AgentModel);
					}
				}
				apostleGenData2.target.invincible = false;
				apostleGenData2.target.Die();
				(apostleGenData2.AposlteModel.script as DeathAngelApostle).Escape();
			}
		}

		/// <summary>
		/// The timer starts before the risky cast, so a missing model or a different animTarget
		/// type only skips the light and the sequence still continues.
		/// </summary>
		public void StartAdventAnim()
		{
			_adventAnimTimer.StartTimer(_advent_adventAnim);
			try
			{
				ChildCreatureUnit unit = _currentAdventData.AposlteModel.Unit;
				(unit.animTarget as DeathAngelApostleAnim).TurnOnAdventLight();
			}
			catch (Exception)
			{
			}
		}

		/// <summary>
		/// Undoes all advent state: camera hold, pause, unique music and controller. It stops the
		/// cap timer so it cannot fire again.
		/// </summary>
		private void OnEndAdventEffect()
		{
			CameraMover.instance.ReleaseMove();
			GameManager.currentGameManager.Resume(PAUSECALL.INGAMEEFFECT);
			BgmManager.instance.ClearUniqueBgm();
			PlayerModel.emergencyController.AddScore(98f);
			BgmManager.instance.BlockRecoverInf();
			_controller.Hide();
			_adventTimer.StopTimer();
		}

		public void SetOutlineAlpha(Text t, float a)
		{
			// Does nothing for texts without an Outline.
			Outline component = t.GetComponent<Outline>();
			if (component != null)
			{
				Color effectColor = component.effectColor;
				effectColor.a = a;
				component.effectColor = effectColor;
			}
		}

		public void SetOutlineAlpha(Outline outline, float a)
		{
			Color effectColor = outline.effectColor;
			effectColor.a = a;
			outline.effectColor = effectColor;
		}

		public void MakeSound(string src)
		{
			// A null player is ignored; a created one follows the camera and plays once.
			SoundEffectPlayer soundEffectPlayer2 = SoundEffectPlayer.Play(src, CameraMover.instance.transform);
			if (soundEffectPlayer2 != null)
			{
				soundEffectPlayer2.AttachToCamera();
				soundEffectPlayer2.src.loop = false;
			}
		}
	}
}
