/*
 * A shy creature whose face shows its mood: the animator's FeelingState follows the feeling the
 * last work left (2, the plain face, while there is none).
 */
public class ShyThing : CreatureBase
{
    private ShyThingAnim animScript;

    public override void OnViewInit(CreatureUnit unit)
    {
        base.OnViewInit(unit);
        animScript = unit.animTarget as ShyThingAnim;
        if (animScript != null)
        {
            animScript.SetScript(this);
        }
    }

    public override void OnStageStart()
    {
        base.OnStageStart();
        ShowFeeling(CreatureFeelingState.NONE);
    }

    public override void OnFinishWork(UseSkill skill)
    {
        base.OnFinishWork(skill);
        ShowFeeling(model.GetFeelingState());
    }

    public override void OnWorkCoolTimeEnd(CreatureFeelingState oldState)
    {
        base.OnWorkCoolTimeEnd(oldState);
        ShowFeeling(CreatureFeelingState.NONE);
    }

    /// <summary>
    /// The face of each mood: 0 bad, 1 normal, 2 none (the plain face), 3 good.
    /// </summary>
    private void ShowFeeling(CreatureFeelingState state)
    {
        if (animScript == null)
        {
            return;
        }
        switch (state)
        {
            case CreatureFeelingState.GOOD:
                animScript.SetFaceType(3);
                break;
            case CreatureFeelingState.NORM:
                animScript.SetFaceType(1);
                break;
            case CreatureFeelingState.BAD:
                animScript.SetFaceType(0);
                break;
            default:
                animScript.SetFaceType(2);
                break;
        }
    }
}
