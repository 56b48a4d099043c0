/*
 * The work process: an agent works on a creature with one work type. First version; filled in below.
 */
using UnityEngine;

public class UseSkill
{
    public AgentModel agent;
    public CreatureModel targetCreature;
    public IsolateRoom room;
    public SkillTypeInfo skillTypeInfo;

    public bool creatureFaced;
    public float elapsedTime;
    public int workCount;
    public int maxCubeCount;
    public int successCount;
    public int failCount;

    bool _paused;
    bool _finished;

    public int GetSuccessCubeCount()
    {
        return successCount;
    }

    public CreatureFeelingState GetCurrentFeelingState()
    {
        return CreatureFeelingState.NONE;
    }

    public void PauseWorking()
    {
        _paused = true;
    }

    public void ResumeWorking()
    {
        _paused = false;
    }

    public void CancelWork()
    {
        _finished = true;
    }
}
