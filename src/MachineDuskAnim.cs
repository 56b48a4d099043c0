/*
 * Drives the animator, particles, effects and sounds of a spawning creature from integer animation
 * events. SetScript must run first: it stores the owning MachineDusk and builds the Spine
 * optimizer that Update ticks each frame. Event codes 0 to 2 walk the spawn sequence (SpawnStart,
 * Spawn, SpawnEnd), which toggles the Spawn animator bool, moves the head object and calls back
 * into the owning script. Codes 10 to 15 play one-shot sounds looked up by key in the model's
 * sound table, and the dead motion stops the creation particles and spawns a dead effect under the
 * head.
 */
using UnityEngine;

public class MachineDuskAnim : CreatureAnimEventCalled {
	const string _effectSrc = "Effect/Creature/MachineDusk/MachineDusk_";
	const string _effect_dead = "Dead";
	const string _effect_spawn = "Spawn";

	const string _sound_1 = "sound_1";
	const string _sound_2 = "sound_2";
	const string _sound_3 = "sound_3";
	const string _sound_dead = "sound_dead";

	public ParticleSystem[]	creating;
	MachineDusk			script;
	SpineOptimizerModule _module;

	public void SetScript( MachineDusk script ) {
		this.script = script;
		// The optimizer stays null until this runs, so Update does nothing before SetScript.
		_module = new SpineOptimizerModule( animator.GetComponent<Spine.Unity.SkeletonRenderer>(), script.model, 1 );
	}

	void Update() {
		if( _module != null ) {
			_module.Update();
		}
	}
	
	public void OnCreateStart() {
		animator.SetTrigger( "CreateStart" );
		SetCreateEffect( true );
	}

	public void MakeSpawnEffect() {
		MakeEffect( _effect_spawn );
	}

	void SetCreateEffect( bool active ) {
		foreach( ParticleSystem particle in creating ) {
			var emit = particle.emission;
			emit.enabled = active;
		}
	}

	void SpawnStart() {
		animator.SetBool( _effect_spawn, true );
		SetCreateEffect( false );

		script.OnSpawnStart();

		// Pulls the head 0.2 units along z while spawning; SpawnEnd sets it back to zero, so the
		// head's rest local position is taken to be the origin.
		var pos = head.gameObject.transform.localPosition;
		pos.z -= 0.2f;
		head.gameObject.transform.localPosition = pos;
	}

	public override bool HasDeadMotion() {
		return true;
	}

	public override void PlayDeadMotion() {
		base.PlayDeadMotion();
		animator.SetTrigger( _effect_dead );
		SetCreateEffect( false );
		MakeEffect( _effect_dead );
	}

	/// <summary>
	/// The Spawn animator bool doubles as the spawning flag: true from SpawnStart until SpawnEnd.
	/// </summary>
	public bool IsSpawning() {
		return animator.GetBool( _effect_spawn );
	}

	void Spawn() {
		script.OnSpawn();
	}

	void SpawnEnd() {
		animator.SetBool( _effect_spawn, false );

		script.OnSpawnEnd();

		head.gameObject.transform.localPosition = Vector3.zero;
	}

	public override void OnCalled( int i ) {
		base.OnCalled( i );
		switch (i) {
		case 0: SpawnEnd(); break;
		case 1: SpawnStart(); break;
		case 2: Spawn();	break;
		// sound
		case 10: MakeSound( _sound_2, 1 ); break;
		case 11: MakeSound( _sound_1, 1 );	break;
		case 12: MakeSound( _sound_1, 1 );	break;
		case 13: MakeSound( _sound_2, 1 ); break;
		case 14: MakeSound( _sound_3, 1 );	break;
		case 15: MakeSound( _sound_dead, 1 ); break;
		}
	}

	/// <summary>
	/// Loads the effect path plus suffix, e.g. Dead gives
	/// Effect/Creature/MachineDusk/MachineDusk_Dead, and parents it to the head with identity local
	/// scale, position and rotation.
	/// </summary>
	GameObject MakeEffect( string src ) {
		GameObject effect = Prefab.LoadPrefab( _effectSrc + src );
		effect.transform.SetParent( head.transform );

		effect.transform.localScale = Vector3.one;
		effect.transform.localPosition = Vector3.zero;
		effect.transform.localRotation = Quaternion.identity;

		return effect;
	}

	public string GetSoundSrc( string key ) {
		string src = string.Empty;
		// TryGetValue sets src to null when the key is missing, which MakeSound treats as no
		// sound.
		if( script.model.metaInfo.soundTable.TryGetValue( key, out src ) ) { }
		return src;
	}

	public SoundEffectPlayer MakeSound( string src, float volume = 1.0f ) {
		string key = GetSoundSrc( src );
		// Returns null without playing when the sound table has no entry for the key.
		if( string.IsNullOrEmpty( key ) ) return null;
		return SoundEffectPlayer.PlayOnce( key, transform.position, volume );
	}
}
