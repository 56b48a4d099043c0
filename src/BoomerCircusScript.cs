/*
 * Base for circus tents and boomers: holds the owning BoomerCircusEvent plus default activity
 * hooks that report inactive and do nothing.
 */
using UnityEngine;
using UnityEngine.Audio;

public class BoomerCircusScript : StandingItemScriptBase
{
    public enum CircusType
    {
        TENT, BOOMER
    }
    
    public BoomerCircusEvent randomEvent;

    public virtual void SetEvent(BoomerCircusEvent script)
    {
        randomEvent = script;
    }

    public virtual bool IsActive()
    {
        return false;
    }

    public virtual void SetActive(bool state)
    {

    }
}
