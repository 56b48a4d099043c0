/*
 * Carries a WorkerUnit on a lance transform. While a unit is attached, each physics step copies
 * the lance's position and rotation onto it and compares its x to the destination node's x,
 * raising the callback given to Init once it is past. Attach sets the unit, direction and target;
 * Decouple releases the unit.
 */
using UnityEngine;

public class ApostleLanceScript : MonoBehaviour
{
    public GameObject LancePickArea;

    public Transform lance { get { return LancePickArea.transform; } }

    private bool isAttached { get { return attachedUnit != null; } }
    private WorkerUnit attachedUnit;

    private DestArrive arrive;
    public delegate void DestArrive();
    private MapNode endNode;
    private float endPos;
    private bool isRight = true;

    private void Start()
    {

    }

    private void FixedUpdate()
    {
        if (isAttached) {
            attachedUnit.transform.position = lance.position;
            attachedUnit.transform.rotation = lance.rotation;
            CheckArrive();
        }
    }

    public void Init(DestArrive arrive)
    {
        this.arrive = arrive;
    }

    public void Attach(WorkerUnit unit, MapNode destination, bool isRight)
    {
        attachedUnit = unit;
        this.isRight = isRight;
        endNode = destination;
        // Only x is kept, and it is read once here, so a destination node that moves later is not
        // followed.
        endPos = endNode.GetPosition().x;
    }

    public void Decouple()
    {
        attachedUnit = null;
    }

    /// <summary>
    /// Runs on every physics step while attached, so the callback repeats on each step past endPos
    /// until Decouple is called.
    /// </summary>
    private void CheckArrive()
    {
        float curX = attachedUnit.transform.position.x;
        if (isRight)
        {
            if(curX >= endPos)
            {
                if(arrive != null)
                {
                    arrive();
                }
            }
        }
        else
        {
            if(curX <= endPos)
            {
                if(arrive != null)
                {
                    arrive();
                }
            }
        }
    }
}
