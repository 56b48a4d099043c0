/*
 * Moves each child object toward random waypoints inside the rectangle from movementPosMin to
 * movementPosMax. Each time a child arrives, it picks a new waypoint from the parent control.
 * Start wraps every child in a ChildObject, and FixedUpdate steps them all.
 */
using System.Collections.Generic;
using UnityEngine;

public class SpiderMomChildMovementControl : MonoBehaviour
{
    [System.Serializable]
    public class ChildObject
    {
        private const float range = 0.05f;

        public SpiderMomChildMovementControl mother;
        public GameObject target;
        public Vector2 startVector;
        public Vector2 moveTargetVector;

        public void Update()
        {
            // Moves at one unit per second along the fixed direction from start to waypoint.
            // Inside FixedUpdate, Time.deltaTime is the fixed step.
            target.transform.Translate(GenVector().normalized * Time.deltaTime);

            if (CheckArrive())
            {
                startVector = target.transform.localPosition;
                moveTargetVector = mother.GenWayPoint();
            }
        }
        private bool CheckArrive()
        {
            Vector2 current = target.transform.localPosition;

            // Arrival is a box of ±0.05 on each axis. At a 0.02 s step a child moves at most 0.02
            // per axis per step, which is less than the 0.1 box width, so it cannot skip past.
            if (current.x >= moveTargetVector.x - range && current.x <= moveTargetVector.x + range &&
                current.y >= moveTargetVector.y - range && current.y <= moveTargetVector.y + range)
                return true;

            return false;
        }
        private Vector3 GenVector()
        {
            return moveTargetVector - startVector;
        }
    }

    public List<ChildObject> list = new List<ChildObject>();
    public List<GameObject> childs;
    
    public Vector2 movementPosMin;
    public Vector2 movementPosMax;

    void Start()
    {
        foreach(GameObject n in childs)
        {
            ChildObject obj = new ChildObject();
            obj.target = n;
            obj.startVector = n.transform.localPosition;
            obj.moveTargetVector = GenWayPoint();
            obj.mother = this;

            list.Add(obj);
        }
    }

    private void FixedUpdate()
    {
        foreach(ChildObject n in list)
        {
            n.Update();
        }
    }

    public Vector2 GenWayPoint()
    {
        float x = Random.Range(movementPosMin.x, movementPosMax.x);
        float y = Random.Range(movementPosMin.y, movementPosMax.y);

        return new Vector2(x, y);
    }
}
