using UnityEngine;

public class AgentUnit : WorkerUnit
{
    public AgentModel model;
}
