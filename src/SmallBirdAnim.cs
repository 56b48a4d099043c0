/*
 * Animates the small bird and its perch. While perched, a timer picks a random idle variant every
 * five seconds; after OnEscape the nested YAxisModule makes the bird bob up and down each frame.
 * SetScript must run before OnEscape or MadEffect, since the module needs the bird transform and
 * the effect rotation reads the script's model. Mad mode tints the listed renderers and materials
 * red, and MadEffect shows the angry effects for half a second, turned to match the bird's
 * direction.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

public class SmallBirdAnim : CreatureAnimEventCalled
{
    /// <summary>
    /// Each leg of the bobbing picks a random height and duration, then interpolates toward that
    /// height; the ranges are set in the inspector.
    /// </summary>
    [Serializable]
    public class YAxisModule
    {
        Transform targetTransform;

        public Vector2 axisRange;
        public Vector2 timeRange;

        float currentYAxisTarget;
        float startYAxis;

        Timer movementTimer = new Timer();

        Vector3 birdEscapePos = new Vector3(0, 1.5f, 0);

        public YAxisModule()
        {

        }

        public void Init(Transform t)
        {
            targetTransform = t;
        }

        public void Start()
        {
            // One leg runs from the current height to a random target around 1.5, e.g. axisRange
            // (0.2, 0.3) gives a target between 1.3 and 1.8.
            movementTimer.StartTimer(UnityEngine.Random.Range(timeRange.x, timeRange.y));
            startYAxis = targetTransform.localPosition.y;
            currentYAxisTarget = UnityEngine.Random.Range(1.5f - axisRange.x, 1.5f + axisRange.y);
        }

        public void Stop()
        {
            movementTimer.StopTimer();
        }

        public void Execute()
        {
            // When RunTimer reports the leg done, a new leg starts from the current height, so the
            // motion chains without a jump.
            if(movementTimer.RunTimer())
            {
                Start();
            }

            // elapsed over maxTime is the leg's progress; Mathf.Lerp clamps it to 0..1, so any
            // overshoot holds at the target.
            float yAxis = Mathf.Lerp(startYAxis, currentYAxisTarget, movementTimer.elapsed / movementTimer.maxTime);
            targetTransform.localPosition = new Vector3(targetTransform.localPosition.x, yAxis, targetTransform.transform.localPosition.z);
        }
    }

    const string src = "Unit/ETC/SmallBirdPerch";
    /// <summary>
    /// Seconds between random idle picks while perched.
    /// </summary>
    const float randActionFreq = 5f;
    /// <summary>
    /// Seconds the angry effects stay visible after MadEffect.
    /// </summary>
    const float madEffectDisplayTime = 0.5f;

    public YAxisModule module;

    SmallBird script;

    public GameObject birdObject;
    GameObject perchObject;

    Vector3 perchParentInitialScale;

    Vector3
        birdPerchStandPos = new Vector3(2.4f, 2.97f, 0),
        birdEscapePos = new Vector3(0, 1.5f, 0),
        fixedPerchPos,

        perchPosition = new Vector3(-0.47f, 0.62f, 0),
        perchScale = new Vector3(0.6f, 0.6f, 1);

    bool 
        perchPosInit,
        isEscaped = false,
            madStarted = false;

    Timer randTimer = new Timer();
    Timer madEffectTimer = new Timer();

    public List<SpriteRenderer> coloredTarget;
    public List<Material> coloredMat;

    public GameObject angryEffect1, angryEffect2;

    Transform angryTr1 { get { return angryEffect1.transform.GetChild(0).transform; } }
    Transform angryTr2 { get { return angryEffect2.transform.GetChild(0).transform; } }


    public void SetScript(SmallBird bird)
    {
        script = bird;
        module.Init(birdObject.transform);
    }

    public void Init()
    {
        // Puts the bird back on the perch (restarting the idle timer) and clears any mad tint and
        // effects.
        OnReturn();
        OnMadReteurn();
    }

    public void OnStageStart()
    {
        perchObject = Prefab.LoadPrefab(src);
        // The perch is first parented here so perchPosition applies in this creature's local
        // space; it then moves to the parent before its scale is set.
        perchObject.transform.SetParent(this.transform);
        perchObject.transform.localPosition = perchPosition;
        perchObject.transform.localRotation = Quaternion.identity;
        perchObject.transform.SetParent(transform.parent);
        perchObject.transform.localScale = perchScale;
        perchPosInit = true;

        fixedPerchPos = perchObject.transform.position;
        perchParentInitialScale = perchObject.transform.parent.localScale;
        // SetParent keeps the world position, so after this move to the effect layer the perch
        // stays where it was placed even when the creature moves or flips.
        perchObject.transform.SetParent(EffectLayer.currentLayer.transform);
        perchObject.name = "smallbirdPerch";
    }

    public void OnEscape()
    {
        birdObject.transform.localPosition = birdEscapePos;
        module.Start();
        isEscaped = true;
        // No idle variants play while escaped; OnReturn restarts the timer.
        randTimer.StopTimer();
    }
    public void OnReturn()
    {
        birdObject.transform.localPosition = birdPerchStandPos;
        module.Stop();
        isEscaped = false;
        randTimer.StartTimer(randActionFreq);
    }
    public void OnMadStart()
    {
        foreach(SpriteRenderer s in coloredTarget)
        {
            s.color = Color.red;
        }
        foreach(Material m in coloredMat)
        {
            m.color = Color.red;
        }
        animator.SetInteger("State", 1);
    }

    public void MadEffect()
    {
        madEffectTimer.StartTimer(madEffectDisplayTime);
        angryEffect1.gameObject.SetActive(true);
        angryEffect2.gameObject.SetActive(true);

        SetMadEffectScale();
    }

    public void MadEffectDisable()
    {
        madEffectTimer.StopTimer();
        angryEffect1.gameObject.SetActive(false);
        angryEffect2.gameObject.SetActive(false);
    }

    void SetMadEffectScale()
    {
        // The effects turn on the Y axis: -90 degrees when the node faces right, 90 otherwise.
        UnitDirection direction = script.model.GetMovableNode().GetDirection();
        if(direction == UnitDirection.RIGHT)
        {
            angryTr1.localRotation = Quaternion.Euler(0, -90, 0);
            angryTr2.localRotation = Quaternion.Euler(0, -90, 0);
        }
        else
        {
            angryTr1.localRotation = Quaternion.Euler(0, 90, 0);
            angryTr2.localRotation = Quaternion.Euler(0, 90, 0);
        }
    }

    public void OnMadReteurn()
    {
        foreach (SpriteRenderer s in coloredTarget)
        {
            s.color = Color.white;
        }
        foreach (Material m in coloredMat)
        {
            m.color = Color.white;
        }
        MadEffectDisable();
        animator.SetInteger("State", 0);
    }

    public void Update()
    {
        if(isEscaped)
        {
            module.Execute();
        }
    }

    protected override void FixedUpdate()
    {
        base.FixedUpdate();
        // Integer Random.Range excludes its upper bound, so Rand becomes 0 or 1.
        if(randTimer.RunTimer())
        {
            randTimer.StartTimer(randActionFreq);
            animator.SetInteger("Rand", UnityEngine.Random.Range(0, 2));
        }

        // While shown, the effects are turned again every physics step to follow direction
        // changes, and they hide once the half-second timer ends.
        if(madEffectTimer.started)
        {
            SetMadEffectScale();
            if(madEffectTimer.RunTimer())
            {
                MadEffectDisable();
            }
        }
    }

    public override void AttackDamageTimeCalled()
    {
        script.GiveDamage();
        // Goes through SoundMake so the hit gets the quieter linear falloff.
        SoundMake("hit");
    }

    public override void OnCalled(int i)
    {
        switch(i)
        {
            case 0:
                script.EndAttack();
                break;
        }
    }

    public override void SoundMake(string src)
    {
        SoundEffectPlayer player = script.MakeSound(src);
        if(src == "hit")
        {
            player.src.rolloffMode = AudioRolloffMode.Linear;
            player.src.volume = 0.5f;
        }
    }
}
