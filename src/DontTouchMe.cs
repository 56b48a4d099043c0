/*
 * A creature that reacts to being touched: each work starts its touch animation, which is put
 * back once the agent has left.
 */
public class DontTouchMe : CreatureBase
{
    private DontTouchMeAnim animScript;

    public override void OnViewInit(CreatureUnit unit)
    {
        base.OnViewInit(unit);
        animScript = unit.animTarget as DontTouchMeAnim;
        if (animScript != null)
        {
            animScript.SetCreatureScript(this);
        }
    }

    public override void OnEnterRoom(UseSkill skill)
    {
        base.OnEnterRoom(skill);
        if (animScript != null)
        {
            animScript.PlayAnimation();
        }
    }

    public override void OnReleaseWork(UseSkill skill)
    {
        base.OnReleaseWork(skill);
        if (animScript != null && animScript.animator != null)
        {
            animScript.animator.SetBool("Touch", false);
        }
    }
}
