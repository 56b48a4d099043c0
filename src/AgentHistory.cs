/*
 * What an agent has done, for the day's results: the creatures and workers it suppressed.
 */
public class AgentHistory
{
    public int suppressCount;

    public void SuccessCreatureSuppress()
    {
        suppressCount++;
    }
}
