/*
 * Drives a two-body creature's animation. It starts with the monk animator shown and the ghoul
 * animator hidden, and a transform-end callback from the monk swaps the two. SetCurState is the
 * single entry point for state changes: for each state it sets animator parameters and the model's
 * movementScale. Awake wires handler callbacks so that animation events flow back into this class,
 * which forwards them to the FengYun script: transform end goes to Escape, howl end to Charge, eat
 * end to EndEating, attack end to EndAttack, and damage to GiveDamage. SetScript must run before
 * any state other than NONE is entered, because every other branch writes through _script.model.
 */
using UnityEngine;

public class FengYunAnim : CreatureAnimEventCalled {
    public enum CURSTATE {
        NONE, // 없음
        TRANSFORM, // 변신
        MOVE, // 이동 
        ATTACK,
        CAST,
        HOWL, // 포효
        CHARGE,
        GROGGY,
        EAT,
        DIE
    }
    private FengYun _script;

    public Animator monkAnim;
    public Animator ghoulAnim;

    private CURSTATE _curState;

    private SpineOptimizerModule _module;

    public void SetScript(FengYun s) {
        _script = s;
        // The module is built here rather than in Awake because it needs the script's model, and
        // Update skips it until it exists.
        _module = new SpineOptimizerModule(animator.GetComponent<Spine.Unity.SkeletonRenderer>(), _script.model, 1);
    }

    void Update() {
        if (_module != null) {
            _module.Update();
        }
    }
    public void Init() {
        monkAnim.gameObject.SetActive(true);
        ghoulAnim.gameObject.SetActive(false);
        // _curState already holds NONE, the enum's zero value, so this call returns early and
        // never touches _script, which is still null when Awake calls Init.
        SetCurState(CURSTATE.NONE);
    }

    public CURSTATE GetCurState() {
        return _curState;
    }

    /// <summary>
    /// Returns false and changes nothing when c equals the current state, unless forcibility is
    /// true, so a repeated request does not re-fire triggers. Move speed is 0 in most states, 1 in
    /// MOVE and 3 in CHARGE.
    /// </summary>
    public bool SetCurState(CURSTATE c, bool forcibility = false) {
        if (_curState == c && !forcibility) {
            return false;
        }

        _curState = c;

        switch (_curState) {
            case CURSTATE.NONE:
                ghoulAnim.SetBool("Move", false);
                ghoulAnim.SetBool("Attack", false);
                _script.model.movementScale = 0;
                break;
            case CURSTATE.TRANSFORM:
                monkAnim.SetTrigger("Transform");
                _script.model.movementScale = 0;
                break;
            case CURSTATE.MOVE:
                ghoulAnim.SetBool("Move", true);
                ghoulAnim.SetBool("Attack", false);
                _script.model.movementScale = 1;
                break;
            case CURSTATE.ATTACK:
                // Random.Range with int bounds excludes the upper bound, so this yields 0 or 1 and
                // picks either attack variant with equal odds.
                bool b = (Random.Range(0, 2) > 0) ? true : false;
                ghoulAnim.SetBool("IsAtk_1", b);
                ghoulAnim.SetBool("Attack", true);
                ghoulAnim.SetBool("Move", false); 
                _script.model.movementScale = 0;
                break;
            case CURSTATE.CAST:
                ghoulAnim.SetBool("Move", false);
                ghoulAnim.SetBool("Attack", false);
                ghoulAnim.SetTrigger("Cast");
                _script.model.movementScale = 0;
                break;
            case CURSTATE.HOWL:
                ghoulAnim.SetTrigger("Howl"); 
                _script.model.movementScale = 0;
                break;
            case CURSTATE.CHARGE:
                ghoulAnim.SetTrigger("Charge");
                _script.model.movementScale = 3;
                break;
            case CURSTATE.EAT:
                ghoulAnim.SetTrigger("Eat");
                _script.model.movementScale = 0;
                break;
            case CURSTATE.GROGGY:
                ghoulAnim.SetTrigger("Groggy"); 
                _script.model.movementScale = 0;
                break;
            case CURSTATE.DIE:
                ghoulAnim.SetTrigger("Dead"); 
                _script.model.movementScale = 0;
                break;
            default:
                break;
        }
        return true;
    }

    public override bool HasDeadMotion() {
        return true;
    }

    public override void PlayDeadMotion() {
        SetCurState(CURSTATE.DIE);
    }

    protected override void Awake() {
        base.Awake();
        Init();
        FengYunMonkAnimEventHandler m = monkAnim.GetComponent<FengYunMonkAnimEventHandler>();
        FengYunGhoulAnimEventHandler g = ghoulAnim.GetComponent<FengYunGhoulAnimEventHandler>();

        m.SetTransEndEvent(TransformEndEvent);
        g.SetDamageEvent(DamageEvent);
        g.SetAttackEndEvent(AttackEndEvent);
        g.SetHowlEndEvent(HowlEndEvent);
        g.SetEatEndEvent(EatEndEvent);
    }

    void TransformEndEvent() {
        monkAnim.gameObject.SetActive(false);
        ghoulAnim.gameObject.SetActive(true);
        SetCurState(CURSTATE.MOVE);
        _script.Escape();
    }
    void HowlEndEvent() {
        SetCurState(CURSTATE.CHARGE);
        _script.Charge();
    }

    void GroggyEndEvent() {
        SetCurState(CURSTATE.HOWL);
    }
    void EatEndEvent() {
        _script.EndEating();
    }
    void AttackEvent() {
        _script.GiveDamage();
    }
    void AttackEndEvent() {
        _script.EndAttack();
    }
    void StartCasting() {

    }

    void DamageEvent() {
        _script.GiveDamage();
    }
}
