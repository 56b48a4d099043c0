/*
 * Every worker of the day: the agents, then the officers.
 */
using System.Collections.Generic;

public class WorkerManager
{
    private static WorkerManager _instance;

    public static WorkerManager instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new WorkerManager();
            }
            return _instance;
        }
    }

    /// <summary>
    /// A new list of the agents and the officers.
    /// </summary>
    public List<WorkerModel> GetWorkerList()
    {
        List<WorkerModel> list = new List<WorkerModel>();
        foreach (AgentModel agent in AgentManager.instance.GetAgentList())
        {
            list.Add(agent);
        }
        foreach (OfficerModel officer in OfficerManager.instance.GetOfficerList())
        {
            list.Add(officer);
        }
        return list;
    }
}
