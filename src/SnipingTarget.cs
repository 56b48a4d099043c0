/*
 * Resolves the component set on this target to the model of the unit underneath, for
 * NothingWorker, AgentUnit and OfficerUnit targets; any other component, or null, yields null.
 */
using UnityEngine;

public class SnipingTarget : MonoBehaviour
{
    public MonoBehaviour target = null;
    public UnitModel GetTarget()
    {
        if(target is NothingWorker)
        {
            return ((NothingWorker)target).model;
        }
        else if(target is AgentUnit)
        {
            return ((AgentUnit)target).model;
        }
        else if (target is OfficerUnit)
        {
            return ((OfficerUnit)target).model;
        }
        return null;
    }
}
