/*
 * Animates a creature with a Move flag, a fire object that can be switched on and off, and a
 * marker sprite that floats above a chosen unit and fades in over two seconds. SetTarget shows or
 * hides the marker and starts the fade. FixedUpdate then raises the marker's alpha with the timer
 * and moves it above the target on every physics step. A separate state behaviour clears an attack
 * flag when its animator state is exited.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;

public class MatchGirlAnim : CreatureAnimScript
{
    private const float _targetEnableTime = 2.0f;

    public GameObject bigFire;

    public SpriteRenderer _currentTargetMark;

    private UnitModel _currentTarget;

    private Timer _targetMarkTimer = new Timer();

    // Start is called before the first frame update
    void Start()
    {
        // The marker is moved under the effect layer so that FixedUpdate can place it in world
        // space apart from the creature's own transform; it starts hidden.
        _currentTargetMark.transform.SetParent(EffectLayer.currentLayer.transform);
        _currentTargetMark.transform.localScale = Vector3.one;
        _currentTargetMark.transform.localRotation = Quaternion.Euler(Vector3.zero);
        _currentTargetMark.gameObject.SetActive(false);
    }

    protected override void FixedUpdate()
    {
        base.FixedUpdate();
        // Alpha follows the timer's Rate while the timer runs and is forced to 1 on the step when
        // RunTimer returns true.
        if (_targetMarkTimer.started)
        {
            Color color = _currentTargetMark.color;
            color.a = _targetMarkTimer.Rate;
            if (_targetMarkTimer.RunTimer())
                color.a = 1;
            _currentTargetMark.color = color;
        }
        if (_currentTarget != null)
        {
            Vector3 newPosition = _currentTarget.GetCurrentViewPosition();
            Vector3 scale = Vector3.one * _currentTarget.GetMovableNode().currentScale;
            // The height offset is 3.64 times the node's scale, for example 3.64 units at scale 1
            // and 1.82 at scale 0.5.
            newPosition.y += scale.y * 2.8f * 1.3f;
            newPosition.z -= 2;
            _currentTargetMark.transform.position = newPosition;
            _currentTargetMark.transform.localScale = scale;
        }

    }

    // Update is called once per frame
    void Update()
    {
    }

    void Attack()
    {
        animator.SetBool("Attack", true);
    }

    void SefiraExplosion()
    {
        Debug.Log("Boom Anim");
    }


    public override void Move()
    {
        animator.SetBool("Move", true);
    }

    public override void Stop()
    {
        animator.SetBool("Move", false);
    }

    /// <summary>
    /// The fade restarts only when the marker was hidden, so switching straight from one target to
    /// another keeps it visible without a new fade; null hides the marker and stops it following.
    /// </summary>
    public void SetTarget(UnitModel target)
    {
        _currentTarget = target;
        if (_currentTarget == null)
            _currentTargetMark.gameObject.SetActive(false);
        else
        {
            if (!_currentTargetMark.gameObject.activeInHierarchy)
            {
                _currentTargetMark.gameObject.SetActive(true);
                _targetMarkTimer.StartTimer(_targetEnableTime);
            }
        }
            
    }

    public void SetEffect(bool isActive)
    {
        bigFire.SetActive(isActive);
    }

}

public class MatchGirlAttackState : StateMachineBehaviour
{
    // OnStateExit is called when a transition ends and the state machine finishes evaluating this state
    override public void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        animator.SetBool("Attack", false);
    }
}
