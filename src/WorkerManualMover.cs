/*
 * Holds the shared state for moving an agent or officer by hand: the target model, its scene
 * object, the destination, the origin node and the timing. Subclasses override the virtual
 * methods, while the base versions only mark the start and end of a move and set halt.
 */
using UnityEngine;

//General class for moving agents and officers
public class WorkerManualMover
{
    public WorkerModel targetModel;
    public object unitObject;

    //vector for agent to move
    public Vector3 movedPos;
    //last passed, or initial node
    public MapNode originNode;
    public float scale;
    public float unitTime;

    //is in movement?
    public bool isMoving;
    //boolean value that is changed whenever is finished
    public bool isMoved;
    //to stop movement
    public bool halt;

    public int currentCnt;

    public WorkerManualMover()
    {

    }

    public WorkerManualMover(WorkerModel target, Vector3 pos, MapNode initial, float scale, float unitTime)
    {
        targetModel = target;
        // unitObject stays null when the model is neither an AgentModel nor an OfficerModel.
        if (target is AgentModel)
            unitObject = AgentLayer.currentLayer.GetAgent(target.instanceId);
        else if (target is OfficerModel)
            unitObject = OfficerLayer.currentLayer.GetOfficer(target.instanceId);
        movedPos = pos;
        originNode = initial;
        this.scale = scale;
        this.unitTime = unitTime;

        currentCnt = 10;
    }

    public virtual void MoveToVector()
    {
        isMoving = true;
    }

    public virtual void MoveToNode()
    {
        isMoving = true;
    }

    public virtual void MovingProcess()
    {

    }

    public virtual void MovingEnd()
    {
        isMoving = false;
        // isMoved is toggled rather than set to true, so code that watches it detects a finished
        // move by a change in its value.
        isMoved = !isMoved;
    }

    public virtual void Halt()
    {


        halt = true;
    }
}
