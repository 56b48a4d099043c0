/*
 * Attaches a scaffold to a worker and pins the worker's unit to one of two anchor points on each
 * physics step. It uses hangingPos first, then hangedPos with its rotation once the animation
 * event calls OnCalled. Init must be called first: it places and scales the scaffold at the
 * worker, blocks the unit's own movement and rotation, and starts a random timer that replays a
 * sound clip at intervals. Of the animator event methods, only the parameterless OnCalled does
 * anything.
 */
using UnityEngine;
using UnityEngine.UI;

public class LongBirdScaffoldScript : MonoBehaviour, IAnimatorEventCalled
{
    WorkerModel targetWorker;
    WorkerUnit targetWorkerUnit;

    /// <summary>
    /// Multiplied by the worker's x scale to give the scaffold's uniform scale; for example, 1.25 ×
    /// 0.84 = 1.05.
    /// </summary>
    public float scaleFactor = 0.84f;

    bool isHanged = false;

    public GameObject hangingPos, hangedPos;

    float defZ;

    Timer haingSoundTimer = new Timer();
    public AudioSource source;
    public AudioClip clip;
    public float soundVolume = 1f;

    GameObject _effect;

    public void Init(WorkerModel worker)
    {
        this.targetWorker = worker;
        this.targetWorkerUnit = worker.GetWorkerUnit();
        this.transform.position = this.targetWorker.GetMovableNode().GetCurrentViewPosition();
        float s = this.targetWorkerUnit.transform.localScale.x * this.scaleFactor;
        this.transform.localScale = new Vector3(s, s, this.transform.localScale.z);
        this.transform.localRotation = Quaternion.identity;
        // The worker's z minus a random 0.1 to 1; FixedUpdate subtracts this from the anchor's z
        // to set the unit's depth.
        this.defZ = worker.GetCurrentViewPosition().z - Random.Range(0.1f, 1f);
        targetWorkerUnit.blockMoving = true;
        targetWorkerUnit.blockRotation = true;

        haingSoundTimer.StartTimer(Random.Range(6f, 10f));
    }


    public void SetEffect(GameObject e)
    {
        _effect = e;
    }

    /// <summary>
    /// Switches to the hanged pose, removes the unit's shadow and, for agents, the selection icon,
    /// and destroys any effect passed to SetEffect.
    /// </summary>
    void Hanging()
    {
        isHanged = true;
        targetWorkerUnit.RemoveShadow();
        if(targetWorkerUnit is AgentUnit)
        {
            (targetWorkerUnit as AgentUnit).SelectIconDisable();
        }

        if(_effect != null)
        {
            Destroy(_effect);
        }
    }

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {

    }

    private void FixedUpdate()
    {
        // Does nothing until Init has set a worker.
        if(targetWorkerUnit != null)
        {
            // Whenever RunTimer returns true, the clip plays and the timer restarts for the clip
            // length plus a random 5 to 15 seconds.
            if (haingSoundTimer.RunTimer())
            {
                source.PlayOneShot(clip);
                source.volume = soundVolume;
                haingSoundTimer.StartTimer(clip.length * 1 + UnityEngine.Random.Range(5f, 15f));
            }

            Vector3 pos = new Vector3();
            if (!isHanged)
            {
                pos.x = this.hangingPos.transform.position.x;
                pos.y = this.hangingPos.transform.position.y;
                pos.z = this.hangingPos.transform.position.z - defZ;
            }
            else
            {
                pos.x = this.hangedPos.transform.position.x;
                pos.y = this.hangedPos.transform.position.y;
                pos.z = this.hangedPos.transform.position.z - defZ;
                targetWorkerUnit.transform.rotation = this.hangedPos.transform.rotation;
            }
            targetWorkerUnit.transform.position = pos;
        }
    }

    /// <summary>
    /// Animator event entry point that switches the worker to the hanged pose.
    /// </summary>
    public void OnCalled()
    {
        Hanging();
    }

    public void OnCalled(int i)
    {
    }

    public void AgentReset()
    {
    }

    public void SimpleReset()
    {
    }

    public void AnimatorEventInit()
    {
    }

    public void CreatureAnimCall(int i, CreatureBase script)
    {
    }

    public void AttackCalled(int i)
    {
    }

    public void AttackDamageTimeCalled()
    {
    }

    public void SoundMake(string src)
    {
    }
}
