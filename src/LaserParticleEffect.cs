/*
 * Flies an object from its current world position to a target over a fixed time, shaping the path
 * with two animation curves, then fires a one-shot arrival callback and deactivates itself.
 * Callers Init it with a rest position, may set a callback with SetArrivedEvent, then Shoot;
 * ResetPos returns it to the rest position. Movement advances in FixedUpdate.
 */
using UnityEngine;

public class LaserParticleEffect : MonoBehaviour
{
    // 위치 관련 정보들
    public AnimationCurve xCurve; // x축 이동에 대한 curve
    AnimationCurve yCurve; // y축 이동에 대한 curve

    public delegate void OnArrivedEvent(BossBird.LaserAttackTargetData data);
    OnArrivedEvent arrivedEvent=null;
    BossBird.LaserAttackTargetData arrivedEventDataSave=null;

    /// <summary>
    /// Its started flag gates all movement in FixedUpdate.
    /// </summary>
    Timer shootingTimer = new Timer();

    Vector2 currentStart;
    Vector2 currentDest;
    Vector2 startLocalPos;
    Vector2 dist;
    float lifeTime;
    bool shooted;

    public void Init(Vector2 localPos)
    {
        shooted = false;
        startLocalPos = localPos;
    }

    public void SetArrivedEvent(OnArrivedEvent arrivedEvent, BossBird.LaserAttackTargetData parameter)
    {
        this.arrivedEvent = arrivedEvent;
        arrivedEventDataSave = parameter;
    }

    public void Start()
    {
    }

    public void Shoot(float lifeTime, Vector2 destGlobalPos, AnimationCurve curve)
    {
        // The flight starts from the world position at the moment of the shot, not from the rest
        // position given to Init.
        currentStart = gameObject.transform.position;
        currentDest = destGlobalPos;
        shooted = true;
        shootingTimer.StartTimer(lifeTime);
        dist = currentDest - currentStart;
        // The y curve is supplied per shot, while the x curve comes from the serialized field.
        yCurve = curve;
    }

    public void ResetPos()
    {
        shooted = false;
        transform.localPosition = startLocalPos;
    }

    private void Process(float rate)
    {
        // x, y를 따로 계산. 출발점에서 dist만큼 떨어진 곳이 curve가 0일 때 위치.즉 기본 직선 경로.
        // 여기에 curve값을 더해주면 비틀린 경로가 되는 것.
        float x,y;
        x = currentStart.x + dist.x * xCurve.Evaluate(rate);
        // x uses the curve as a fraction of the horizontal distance, while y moves linearly and
        // adds the curve value in world units; e.g. start (0,0), dist (10,4), rate 0.5, xCurve 0.5
        // and yCurve 2 give (5,4).
        y = currentStart.y + yCurve.Evaluate(rate) + dist.y * rate;

        gameObject.transform.position = new Vector3(x, y, gameObject.transform.position.z);
    }

    private void FixedUpdate()
    {
        if (shootingTimer.started)
        {
            // Progress is applied before the timer advances, and on the finishing step the
            // position snaps exactly onto the destination.
            Process(shootingTimer.elapsed / shootingTimer.maxTime);
            if (shootingTimer.RunTimer())
            {
                shooted = false;
                transform.position=new Vector3(currentDest.x, currentDest.y, gameObject.transform.position.z);
                if (arrivedEvent != null)
                {
                    arrivedEvent(arrivedEventDataSave);
                    // Clearing the callback makes it fire once per SetArrivedEvent.
                    arrivedEvent = null;
                }
                // Deactivation stops FixedUpdate until the object is enabled again.
                gameObject.SetActive(false);
            }
        }
    }

    private void Explode()
    {
    }

}
