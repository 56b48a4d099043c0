/*
 * Switches Young Prince between a normal body and a transformed body, each with its own animator,
 * and drives the Phase and Casting parameters on whichever body is active. SetScript hides the
 * unit's debug text, builds the Spine optimizer that Update ticks, and resets to the normal body
 * at phase 0.
 */
using UnityEngine;

public class YoungPrinceAnim : CreatureAnimScript
{
    public GameObject Normal;
    public GameObject Transformed;
    public Animator NormalAnim;
    public Animator TransformedAnim;

    public GameObject NormalCenter;
    public YoungPrince script;
    private SpineOptimizerModule _module;

    protected override void FixedUpdate()
    {
        base.FixedUpdate();

        if (motionDelay <= 0)
        {
            // Once motionDelay has run out, both body animators return to the default speed, the
            // inactive one included.
            NormalAnim.speed = defaultSpeed;
            TransformedAnim.speed = defaultSpeed;
        }
    }

    private void Start()
    {
    }

    public void SetScript(YoungPrince scr)
    {
        script = scr;
        script.Unit.debugText.gameObject.SetActive(false);
        _module = new SpineOptimizerModule(animator.GetComponent<Spine.Unity.SkeletonRenderer>(), script.model, 1f);
        Init();
    }

    void Update()
    {
        if (_module != null)
        {
            _module.Update();
        }
    }

    public void Init()
    {
        ChangeState(false);
        SetPhase(false, 0);
    }

    public void ChangeState(bool isCasting)
    {
        if (isCasting)
        {
            // Reassigning the inherited animator makes later SetPhase calls reach this body's
            // animator.
            animator = TransformedAnim;
            Normal.SetActive(false);
            Transformed.SetActive(true);
        }
        else
        {
            animator = NormalAnim;
            Transformed.SetActive(false);
            Normal.SetActive(true);
        }
    }

    public bool IsTransformed()
    {
        if (Transformed.activeInHierarchy)
            return true;
        return false;
    }
    
    public void SetPhase(bool casting, int phase)
    {
        animator.SetInteger("Phase", phase);
        animator.SetBool("Casting", casting);
    }
}
