/*
 * Runs one crossing of the hell train. Awake places two portal gates just outside the current
 * camera range at random heights and tilts the gates and the train to the line between them. It
 * also picks a random direction of travel. FixedUpdate moves the train along that line while
 * Accelerate raises its speed. Past the destination gate, a timer repeatedly calls FadeOutSound
 * until the move loops are quiet, and then the object destroys itself. A separate trigger
 * component calls CollisionCheck for each unit the train enters.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Spine;
using Spine.Unity;

public class HellTrainDeparture : MonoBehaviour
{
    [SpineSlot("", "", false, true)]
    public string[] slots;
    public SkeletonAnimator skelAnimator;

    public Transform train;
    public Transform leftGate;
    public Transform rightGate;

    private const string _SOUND_SRC = "creature/HellTrain/Train_";

    private Vector3 _moveDirection;
    private Vector3 _srcPos;
    private Vector3 _dstPos;

    private SoundEffectPlayer _moveSound1;
    private SoundEffectPlayer _moveSound2;

    private Object _portalEffectPrefab;

    /// <summary>
    /// Each trigger entry deals 100 B damage again, because nothing records which units were
    /// already hit.
    /// </summary>
    private DamageInfo _trainDmg = new DamageInfo(RwbpType.B, 100f);

    /// <summary>
    /// Left uninitialized until the train passes its destination; FixedUpdate uses isInitialized as
    /// a once-only flag for the end sequence.
    /// </summary>
    private AutoTimer _soundFadeOutTimer = new AutoTimer();

    private float _trainSpeed = 10;

    public CreatureModel Model
    {
        get;
        set;
    }

    /// <summary>
    /// Finds the unit component on the touched target and damages that unit's model, skipping units
    /// that are dead, at zero hp or not targetable.
    /// </summary>
    public void CollisionCheck(Collider2D collision)
    {
        var unitTarget = collision.GetComponent<UnitMouseEventTarget>();
        if (unitTarget == null)
            return;

        var target = unitTarget.target;
        if (target == null)
            return;

        if(target.GetComponent<OfficerUnit>() != null)
        {
            var office = target.GetComponent<OfficerUnit>().model;
            if (office.IsDead())
                return;
            office.TakeDamage(Model, _trainDmg);
        }
        else if(target.GetComponent<AgentUnit>() != null)
        {
            var agent = target.GetComponent<AgentUnit>().model;
            // Agents that are using a skill are spared, as well as dead ones.
            if (agent.IsDead() || agent.currentSkill != null)
                return;
            agent.TakeDamage(Model, _trainDmg);
        }
        else if (target.GetComponent<CreatureUnit>() != null)
        {
            var creature = target.GetComponent<CreatureUnit>().model;
            if (creature.hp <= 0)
                return;
            creature.TakeDamage(Model, _trainDmg);
        }
        else if(target.GetComponent<ChildCreatureUnit>() != null)
        {
            var child = target.GetComponent<ChildCreatureUnit>().Model;
            if (child.hp <= 0)
                return;
            child.TakeDamage(Model, _trainDmg);
        }
        else if(target.GetComponent<RabbitUnit>() != null)
        {
            var rabbit = target.GetComponent<RabbitUnit>().model;
            if (!rabbit.IsAttackTargetable())
                return;
            rabbit.TakeDamage(Model, _trainDmg);
        }
            
    }

    void Awake()
    {
        _portalEffectPrefab = Resources.Load("Prefabs/Effect/Creature/HellTrainEffect/HellTrainPortalEffect");

        // Gates sit 50 units beyond the horizontal edges of the camera range at the current range
        // level.
        var range = CameraMover.instance.Range;
        var cameraRange = range[CameraMover.instance.currentRangeLevel];

        float left = cameraRange.min.x - 50;
        float right = cameraRange.max.x + 50;

        float leftY = Random.Range(cameraRange.min.y, cameraRange.max.y);
        float rightY = Random.Range(cameraRange.min.y, cameraRange.max.y);

        // Slope angle in degrees between the gates; for example, a 20-unit height difference over
        // a 200-unit span gives atan(0.1), about 5.7 degrees.
        var theta = Mathf.Atan((rightY - leftY) / (right - left)) * (180 / Mathf.PI);
    
        leftGate.Rotate(0, 0, theta);
        rightGate.Rotate(0, 0, theta);
        train.Rotate(0, 0, theta);

        leftGate.position = new Vector3(left, leftY, 0);
        rightGate.position = new Vector3(right, rightY, 0);

        _moveDirection = (rightGate.position - leftGate.position).normalized;

        // Direction is left to right when true; the else branch reverses both the endpoints and
        // the direction.
        bool direction = Random.value > 0.5f ? true : false;

        if (direction)
        {
            _srcPos = leftGate.position;
            _dstPos = rightGate.position;
            train.localScale = new Vector3(-1, 1, 1);
        }

        else
        {
            _srcPos = rightGate.position;
            _dstPos = leftGate.position;
            train.localScale = new Vector3(1, 1, 1);
            _moveDirection *= -1;
        }

        SoundEffectPlayer player = SoundEffectPlayer.PlayOnce(_SOUND_SRC + "Start", CameraMover.instance.transform.position);
        // Every sound source is parented to the camera with a 300-unit range and logarithmic
        // rolloff, so it follows the view and not the train.
        SetSoundSrc(player.src, 300, AudioRolloffMode.Logarithmic, CameraMover.instance.transform);

        train.position = new Vector3(_srcPos.x, _srcPos.y - 5, _srcPos.z);
        _moveSound1 = SoundEffectPlayer.Play(_SOUND_SRC + "Move1", CameraMover.instance.transform);
        SetSoundSrc(_moveSound1.src, 300, AudioRolloffMode.Logarithmic, CameraMover.instance.transform);
        _moveSound2 = SoundEffectPlayer.Play(_SOUND_SRC + "Move2", CameraMover.instance.transform);
        SetSoundSrc(_moveSound2.src, 300, AudioRolloffMode.Logarithmic, CameraMover.instance.transform);

        StartCoroutine(Accelerate());
    }

    /// <summary>
    /// Runs after Awake has placed and rotated the gates, so the portal effects appear at their
    /// final positions.
    /// </summary>
    void Start()
    {
        Instantiate(_portalEffectPrefab, leftGate.position, leftGate.rotation);
        Instantiate(_portalEffectPrefab, rightGate.position, rightGate.rotation);
    }

    /// <summary>
    /// Speed goes from 10 to 12.5 at once and to 15 one second later. After another second the loop
    /// sees 15, which is not below 15, and sets 80.
    /// </summary>
    IEnumerator Accelerate()
    {
        while(_trainSpeed < 15)
        {
            _trainSpeed += 2.5f;
            yield return new WaitForSeconds(1);
        }

        _trainSpeed = 80;
        yield break;
    }

    void SetSoundSrc(AudioSource src, float d, AudioRolloffMode ar, Transform p)
    {
        src.maxDistance = d;
        src.rolloffMode = ar;
        src.transform.parent = p;
    }

    /// <summary>
    /// Each call lowers both move loops by 0.05 and re-arms the timer for half a second. Once the
    /// first loop is at or below 0.1, both loops stop, the portal effects play again and the object
    /// is destroyed. From a volume of 1 this takes about 18 calls.
    /// </summary>
    void FadeOutSound()
    {
        if (_moveSound1 != null)
        {
            _moveSound1.src.volume -= 0.05f;
            _moveSound2.src.volume -= 0.05f;
            if (_moveSound1.src.volume <= 0.1f)
            {
                _moveSound1.Stop();
                _moveSound2.Stop();
                Instantiate(_portalEffectPrefab, leftGate.position, leftGate.rotation);
                Instantiate(_portalEffectPrefab, rightGate.position, rightGate.rotation);
                Destroy(gameObject);
            }
            else
            {
                _soundFadeOutTimer.StartTimer(0.5f);
            }
        }
    }

    void FixedUpdate()
    {
        train.Translate(_moveDirection * Time.deltaTime * _trainSpeed, Space.World);

        // The train counts as past the destination once its absolute x exceeds the destination
        // gate's absolute x.
        if(Mathf.Abs(train.position.x) > Mathf.Abs(_dstPos.x) )
        {
            // The timer is only initialized below, so the end sound and the fade start once while
            // the train keeps moving.
            if (_soundFadeOutTimer.isInitialized)
                return;

            SoundEffectPlayer player = SoundEffectPlayer.PlayOnce(_SOUND_SRC + "End", CameraMover.instance.transform.position);
            SetSoundSrc(player.src, 300, AudioRolloffMode.Logarithmic, CameraMover.instance.transform);
            _soundFadeOutTimer.Init();
            _soundFadeOutTimer.StartTimer(0.2f, FadeOutSound, false, AutoTimer.UpdateMode.FIXEDUPDATE);         
        }
    }
}
