/*
 * Controls the animator, two particle effects and the sounds of a MachineNoon creature, and
 * forwards timing events to its script. SetScript must run first: it builds the Spine optimizer
 * ticked in Update, switches both effects off and starts the default sound loop. The default loop
 * plays except during cool-down and after death, and the animator's Attack, CoolDown and Move
 * bools hold the creature's state; the constants named as sounds double as animator parameter
 * names. OnCalled handles the animation events: codes 0 to 5 end attacks, deal moving damage,
 * spawn the dead effect and toggle effects, while 10 to 13 play one-shot sounds.
 */
using UnityEngine;

public class MachineNoonAnim : CreatureAnimEventCalled
{
	public GameObject 	coolDownEffect;
	public GameObject   attackEffect;
    
	const string		_sound_atk = "Attack";
	const string		_sound_coolDown = "CoolDown";
	const string		_sound_dead = "Dead";
	const string		_sound_deadEffect = "DeadEffect";
	const string		_sound_default = "Default";
	const string		_sound_walk = "Walk";

	MachineNoon			script;
	SoundEffectPlayer	defaultSound;
	SpineOptimizerModule _module;

	public void SetScript( MachineNoon script ) {
		this.script = script;
		_module = new SpineOptimizerModule( animator.GetComponent<Spine.Unity.SkeletonRenderer>(), script.model, 1 );

		SetCoolDownEffect( false );
		SetAttackEffect( false );
		DefaultSoundOn();
	}

	void Update() {
		if( _module != null ) {
			_module.Update();
		}
	}

	public void OnCoolDownStart() {
		animator.SetBool( _sound_coolDown, true );
		SetAttackEffect( false );
		DefaultSoundOff();	
	}

	public void OnCoolDownEnd() {
		animator.SetBool( _sound_coolDown, false );
		SetCoolDownEffect( false );
		DefaultSoundOn();
	}

	public void OnMove() {
		animator.SetBool( "Move", true );
	}

	public void OnStop() {
		animator.SetBool( "Move", false );
	}

	public void OnAttackStart() {
		animator.SetBool( _sound_atk, true );
	}

	public bool CanMove() {
		return animator.GetBool( "CanMove" );
	}

	void AttackEnd() {
		animator.SetBool( _sound_atk, false );
	}
	
	/// <summary>
	/// Event 1 plays the walk sound and lets the script apply its moving damage at this animation
	/// frame.
	/// </summary>
	void MovingDamageTimeCalled() {
		MakeSound( _sound_walk, 1 );
		script.OnMovingDamageTimeCalled();
	}

	/// <summary>
	/// Only emission is toggled, so particles already emitted finish their lifetime.
	/// </summary>
	void SetCoolDownEffect( bool active ) {
		ParticleSystem particle = coolDownEffect.GetComponent<ParticleSystem>();
		var emit = particle.emission;
		    emit.enabled = active;
	}

	void MakeDeadEffect() {
		script.MakeDeadEffect();
	}

	void SetAttackEffect(bool active = false) {
        ParticleSystem particle = attackEffect.GetComponent<ParticleSystem>();
        var emit = particle.emission;
            emit.enabled = active;
    }

	void DefaultSoundOn() {
		// The null check keeps a repeated call from starting a second loop while one is held.
		if( defaultSound == null )
			defaultSound = MakeSoundLoop( _sound_default );
	}
	void DefaultSoundOff() {
		if( defaultSound != null ) {
			// Stops the source and drops the reference so a later DefaultSoundOn creates a fresh
			// loop.
			defaultSound.src.Stop();
			defaultSound = null;
		}
	}
	public override bool HasDeadMotion() {
		return true;
	}

	public override void PlayDeadMotion() {
		base.PlayDeadMotion();
		animator.SetTrigger( _sound_dead );
		script.OnDie();
		SetCoolDownEffect( false );
		SetAttackEffect( false );
		DefaultSoundOff();
	}

	protected override void FixedUpdate() {
		base.FixedUpdate();

		// Each physics step turns the attack effect off whenever the Attack bool is false, so it
		// does not linger after AttackEnd even if event 5 never fires.
		if (!animator.GetBool(_sound_atk))
			SetAttackEffect(false);
	}

	public override void OnCalled(int i) {
		base.OnCalled(i);
		switch (i) {
		case 0: AttackEnd(); break;
		case 1: MovingDamageTimeCalled(); break;
		case 2: SetCoolDownEffect( true); break;
		case 3: MakeDeadEffect(); break;
		case 4: SetAttackEffect(true); break;
		case 5: SetAttackEffect(false); break;
		// sound
		case 10: MakeSound( _sound_atk, 1 ); break;
		case 11: MakeSound( _sound_coolDown, 1 ); break;
		case 12: MakeSound( _sound_deadEffect,1 ); break;
		case 13: MakeSound( _sound_dead, 1 ); break;
		}
	}

	public override void AttackDamageTimeCalled() {
		base.AttackDamageTimeCalled();
		script.OnAttackDamageTimeCalled();
	}

	public string GetSoundSrc( string key ) {
		string src = string.Empty;
		// A missing key leaves src null, which MakeSound and MakeSoundLoop both treat as no sound.
		if( script.model.metaInfo.soundTable.TryGetValue( key, out src ) ) { }
		return src;
	}
	
	public SoundEffectPlayer MakeSound( string src, float volume = 1.0f) {
		string key = GetSoundSrc( src );
		if( string.IsNullOrEmpty( key ) ) return null;
		return SoundEffectPlayer.PlayOnce( key, transform.position, volume );
	}

	/// <summary>
	/// Unlike MakeSound, the sound is attached to this transform and keeps following it; a missing
	/// key returns null, leaving defaultSound unset until DefaultSoundOn is called again.
	/// </summary>
	public SoundEffectPlayer MakeSoundLoop( string src ) {
		string key = GetSoundSrc( src );
		if( string.IsNullOrEmpty( key ) ) return null;
		return SoundEffectPlayer.Play( key, transform );
	}
}
