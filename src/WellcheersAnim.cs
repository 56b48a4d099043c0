/*
 * Controls the vending machine's two dancing shrimp and slides them sideways on animation events.
 * Start records each shrimp's local position; event 0 slides both 2 units along local x over two
 * seconds and event 1 slides them back, with FixedUpdate moving them each physics step while the
 * timer runs. An event that arrives mid-slide is ignored. Dance is toggled on both shrimp
 * together.
 */
using UnityEngine;

public class WellcheersAnim : CreatureAnimScript, IAnimatorEventCalled
{
    /// <summary>
    /// One machine color's sprites; red, purple and sky each hold a set.
    /// </summary>
    [System.Serializable]
    public class MachineColorImages
    {
        public Sprite can;
        public Sprite canList;
        public Sprite title;
    }
    const float moveTime = 2f;
    public MachineColorImages red, purple, sky;
    public SpriteRenderer machineCanRenderer;
    public SpriteRenderer machineCanListRenderer;
    public SpriteRenderer machineTitleRenderer;

    public Animator machine;
    public Animator shrimp1;
    public Animator shrimp2;
   
    Vector3
        shrimp1Pos,
        shrimp2Pos;
    bool moveFoward = true;

    private Timer moveTimer = new Timer();

    public void StartDance()
    {
        shrimp1.SetBool("Dance", true);
        shrimp2.SetBool("Dance", true);
    }
    public void FinishDance()
    {
        shrimp1.SetBool("Dance", false);
        shrimp2.SetBool("Dance", false);
    }

    // Update is called once per frame
    void Update()
    {
    }

    protected override void FixedUpdate()
    {
        base.FixedUpdate();
        if(moveTimer.started)
        {
            // The position is set before the timer advances, so each step uses the progress from
            // the step before.
            MoveShrimp();
            moveTimer.RunTimer();
        }
    }

    void MoveShrimp()
    {
        float elapseRate = moveTimer.elapsed / moveTimer.maxTime;
        // A backward slide runs the same progress in reverse, e.g. 0.25 through gives rate 0.75,
        // 1.5 units from the start.
        float rate = (moveFoward) ? elapseRate : 1 - elapseRate;

        // Lerp clamps the rate, so x stays between the recorded start and start plus 2.
        float target1 = Mathf.Lerp(shrimp1Pos.x, shrimp1Pos.x + 2f, rate);
        float target2 = Mathf.Lerp(shrimp2Pos.x, shrimp2Pos.x + 2f, rate);

        Vector3 targetPos1 = new Vector3(target1, shrimp1Pos.y, shrimp1Pos.z);
        Vector3 targetPos2 = new Vector3(target2, shrimp2Pos.y, shrimp2Pos.z);

        shrimp1.transform.localPosition = targetPos1;
        shrimp2.transform.localPosition = targetPos2;
    }

    private void Start()
    {
        shrimp1Pos = shrimp1.transform.localPosition;
        shrimp2Pos = shrimp2.transform.localPosition;
    }

    #region interface IAnimatorEventCalled implementation
    public void OnCalled()
    {
    }

    public void OnCalled(int i)
    {
        Debug.Log(i);
        switch(i)
        {
            case 0:
                // Ignoring events during a slide keeps the direction and timing from restarting
                // halfway.
                if (moveTimer.started) return;
                moveFoward = true;
                moveTimer.StartTimer(moveTime);
                break;
            case 1:
                if (moveTimer.started) return;
                moveFoward = false;
                moveTimer.StartTimer(moveTime);
                break;
        }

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
    #endregion
}
