/*
 * Sends an officer to an idle-gesture spot, slides it onto the spot's exact position, holds it
 * there for five seconds, then slides it back before finishing. Execute steps through these phases
 * using the flags startSpecialAction, arrival, endMotion and startReturnAction. MannualMoving sets
 * up a 20-frame slide and Loop advances it one frame per call, so cnt is the step counter both
 * phases share. OnDestroy undoes what the command changed: the animator, Z handling, position
 * setter, AI state and the action slot on the department.
 */
using UnityEngine;

public class SpecialActionOfficerCommand : WorkerCommand
{
    private OfficerSpecialAction action;
    /// <summary>
    /// Id recorded during the motion phase; OnDestroy resets the animator only when the saved
    /// animator still carries this id.
    /// </summary>
    private long animatorId = -1;

    private Vector3 initialPos;
    private Vector3 reference;
    private Vector3 initialScale;
    private float unitScale;
    /// <summary>
    /// Starts at int.MaxValue so that the cnt &lt;= 0 checks in Execute cannot pass before
    /// MannualMoving sets it to 20.
    /// </summary>
    private int cnt = int.MaxValue;
    private int cntMax;
    private bool moveZ = false;
    private bool moveAnim = false;
    private bool scaling = false;
    private bool small = false;
    private float elapsedTime;

    private bool startSpecialAction = false;
    private bool startReturnAction = false;
    private bool arrival = false;
    private bool endMotion = false;
    private float motionTime = 0;
    public SpecialActionOfficerCommand(OfficerSpecialAction action)
    {
        this.action = action;
    }

    public override void OnInit(WorkerModel agent)
    {
        base.OnInit(agent);

    }

    public override void OnStart()
    {
        base.OnStart();
        actor.GetMovableNode().MoveToNode(action.GetNode(), false);
    }

    public override void OnStop()
    {
        base.OnStop();
    }

    public override void OnDestroy()
    {
        base.OnDestroy();
        var officer = (OfficerModel)actor;
        var component = AnimatorManager.instance.GetSavedAnimator(actor.instanceId, false);

        // reset officer animator
        if (component != null && component.id == animatorId)
        {
            officer.ResetAnimator();
        }
        
        // reset officer movable setting
        actor.GetMovableNode().isIgnoreZValue = false;
        actor.GetMovableNode().DisablePositionSetter();
        if (officer.state == OfficerAIState.SPECIALACTION)
            officer.state = OfficerAIState.IDLE;

        // reset action node
        SefiraManager.instance.GetSefira(officer.currentSefira).ResetSpecaialAction(action);
        
    }

    public override void Execute()
    {
        base.Execute();

        // First phase: walk to the action node, then slide onto the exact spot over 20 frames and
        // set arrival.
        if (!arrival && !endMotion)
        {
            if (actor.GetMovableNode().GetCurrentNode() == action.GetNode())
            {
                if (!startSpecialAction)
                {
                    actor.GetMovableNode().StopMoving();
                    var pos = action.GetPos();

                    if (pos.dir == LOOKINGDIR.LEFT)
                    {
                        actor.GetMovableNode().SetDirection(UnitDirection.LEFT);
                    }
                    else if (pos.dir == LOOKINGDIR.RIGHT)
                    {
                        actor.GetMovableNode().SetDirection(UnitDirection.RIGHT);
                    }

                    // Set here and cleared again in OnDestroy.
                    actor.GetMovableNode().isIgnoreZValue = true;
                    MannualMoving(new Vector3(pos.pos.x, pos.pos.y, 0), true, true, true, true);
                    startSpecialAction = true;
                }
                Loop();
                if (cnt <= 0)
                    arrival = true;
            }
            else
            {
                // A path is re-requested whenever the officer stops or every two seconds, so a
                // stalled walk keeps getting new move orders.
                elapsedTime += Time.deltaTime;
                if (!actor.GetMovableNode().IsMoving() || elapsedTime>2)
                {
                    actor.GetMovableNode().MoveToNode(action.GetNode(), false);
                    elapsedTime = 0;
                }
            }
        }
        else if (!endMotion)
        {
            var officer = (OfficerModel)actor;

            if (motionTime <= 0)
            {
                OfficerUnit officerUnit = OfficerLayer.currentLayer.GetOfficer(actor.instanceId);
                // Runs only on the first frame of the motion phase, while motionTime is still
                // zero; for example, department index 3 gives 20003.
                animatorId = 20000L + officer.GetCurrentSefira().index;
                // The gesture is the animator value that the department's action names.
                officerUnit.animController.anim.SetInteger(action.animParam, action.animVal);
            }
            
            motionTime += Time.deltaTime;
            // After five seconds of motion the animator is reset, and the return slide starts on
            // the same frame.
            if (motionTime > 5)
            {
                endMotion = true;
                officer.ResetAnimator();
            }
        }
        
        
        // Return phase: one slide back to the node's position, then Finish once its 20 steps are
        // used.
        if (endMotion)
        {
            if (!startReturnAction)
            {
                var pos = action.GetNode().GetPosition();
                MannualMoving(pos, true, true, true, false);
                startReturnAction = true;
            } 
            Loop();

            if (cnt <= 0)
                Finish();
        }
    }

    /// <summary>
    /// Records the start position and the offset to pos, and sets cnt back to 20.
    /// </summary>
    private void MannualMoving(UnityEngine.Vector3 pos, bool moveZ, bool moveAnim, bool scaling, bool small)
    {
        initialPos = actor.GetMovableNode().GetCurrentViewPosition();
        reference = new Vector3(pos.x - initialPos.x, pos.y - initialPos.y, 0);

        cntMax = 20;
        cnt = cntMax;

        float scale = 1;
        if (scaling)
        {
            if (small)
            {
                scale = -0.1f;
            }
            else
            {
                scale = 0.1f;
            }
        }
        unitScale = scale / cntMax;
    }
    private void Loop()
    {
        if (moveAnim)
        {
            
        }
        // Position is initialPos plus offset × (cntMax + 1 − cnt) / cntMax; at cnt 10 that is 11/20
        // of the way.
        actor.GetMovableNode().EnablePositionSetter(new Vector3(initialPos.x + reference.x / (cntMax)*(cntMax + 1 - cnt), initialPos.y + reference.y / (cntMax) * (cntMax + 1 - cnt), 0));
        cnt--;
    }
}
