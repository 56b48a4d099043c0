/*
 * Drives Yin's animator, collider and laser attack. Awake wires the event handler: the attack
 * event runs CastLaser, the attack-end event runs SuccessCasting and the revival-end event runs
 * SuccessRevival, and the last two both return Yin to moving. CastLaser records the floor segment,
 * spawns a hidden floor effect and starts a three-second timer. FixedUpdate then sweeps the beam
 * along the floor for up to one second while the Attack state plays. When the timer fires, it
 * spawns the explosion across the recorded segment.
 */
using UnityEngine;

public class YinAnim : CreatureAnimEventCalled
{
    /// <summary>
    /// Seconds from casting until FixedUpdate spawns the floor explosion.
    /// </summary>
    private const float _DELAY_LASER_EXPLOSION = 3f;

    public Collider2D collider;
    public YinAndYangCollisionChecker collisionChecker;
    public YinAnimEventHandler animEventHandler;
    public LineRenderer laserLineRenderer;
    public Transform eye;
    public Transform laserSrc, laserDst;
    public GameObject laserFloorEffect;
    public GameObject laserExplosionEffect;
    public GameObject vanishEffect;
    public GameObject auraEffect;
    public GameObject UnionPrefab;

    private Yin _script;
    private Vector3 _laserFloorStartPos, _laserFloorEndPos;
    private bool _isCasting;
    private GameObject _laserFloorObj;
    private SpineOptimizerModule _module;
    private float _elapsedTime;

    private Timer _laserDestroyTimer = new Timer();

    public void SetScript(Yin s) {
        collisionChecker.SetScript(s);
        _script = s;
        _module = new SpineOptimizerModule(animator.GetComponent<Spine.Unity.SkeletonRenderer>(), _script.model, 1f);
    }

    void Update()
    {
        if(_module != null)
        {
            _module.Update();
        }
    }

    /// <summary>
    /// Spawns the union prefab at pos, turned 180 degrees about y when rotate is set. It then
    /// leaves the vanish effect at Yin's own position and plays the merge sound at the union.
    /// </summary>
    public void Vanish(Vector3 pos, bool rotate)
    {
        Vector3 rotateYin = new Vector3(0, rotate ? 180 : 0, 0);
        GameObject union = Instantiate(UnionPrefab, pos, Quaternion.Euler(rotateYin));
        union.GetComponent<YinAndYangUnion>().SetDragonMovement(); //DRAGON
        Instantiate(vanishEffect, transform.position, Quaternion.Euler(-90, 0, 0));
        
        SoundEffectPlayer.PlayOnce(_script._SOUND_SRC + "Merge", union.transform.position);
    }
    
    public void MakeAuraEffect()
    {
        Instantiate(auraEffect, transform);
    }

    public void SetScale(Vector3 v)
    {
        transform.localScale = v;
    }

    public void PlayAnimation(string name)
    {
        // As in Yang's version, an unlisted name still fires its trigger and only logs, leaving
        // the collider unchanged.
        animator.SetTrigger(name);
        switch (name)
        {
            case "Escape":
            case "Move":
                collisionChecker.EnableCollider(true);
                break;
            case "Dead":
            case "DeathBrink":
            case "Attack":
            case "Revive":
            case "Return":
                collisionChecker.EnableCollider(false);
                break;
            default:
                Debug.Log("Cannot find parameter [" + name + "]");
                break;
        }
    }

    private void CastLaser()
    {
        // Without a current passage there is no floor end to aim at, so no sound, floor effect or
        // timer starts.
        if (_script.currentPassage == null) return;
        UnitDirection dir = _script.model.GetDirection();

        SoundEffectPlayer.PlayOnce(_script._SOUND_SRC + "Laser", transform.position);

        Vector3 yinPos = eye.position;
        // directionPos is the point straight below the eye at Yin's own height, and it becomes the
        // start of the floor segment.
        Vector3 directionPos = eye.position;
        directionPos.y = transform.position.y;
        Vector3 toDirection = laserSrc.position - eye.position;
        Vector3 yinDirection = directionPos - yinPos;
        float angle = Vector3.Angle(toDirection, yinDirection);
        float floorSize = Vector3.Distance(directionPos, yinPos) * Mathf.Tan(Mathf.Deg2Rad * angle);
        _laserFloorStartPos = directionPos;
        // For any other direction the end position keeps its previous value.
        if (dir == UnitDirection.LEFT) _laserFloorEndPos = _script.currentPassage.GetLeft().GetPosition();
        else if (dir == UnitDirection.RIGHT) _laserFloorEndPos = _script.currentPassage.GetRight().GetPosition();
        _isCasting = true;
        // The floor effect stays hidden until FixedUpdate first positions it.
        _laserFloorObj = Instantiate(laserFloorEffect);
        _laserFloorObj.SetActive(false);
        YinLaserFloorCollider yinLCScript = _laserFloorObj.GetComponent<YinLaserFloorCollider>();
        yinLCScript.slowMultiplier = _script.MULTIPLIER_MOVEMENT;
        var main = _laserFloorObj.GetComponent<YinLaserFloorCollider>().effect.main;
        ParticleSystem.MinMaxCurve psMMC = main.startSize;
        psMMC.constantMin = 0.2f * _script.movable.currentScale;
        psMMC.constantMax = 0.3f * _script.movable.currentScale;
        main.startSize = psMMC;
        _laserDestroyTimer.StartTimer(_DELAY_LASER_EXPLOSION);
    }

    /// <summary>
    /// 여의주 가리키기 이후 움직임으로 이어질 때
    /// </summary>
    private void MoveYin()
    {
        // Clearing the flag stops FixedUpdate's sweep before movement resumes.
        _isCasting = false;
        _script.EnableMoving(true);
        PlayAnimation("Move");
    }

    /// <summary>
    /// 공격 모두 끝났을 때 호출되는 함수
    /// </summary>
    private void SuccessCasting()
    {
        MoveYin();
    }

    /// <summary>
    /// 재생 모두 끝났을 때 호출되는 함수
    /// </summary>
    private void SuccessRevival()
    {
        // Revive runs only after movement and the Move trigger have been restored.
        MoveYin();
        _script.Revive();
    }

    private void SummonDragon()
    {
        Debug.Log("Dragon");
    }

    protected override void Awake()
    {
        base.Awake();
        // Yin's own collider starts disabled here; PlayAnimation toggles the checker's collider
        // instead.
        collider.enabled = false;
        animEventHandler.SetAttackEvent(CastLaser);
        animEventHandler.SetAttackEndEvent(SuccessCasting);
        animEventHandler.SetEndRevivalEvent(SuccessRevival);
        _isCasting = false;
        // Moving the second point onto the first gives the line zero length, so nothing is drawn
        // until a cast.
        laserLineRenderer.SetPosition(1, laserLineRenderer.GetPosition(0));
        _elapsedTime = 0;
    }

    protected override void FixedUpdate()
    {
        base.FixedUpdate();

        AnimatorStateInfo currentState = animator.GetCurrentAnimatorStateInfo(0);
        // The sweep runs only while a cast is active and the base layer is in the Attack state;
        // leaving that state resets the elapsed time and the flag.
        if (_isCasting && currentState.IsName("Attack"))
        {
            // Inside FixedUpdate, Time.deltaTime returns the fixed step, so the sweep lasts about
            // one second of game time.
            _elapsedTime += Time.deltaTime;
            if (_elapsedTime < 1)
            {
                Vector3 yinPos = eye.position;
                Vector3 directionPos = eye.position;
                directionPos.y = transform.position.y;
                Vector3 toDirection = laserSrc.position - eye.position;
                Vector3 yinDirection = directionPos - yinPos;
                float angle = Vector3.Angle(toDirection, yinDirection);
                // The line from the eye through the laser source is extended down to the floor.
                // floorSize is the eye's height times the tangent of the line's angle from
                // vertical, so a height of 2 at 45 degrees gives 2.
                float floorSize = Vector3.Distance(directionPos, yinPos) * Mathf.Tan(Mathf.Deg2Rad * angle);
                Vector3 laserFloorSize = directionPos;
                if (_script.model.GetDirection() == UnitDirection.LEFT) laserFloorSize.x -= floorSize;
                else if (_script.model.GetDirection() == UnitDirection.RIGHT) laserFloorSize.x += floorSize;
                // The beam is drawn only while its floor point is nearer than the passage end and
                // on the same side of the start. Otherwise the beam is hidden and the destination
                // is pinned to the passage end.
                if ((Vector3.Distance(transform.position, laserFloorSize) < Vector3.Distance(transform.position, _laserFloorEndPos)) &&
                    (Mathf.Sign(laserFloorSize.x - directionPos.x) == Mathf.Sign(_laserFloorEndPos.x - directionPos.x)))
                {
                    laserLineRenderer.gameObject.SetActive(true);
                    laserLineRenderer.SetPosition(0, laserSrc.position);
                    laserLineRenderer.SetPosition(1, laserFloorSize);
                    laserDst.position = laserFloorSize;
                }
                else
                {
                    laserLineRenderer.gameObject.SetActive(false);
                    laserDst.position = _laserFloorEndPos;
                }
                _laserFloorObj.transform.position = (_laserFloorStartPos + laserDst.position) / 2;
                if (!_laserFloorObj.activeSelf) _laserFloorObj.SetActive(true);
                // The x scale is the signed length from start to destination, so facing left gives
                // a negative scale that mirrors the effect.
                _laserFloorObj.transform.localScale = new Vector3(laserDst.position.x - _laserFloorStartPos.x, 1, 1);
            }
            else
            {
                _isCasting = false;
                _elapsedTime = 0;
            }
        } else
        {
            // Outside a cast the line is collapsed on every step so that it stays invisible.
            laserLineRenderer.SetPosition(1, laserLineRenderer.GetPosition(0));
            _elapsedTime = 0;
            _isCasting = false;
        }

        if(_laserDestroyTimer.RunTimer())
        {
            GameObject go = Instantiate(laserExplosionEffect);
            go.transform.position = (_laserFloorStartPos + _laserFloorEndPos) / 2;
            // The width is an absolute distance, so the explosion's scale is positive in both
            // directions.
            go.transform.localScale = new Vector3(Mathf.Abs(_laserFloorStartPos.x - _laserFloorEndPos.x), 1, 1);
            YinLaserExplosionCollider colScript = go.GetComponent<YinLaserExplosionCollider>();
            colScript.model = _script.model;
            colScript.explosionDmg = _script.laserExplosionDmg;
            SoundEffectPlayer.PlayOnce(_script._SOUND_SRC + "Laser", go.transform.position);

            var main = colScript.effect.main;
            // The particle count is 30 per unit of width, clamped to 0..500: a width of 5 gives
            // 150, and a width of 20 gives 500.
            int maxParticleNum = (int)(30 * go.transform.localScale.x);
            maxParticleNum = Mathf.Clamp(maxParticleNum, 0, 500);
            main.maxParticles = maxParticleNum;

            var emission = colScript.effect.emission;
            ParticleSystem.Burst burst = emission.GetBurst(0);
            burst.count = maxParticleNum;
            // Burst is a struct, so the copy is edited and then written back.
            colScript.effect.emission.SetBurst(0, burst);

            ParticleSystem.MinMaxCurve psMMCX = main.startSizeX;
            psMMCX.constantMax = 0.5f * _script.movable.currentScale;
            main.startSizeX = psMMCX;
            ParticleSystem.MinMaxCurve psMMCY = main.startSizeY;
            psMMCY.constantMin = 3f * _script.movable.currentScale;
            psMMCY.constantMax = 1.5f * _script.movable.currentScale;
            main.startSizeY = psMMCY;
        }
    }
}
