/*
 * Drives Yang's animator and visuals. SetScript attaches Yang's script and builds the Spine
 * optimizer that Update ticks each frame. PlayAnimation fires a trigger and turns the collision
 * checker's collider on for moving states and off for the other listed states. ActivateObj swaps
 * between the default and escape bodies. Awake registers SuccessRevive with the event handler, so
 * the end of the revival animation restores movement and revives the script.
 */
using UnityEngine;

public class YangAnim : KitEquipCreatureAnim
{
    public Collider2D collider;
    public YinAndYangCollisionChecker collisionChecker;
    public YangAnimEventHandler animEventHandler;
    public GameObject vanishEffect;
    public GameObject reflectionEffect;
    public GameObject auraEffect;

    public GameObject defaultBody;
    public GameObject escapeBody;

    private Yang _script;
    private SpineOptimizerModule _module;

    public void SetScript(Yang s)
    {
        collisionChecker.SetScript(s);
        _script = s;
        // The optimizer is built only here, so Update does nothing until SetScript has run.
        _module = new SpineOptimizerModule(animator.GetComponent<Spine.Unity.SkeletonRenderer>(), _script.model, 1f);
    }

    void Update()
    {
        if (_module != null)
        {
            _module.Update();
        }
    }

    public void ActivateObj(bool isEscape)
    {
        defaultBody.SetActive(!isEscape);
        escapeBody.SetActive(isEscape);

        // Returning to the default body also runs the inherited OnReturn handling.
        if (!isEscape)
            OnReturn();
    }

    public void Vanish()
    {
        Instantiate(vanishEffect, transform.position, Quaternion.Euler(-90, 0, 0));
    }

    public void Vanish(Transform t)
    {
        Instantiate(vanishEffect, t.position, Quaternion.Euler(-90, 0, 0));
    }

    public void MakeReflectionEffect()
    {
        Instantiate(reflectionEffect, transform);
    }

    public void MakeAuraEffect()
    {
        Instantiate(auraEffect, transform);
    }

    public void PlayAnimation(string name)
    {
        animator.SetTrigger(name);
        // The trigger is set before this check, so an unlisted name still fires its trigger and
        // only logs, leaving the collider as it was.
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

    /// <summary>
    /// 애니메이션 출력이 모두 끝났을 때 호출되는 함수
    /// </summary>
    private void SuccessRevive()
    {
        _script.EnableMoving(true);
        PlayAnimation("Move");
        _script.Revive();
    }

    protected override void Awake()
    {
        base.Awake();
        animEventHandler.SetEndRevivalEvent(SuccessRevive);
    }
}
