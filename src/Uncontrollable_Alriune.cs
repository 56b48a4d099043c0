/*
 * Plays a creature's capture scene on a worker. A curtain effect appears over the stopped worker
 * and a 3 second death timer starts. The player can save the worker by clicking them ten times
 * before the timer expires. The wake-up timer then takes over, and when it ends the worker regains
 * control, full mental health and the default animation, and the curtain is removed. If the death
 * timer wins, the curtain shows its death state and the worker dies with a special dead scene.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Rendering;

public class Uncontrollable_Alriune : UncontrollableAction
{
    private const string animSrc = "Agent/Dead/AlriuneWorkerDead";
    private const string curtainAnim = "Effect/Creature/Alriune/AlriuneCurtain";
    
    private WorkerModel model;
    private Alriune alriune;
    private const float deathTime = 3;
    private Timer deathTimer = new Timer();
    private Animator curtainAnimator;
    /// <summary>
    /// Clicks still needed for the rescue. ClickTest lowers it by one per click on this worker.
    /// </summary>
    private int clickCounter = 10;
    private Timer wakeUpTimer = new Timer();
    public Uncontrollable_Alriune(WorkerModel model, Alriune alriune)
    {
        this.model = model;
        this.alriune = alriune;
    }
    public override void Init()
    {
        base.Init();
        model.StopAction();
        model.GetMovableNode().StopMoving();
        GameObject effect = Prefab.LoadPrefab(curtainAnim);
        curtainAnimator = effect.GetComponent<Animator>();
        deathTimer.StartTimer(deathTime);
        // Placed at the worker's view position offset by -2 on z, and scaled to half the worker's
        // current scale.
        effect.transform.localPosition = model.GetCurrentViewPosition() + new Vector3(0 ,0 , -2);
        effect.transform.localScale = new Vector3(0.5f, 0.5f, 1f) * model.GetMovableNode().currentScale;
    }
    public override void OnDie()
    {
        base.OnDie();
        model.specialDeadScene = true;
        model.ChangePuppetAnimToDie(animSrc);
    }

    public override void Execute()
    {
        base.Execute();
        // Once the rescue has begun, only the wake-up timer runs, so the death timer can no longer
        // kill the worker.
        if (wakeUpTimer.started)
        {
            if (wakeUpTimer.RunTimer())
            {
                model.GetControl();
                model.ResetAnimator();
                model.RecoverMental(model.maxMental);
                UnityEngine.Object.Destroy(curtainAnimator.gameObject);
            }
            return;
        }


        if (deathTimer.RunTimer())
        {
            curtainAnimator.SetBool("Dead", true);
            model.Die();
            alriune.MakeSoundByKey("DeadScene", model.GetCurrentViewPosition());
            return;
        }
        ClickTest();
        // This check comes after the death timer, so on the tick the timer expires the click is
        // not even counted.
        if(clickCounter <= 0)
        {
            wakeUpTimer.StartTimer(3f);
            curtainAnimator.SetBool("WakeUp", true);
        }
    }

    private void ClickTest()
    {
        // Clicks are counted only while the game is in the PLAY state.
        if(GameManager.currentGameManager.state != GameState.PLAY)
        {
            return;
        }
        if(Input.GetMouseButtonDown(0))
        {
            List<UnityEngine.EventSystems.RaycastResult> test = SpecialUnitClickManager.instance.GetMouseRaycast();
            List<UnitModel> list = new List<UnitModel>();
            Debug.Log("==== raycast =====");
            foreach (UnityEngine.EventSystems.RaycastResult raycastResult in test)
            {
                SnipingTarget sniper = raycastResult.gameObject.GetComponent<SnipingTarget>();
                if (sniper != null)
                {
                    UnitModel unit = sniper.GetTarget();
                    if(unit == model)
                    {
                        clickCounter--;
                        ClickEffect(unit.GetCurrentViewPosition());
                        // Each mouse press counts once, even if several raycast hits point at this
                        // worker.
                        break;
                    }
                }
            }
        }
    }

    public void ClickEffect(Vector3 pos)
    {
        GameObject effect = Prefab.LoadPrefab("Effect/Creature/Alriune/AlriuneClick");
        effect.transform.position = new Vector3(pos.x, pos.y + 0.5f, pos.z);
        effect.transform.localScale = Vector3.one;
    }

    public override bool IsPreferredTouch()
    {
        // The worker remains a preferred touch target until dead.
        return !model.IsDead();
    }
}
