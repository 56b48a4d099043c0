/*
 * Moves a bullet sprite forward at a fixed speed, grows and then removes a launch wave, and
 * damages units that its collision child reports. FreischutzBulletCollision forwards trigger
 * entries to CollisionCheck. That method hits the first matching unit kind with 80 B-type damage
 * from Model and shows a damage particle. Start plays the shot sound and sets a 5 second
 * fixed-update timer that destroys the whole object.
 */
using UnityEngine;

public class FreischutzBullet : MonoBehaviour
{
	public CreatureModel Model { get; set; }

	public Transform _bullet;
	public Transform _wave;

	public float _bulletSpeed = 80;

	private SoundEffectPlayer _sound;
	private AutoTimer _destroyTimer = new AutoTimer();
	private Object _bulletDmgEffect;
	/// <summary>
	/// 80 B damage per hit. No per-unit record is kept, so a unit is hit on every trigger entry.
	/// </summary>
	private DamageInfo _bulletDmg = new DamageInfo(RwbpType.B, 80);
	

	public void CollisionCheck(Collider2D collision)
	{
		UnitMouseEventTarget mouseEvent = collision.GetComponent<UnitMouseEventTarget>();

		if (mouseEvent == null)
			return;

		
		MonoBehaviour obj = mouseEvent.target;

		if (obj == null) return;

		// Officers, agents, creatures and child creatures are checked only for death or hp, and
		// only rabbits are checked with IsAttackTargetable.
		if (obj.GetComponent<OfficerUnit>() != null) 
		{
			OfficerModel model = obj.GetComponent<OfficerUnit>().model;
			if (model.IsDead()) return;

			model.TakeDamage(Model, _bulletDmg);
			MakeDamageEffect(model);
		}

		else if (obj.GetComponent<AgentUnit>() != null) 
		{
			AgentModel model = obj.GetComponent<AgentUnit>().model;
			if (model.IsDead()) return;

			model.TakeDamage(Model, _bulletDmg);
			MakeDamageEffect(model);
		}

		else if (obj.GetComponent<CreatureUnit>() != null) 
		{
			CreatureModel model = obj.GetComponent<CreatureUnit>().model;
			if (model.hp <= 0) return;

			model.TakeDamage(Model, _bulletDmg);
			MakeDamageEffect(model);
		}

		else if (obj.GetComponent<ChildCreatureUnit>() != null) 
		{
			ChildCreatureModel model = obj.GetComponent<ChildCreatureUnit>().Model;
			if (model.hp <= 0) return;

			model.TakeDamage(Model, _bulletDmg);
			MakeDamageEffect(model);
		}

        else if (obj.GetComponent<RabbitUnit>() != null) 
        {
            RabbitUnit unit = obj.GetComponent<RabbitUnit>();
            if (unit.model.IsAttackTargetable())
            {
                unit.model.TakeDamage(Model, _bulletDmg);
                MakeDamageEffect(unit.model);
            }
        }
	}

	void Awake()
	{
		_bulletDmgEffect = Resources.Load("Prefabs/Unit/ETC/FreischutzMagic/FreischutzBulletDamageEffect");
	}

	void Start()
	{
		_destroyTimer.Init();
		_destroyTimer.StartTimer(5, DestroyBullet, false, AutoTimer.UpdateMode.FIXEDUPDATE);

		_sound = SoundEffectPlayer.PlayOnce("creature/Freischutz/Freischutz_Shoot", (Vector2)transform.position, AudioRolloffMode.Linear);
		_sound.src.maxDistance = 100;
		// Parenting the sound to _bullet makes it travel with the bullet.
		_sound.transform.parent = _bullet;
	}

	void FixedUpdate()
	{
		// Translate works in local space by default, so with the default speed the bullet moves 80
		// units per second along its own x axis.
		_bullet.Translate(_bulletSpeed * Time.fixedDeltaTime, 0, 0);

		if(_wave != null)
		{
			// Grows 0.1 per fixed step, so from scale 0 it reaches 0.75 on the 8th step; a larger
			// starting scale ends sooner.
			_wave.localScale += new Vector3(0.1f, 0.1f);

			if(_wave.localScale.x >= 0.75f)
			{
				Destroy(_wave.gameObject);
				_wave = null;
			}
		}
	}

	void MakeDamageEffect(UnitModel unit)
	{
		// Uses the unit's own defense and always the RIGHT direction, whatever the bullet's
		// heading.
		DamageParticleEffect.Invoker(unit, RwbpType.B, unit.defense, UnitDirection.RIGHT);
	}

	void DestroyBullet()
	{
		if(gameObject != null)
			Destroy(gameObject);
	}
}
