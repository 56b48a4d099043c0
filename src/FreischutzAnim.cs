/*
 * Runs a chain of shots: ReadyToShoot fires the Ready trigger only from the Default state, and
 * otherwise it queues the target. The animator's Create event opens a portal beside the creature
 * and a second portal at the target. The source portal's success event sets the Shoot trigger, and
 * the Shoot event then plays the shot sound and spawns a bullet bound to the model. The continuous
 * event starts the next queued shot, or marks the script default again once the queue is empty.
 * SetScript must run first, because every step reads _script.
 */
using System.Collections.Generic;
using UnityEngine;
using Spine.Unity;

public class FreischutzAnim : CreatureAnimScript {
	public FreischutzAnimEventHandler _animEventHandler;
	
	private Freischutz _script;
	
	private Object _magicPrefab;
	private Object _bulletPrefab;
	private Object _snipePrefab;
	
	private GameObject _snipeObject;
	private FreischutzShootingUI _snipe;
	
	private Vector3 _magicSrcPos;
	private Vector3 _magicDstPos;
	private bool _isShooting;
	/// <summary>
	/// Targets that arrive while a shot is under way. They are stored without an offset, because
	/// ReadyToShoot applies the offset when each one is dequeued.
	/// </summary>
	private Queue<Vector3> _magicDstPosQueue = new Queue<Vector3> ();

    private readonly string _SOUND_SRC = "creature/Freischutz/Freischutz_";

    private SpineOptimizerModule _module;


    public void SetScript (Freischutz s) {
		_script = s;
	    _module = new SpineOptimizerModule(
		    animator.GetComponent<SkeletonRenderer>(),
		    _script.model,
		    1.0f
	    );
    }

    private void Update() {
	    _module?.Update();
    }

    public void ReadyToShoot(Vector3 pos) {
	    // Calls made while the animator is outside Default are deferred, not dropped. WaitAndShoot
	    // replays them one at a time.
	    if (!animator.GetCurrentAnimatorStateInfo(0).IsName("Default")) {
		    _magicDstPosQueue.Enqueue(pos);
		    return;
	    }
	    _script.isDefaultState = false;
		animator.SetTrigger("Ready");
		// Portals sit 1.5 below the target. A target at (10, 5, 0) gives (10, 3.5, 0), and Shoot
		// then places the bullet at (10.8, 4.9, 0).
		_magicDstPos = pos + new Vector3 (0, -1.5f, 0);
	}

	public void ShowSnipintUI() {
		_snipeObject = Instantiate(_snipePrefab) as GameObject;
		_snipe = _snipeObject.GetComponent<FreischutzShootingUI>();
		_snipe.StartShooting(this);
	}

    protected override void Awake () {

        _animEventHandler.SetCreatePortalEvent (CreatePortal);
		_animEventHandler.SetShootEvent(Shoot);
		_animEventHandler.SetContinuousEvent (WaitAndShoot);
        
		_magicPrefab = Resources.Load ("Prefabs/Unit/ETC/FreischutzMagic/FreischutzMagic");
		_bulletPrefab = Resources.Load ("Prefabs/Unit/ETC/FreischutzMagic/FreischutzBulletPrefab");
		_snipePrefab = Resources.Load ("Prefabs/Unit/ETC/FreischutzMagic/FreischutzSnipingUI");
    }
    
    //animation event
	private void CreatePortal() {
        
        //create source portal
		GameObject obj = Instantiate (_magicPrefab) as GameObject;
		FreischutzMagicEventHandler eve = obj.GetComponent<FreischutzMagicEventHandler>();
		eve.SetSuccessPortalEvent (ShootBullet);
		obj.transform.position = transform.position + new Vector3 (3, 1.25f, 0);
        
        AudioSource sfx1 = SoundEffectPlayer.PlayOnce(_SOUND_SRC + "Create", obj.transform.position, 0.25f).src;
        sfx1.rolloffMode = AudioRolloffMode.Linear;
        sfx1.maxDistance = 100f;
        
        //create portal
		GameObject obj2 = Instantiate (_magicPrefab) as GameObject;
		obj2.transform.position = _magicDstPos;

        AudioSource sfx2 = SoundEffectPlayer.PlayOnce(_SOUND_SRC + "Create", obj2.transform.position, 0.25f).src;
        sfx2.rolloffMode = AudioRolloffMode.Linear;
        sfx2.maxDistance = 100f;
    }

    public void ShootBullet() {
		animator.SetTrigger ("Shoot");
	}
    
	private void Shoot() {
		SoundEffectPlayer.PlayOnce (_SOUND_SRC + "Shot", transform.position + new Vector3 (3, 1.55f, 0), AudioRolloffMode.Linear);
		GameObject obj = Instantiate (_bulletPrefab) as GameObject;
        obj.GetComponent<FreischutzBullet> ().Model = _script.model;
		obj.transform.position = _magicDstPos + new Vector3 (0.8f, 1.4f, 0);
	}

	private void WaitAndShoot() {
        
        //if there is no next shoot
		if (_magicDstPosQueue.Count == 0) {
			_script.isDefaultState = true;
			// The counter is only checked after the queue has drained, so it is never reset
			// between chained shots.
			if (_script.model.qliphothCounter == 0) {
				_script.model.ResetQliphothCounter ();
			}
		}
        //do next shoot
		else {
			ReadyToShoot (_magicDstPosQueue.Dequeue ());
        }
	}
}
