using UnityEngine;

public class RabbitUnit : WorkerUnit
{
    public RabbitModel model;
}
