/*
 * Moves a bullet transform along its local x axis toward a target x, grows and then removes a ring
 * effect, and destroys the whole object once the bullet passes the target; a shot sound plays at
 * start and is parented to the bullet.
 */
using UnityEngine;

public class FreischutzWeaponBullet : MonoBehaviour {

    public Transform _bullet;
    public float _bulletSpeed = 100;
    public Transform _wave;
    public GameObject _trail;

    private SoundEffectPlayer _sound;

    [System.NonSerialized]
    public Vector3 target;
    public float dir;

    void Start()
    {
        _sound = SoundEffectPlayer.PlayOnce("creature/Freischutz/Freischutz_Shoot", this.transform.position, AudioRolloffMode.Linear);
        _sound.src.maxDistance = 100;
        _sound.transform.parent = _bullet;
    }
    void FixedUpdate()
    {

        // Example: speed 100, dir 1 and a 0.02 step move 2 units per step; the sign of dir picks
        // the side.
        _bullet.Translate(_bulletSpeed * dir * Time.fixedDeltaTime, 0, 0);
        // 총알 사라지는 링 이펙트
        if (_wave != null)
        {
            _wave.localScale += new Vector3(0.1f, 0.1f, 0);
            if (_wave.localScale.x >= 0.75f)
            {
                Destroy(_wave.gameObject);
                _wave = null;
            }
        }

        // 타겟과 충돌시에만 사라지게
        if (dir > 0)
        {
            if (_bullet.position.x > target.x)
                DestroyBullet();
        }
        else
        {
            if (_bullet.position.x < target.x)
                DestroyBullet();
        }
    }
    /// <summary> 총알 파괴 </summary>
    private void DestroyBullet()
    {
        Destroy(this.gameObject);
    }
    public void Active()
    {
        gameObject.SetActive(true);
    }
}
