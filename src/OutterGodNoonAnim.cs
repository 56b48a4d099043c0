/*
 * Animates the OutterGodNoon creature as it drops through a gate, attacks and casts. SetGate
 * raises the body by the fall height and opens the gate, whose Falling event calls SetFallingAnim.
 * That call starts a 0.75 second timer during which FixedUpdate lowers the body, then triggers
 * Down. Awake routes damage, casting and down-attack events to this class, and StartCasting and
 * SuccessCasting swap between the default and casting sounds.
 */
using UnityEngine;

public class OutterGodNoonAnim : CreatureAnimEventCalled
{
	private readonly string _SOUND_SRC = "Ordeal/OutterGodNoon/";

	private readonly string _SOUND_DEFAULT = "OutterGod_Default";

	private readonly string _SOUND_ATTACK = "OutterGod_Atk";

	private readonly string _SOUND_DOWN = "OutterGod_Down";

	private readonly string _SOUND_DEAD = "OutterGod_Dead";

	private readonly string _SOUND_CASTING = "OutterGod_Casting";

	private readonly string _SOUND_SUCCESS_CASTING = "OutterGod_Success_Casting";

	private SoundEffectPlayer _soundDefault;

	private SoundEffectPlayer _soundCasting;

	public OutterGodNoonAnimEventHandler _animEventHandler;

	public Animation _FallingAnim;

	public GameObject _CastingParticle;

	private float _currentHeight;

	private OutterGodNoon _script;

	private Timer _fallingTimer = new Timer();

	private readonly float _fallingTime = 0.75f;

	private float _fallingDistance;

	private SpineOptimizerModule _module;

	public GameObject Gate;

	public GameObject GateSprite;

	public override void PlayDeadMotion()
	{
		_CastingParticle.SetActive(false);
		if ((Object)_CastingParticle != (Object)null)
		{
			Object.Destroy((Object)_CastingParticle.gameObject);
		}
		_script.OnDie();
		animator.SetBool("Dead", true);
		SoundEffectPlayer.PlayOnce(_SOUND_SRC + _SOUND_DEAD, (Vector2)transform.position);
		// Stopping and clearing the default loop makes the later sound swaps in StartCasting and
		// SuccessCasting skip it.
		if ((Object)(object)_soundDefault != (Object)null)
		{
			_soundDefault.Stop();
			_soundDefault = null;
		}
	}

	public override bool HasDeadMotion()
	{
		return true;
	}

	protected override void Awake()
	{
		_animEventHandler.SetDamageEvent(DefaultDamage);
		_animEventHandler.SetCastingEvent(SuccessCasting);
		_animEventHandler.SetDownAttackEvent(DownAttack);
		// The casting sound is created once and halted at once, so each cast restarts it instead
		// of creating a new player.
		_soundCasting = SoundEffectPlayer.Play(_SOUND_SRC + _SOUND_CASTING, transform);
		_soundCasting.Halt();
	}

	public void SetScript(OutterGodNoon script)
	{
		_script = script;
		_module = new SpineOptimizerModule(((Component)animator).GetComponent<Spine.Unity.SkeletonRenderer>(), script.model, 1.2f);
	}

	private void Update()
	{
		if (_module != null)
		{
			_module.Update();
		}
	}

	public void SetFallingAnim()
	{
		_fallingTimer.StartTimer(_fallingTime);
		_soundDefault = SoundEffectPlayer.Play(_SOUND_SRC + _SOUND_DEFAULT, transform);
	}

	public void StartCasting()
	{
		try
		{
			animator.SetTrigger("Casting");
			_CastingParticle.SetActive(true);
			// Before the fall starts there is no default sound, so no swap happens.
			if ((Object)(object)_soundDefault != (Object)null && (Object)(object)_soundCasting != (Object)null)
			{
				_soundDefault.Halt();
				_soundCasting.ReStart();
			}
		}
		catch (System.Exception)
		{
		}
	}

	protected override void FixedUpdate()
	{
		if (_fallingTimer.started)
		{
			UpdatePosition();
		}
		// The Down trigger and its sound fire when RunTimer reports true.
		if (_fallingTimer.RunTimer())
		{
			animator.SetTrigger("Down");
			SoundEffectPlayer.PlayOnce(_SOUND_SRC + _SOUND_DOWN, (Vector2)transform.position);
		}
	}

	private void UpdatePosition()
	{
		// Height goes from the full distance towards 0 as the timer's rate grows, and snaps to
		// -0.4 once it falls below 0.5. With distance 4, rate 0.5 gives 2 and rate 0.9 gives -0.4.
		float fallen = _fallingTimer.Rate * _fallingDistance;
		float height = _fallingDistance - fallen;
		if (height < 0.5f)
		{
			height = -0.4f;
		}
		transform.localPosition = new Vector3(0f, height, 0f);
		// The gate is offset by the distance already fallen, divided by this object's y scale;
		// distance 4, height 2 and scale 2 give 1.
		Gate.transform.localPosition = new Vector3(0f, (_fallingDistance - height) / transform.localScale.y, 0f);
	}

	private void SuccessCasting()
	{
		try
		{
			_CastingParticle.SetActive(false);
			_script.DecreaseCreaturesQliphothCounter();
			SoundEffectPlayer soundEffectPlayer = SoundEffectPlayer.PlayOnce(_SOUND_SRC + _SOUND_SUCCESS_CASTING, (Vector2)transform.position);
			// Playback starts 0.5 seconds into the clip.
			soundEffectPlayer.src.time = 0.5f;
			if ((Object)(object)_soundDefault != (Object)null && (Object)(object)_soundCasting != (Object)null)
			{
				_soundDefault.ReStart();
				_soundCasting.Halt();
			}
		}
		catch (System.Exception ex)
		{
			Debug.LogError((object)ex);
		}
	}

	private void DownAttack()
	{
		_script.GiveAttackDmg(RwbpType.R, 100f, Random.Range(100, 100), isDownAtk: true);
	}

	private void DefaultDamage()
	{
		_script.GiveAttackDmg(RwbpType.B, 7f, Random.Range(1, 2), isDownAtk: false);
		SoundEffectPlayer.PlayOnce(_SOUND_SRC + _SOUND_ATTACK, (Vector2)transform.position);
	}

	public void SetGate(float height)
	{
		_fallingDistance = height;
		// The height is added to the current position, so calling SetGate twice raises the body
		// twice.
		transform.localPosition = transform.localPosition + new Vector3(0f, _fallingDistance, 0f);
		GateSprite.transform.localPosition = new Vector3(0f, -0.1f, 0f);
		Gate.GetComponent<OutterGodNoonGateAnimEventHandler>().SetFallingEvent(SetFallingAnim);
		Gate.GetComponent<Animator>().SetTrigger("Open");
	}
}
