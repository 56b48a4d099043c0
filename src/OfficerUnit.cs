using UnityEngine;

public class OfficerUnit : WorkerUnit
{
    public OfficerModel model;
}
