/*
 * Common base for horde bug scripts, holding the HordeOfBugs event that SetEvent stores.
 */
using UnityEngine;

public class HordeOfBugsScript : StandingItemScriptBase
{
    public enum BugType
	{
		GRANDMA,
		MOTHER,
		DAUGHTER
	}

    public HordeOfBugs randomEvent;
	
    public virtual void SetEvent(HordeOfBugs script)
    {
		randomEvent = script;
    }
}
