/*
 * Drives a creature that switches between two Spine animator rigs, a normal one and a transformed
 * one, and places portal effects on map nodes. SetScript must run first: it stores the script and
 * its movable node, hides the portal objects set in the scene, replaces them with two freshly
 * loaded portal prefabs, and builds one optimizer per rig, both ticked in Update.
 * ChangeMagicalState points the inherited animator at whichever rig is shown, so later triggers
 * such as isDead reach the visible one. OnCalled(int) handles animation events: 0 makes the script
 * escape and 1 reports that the transformation animation has ended.
 */
using UnityEngine;

public class MagicalGirl_2Anim : CreatureAnimScript, IAnimatorEventCalled
{
    const string animSrc = "Unit/CreatureAnimator/MagicalGirl_2Anim";

    public GameObject Normal;
    public GameObject Transformed;

    public Animator NormalAnim;
    public Animator TransformedAnim;

    public GameObject normalCenter;
    public MagicalGirl_2 script;
    public MovableObjectNode mon;

    public GameObject Entrance;
    public GameObject Exit;

    SpineOptimizerModule _module1;
    SpineOptimizerModule _module2;

    protected override void FixedUpdate()
    {
        base.FixedUpdate();
        // Once motionDelay has run out, both rigs are set back to defaultSpeed, including the
        // hidden one, so a rig swapped in later is already at normal speed.
        if (motionDelay <= 0)
        {
            NormalAnim.speed = defaultSpeed;
            TransformedAnim.speed = defaultSpeed;
        }
    }

    public void SetScript(MagicalGirl_2 scr)
    {
        script = scr;
        mon = scr.movable;

        Entrance.SetActive(false);
        Exit.SetActive(false);

        // Entrance and Exit are separate instances of the same prefab, so each can sit on its own
        // node.
        Entrance = Prefab.LoadPrefab("Effect/Creature/Magicalgirl_2/Portal/Portal");
        Exit = Prefab.LoadPrefab("Effect/Creature/Magicalgirl_2/Portal/Portal");

        _module1 = new SpineOptimizerModule(NormalAnim.GetComponent<Spine.Unity.SkeletonRenderer>(), script.model, 1);
        _module2 = new SpineOptimizerModule(TransformedAnim.GetComponent<Spine.Unity.SkeletonRenderer>(), script.model, 1);
    }

    void Update() {
        if (_module1 != null) {
            _module1.Update();
        }
        if (_module2 != null) {
            _module2.Update();
        }
    }

    public void ChangeMagicalState(bool isDark)
    {
        if (isDark)
        {
            animator = TransformedAnim;

            Transformed.gameObject.SetActive(true);
            Normal.gameObject.SetActive(false);
        }
        else
        {
            animator = NormalAnim;

            Normal.gameObject.SetActive(true);
            Transformed.gameObject.SetActive(false);
        }
    }

    public void OnCalled(int i)
    {
        switch (i)
        {
            case 0:
                {
                    script.Escape();
                }
                break;

            case 1:
                {
                    script.OnAnimTransEnded();
                }
                break;
        }
    }

    public void SoundMake(string src)
    {
        // The sound is played through the script's creature unit rather than from this object.
        CreatureUnit mUnit = script.Unit;
        mUnit.PlaySound(src);
    }

    public override bool HasDeadMotion()
    {
        return true;
    }

    public override void PlayDeadMotion()
    {
        animator.SetTrigger("isDead");
    }

    public void MakePortal(GameObject portal, MapNode node)
    {
        Vector3 pose = node.GetPosition();
        // Puts the portal one unit above the node, e.g. a node at (2, 0, 0) gives (2, 1, 0).
        portal.transform.position = new Vector3(pose.x, pose.y + 1f, pose.z);
        portal.SetActive(true);

        // Clearing the opposite trigger first keeps a pending Disappear from firing after Appear;
        // RemovePortal does the reverse and leaves the object active.
        portal.GetComponent<Animator>().ResetTrigger("Disappear");
        portal.GetComponent<Animator>().SetTrigger("Appear");
    }

    public void RemovePortal(GameObject portal)
    {
        portal.GetComponent<Animator>().ResetTrigger("Appear");
        portal.GetComponent<Animator>().SetTrigger("Disappear");
    }

    #region IAnimatorEventCalled member

    /// <summary>
    /// These interface members have empty bodies here; this creature's events go through
    /// OnCalled(int).
    /// </summary>
    public void OnCalled()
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

    #endregion
}
