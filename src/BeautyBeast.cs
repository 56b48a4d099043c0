/*
 * Tracks a two-step weakening that turns repeated P work into a killing. P work marks the creature
 * to weaken, or to kill if it is already weak, while other work clears the mark. OnFinishWork
 * either switches between the normal and weak states or kills the agent in a special death scene,
 * whose animation event reveals the vine and flower filters and resets everything.
 */
using UnityEngine;

public class BeautyBeast : CreatureBase
{
    private const string animSrc = "Agent/Dead/BeautyBeastAgent";
    private const RwbpType targetSkill = RwbpType.P;

    private AgentModel victim;

    private bool weakState = false;
    private bool isWeaken = false;

    private bool gonnaDie = false;

    private BeautyBeastAnim _animScript;
    private IsolateFilter vineFilter;
    private IsolateFilter flowerFilter;

    public BeautyBeastAnim animScript
    {
        get
        {
            if (_animScript == null)
            {
                _animScript = Unit.animTarget as BeautyBeastAnim;
            }
            return _animScript;
        }
    }

    /// <summary>
    /// Clears the weak and kill flags and the victim, and hides the room's skill and state filters.
    /// </summary>
    public override void ParamInit()
    {
        weakState = false;
        isWeaken = false;
        gonnaDie = false;
        victim = null;
        Unit.room.SkillFilter.Activated = false;
        Unit.room.StateFilter.Activated = false;
    }

    public override void OnStageStart()
    {
        ParamInit();
    }

    public override void OnViewInit(CreatureUnit unit)
    {
        animScript.SetScript(this);
        ParamInit();
    }

    /// <summary>
    /// Builds two filters on the room's SkillFilter, raised and placed in front, with the flower
    /// animation slowed to 0.1 speed; both start hidden.
    /// </summary>
    public override void RoomSpriteInit()
    {
        base.RoomSpriteInit();
        var vineSprite = Resources.Load<Sprite>("Sprites/CreatureSprite/Isolate/_Special/" + model.metadataId + "/BeautyandtheBeast_Vine");
        vineFilter = Unit.room.AddFilter(Unit.room.SkillFilter);
        vineFilter.renderSprite = vineSprite;
        vineFilter.hasSpecialAnimKey = true;
        vineFilter.specialAnimKey = "Display";
        vineFilter.transform.localPosition += new Vector3(0, 1.3f, -1);

        var flowerSprite = Resources.Load<Sprite>("Sprites/CreatureSprite/Isolate/_Special/" + model.metadataId + "BeautyandtheBeast_Flower");
        flowerFilter = Unit.room.AddFilter(Unit.room.SkillFilter);
        flowerFilter.hasSpecialAnimKey = true;
        flowerFilter.specialAnimKey = "PlayFade";
        flowerFilter.transform.localPosition += new Vector3(0, 1.3f, -2);
        flowerFilter.renderAnim.speed = 0.1f;

        vineFilter.Activated = false;
        flowerFilter.Activated = false;
        RoomSkillSpriteOff();
    }
    

    /// <summary>
    /// Example: P work on a normal creature sets isWeaken, and finishing it enters state 1; a
    /// second P work then sets gonnaDie and kills the agent; non-P work in between returns the
    /// creature to state 0.
    /// </summary>
    public override void OnEnterRoom(UseSkill skill)
    {
        if (skill.skillTypeInfo.rwbpType == RwbpType.P)
        {
            if (weakState)
            {
                gonnaDie = true;
            }
            else
            {
                isWeaken = true;
            }
        }
        else
        {
            isWeaken = false;
        }
    }

    public override void OnFinishWork(UseSkill skill)
    {
        if (gonnaDie)
        {
            victim = skill.agent;
            ActivateSkill();
        }
        else if (weakState != isWeaken)
        {
            ChangeState(isWeaken);
        }
    }

    public override void OnStageRelease()
    {
        if (victim != null)
        {
            victim.IsDead();
        }
        ParamInit();
    }

    /// <summary>
    /// Event 0 shows the vine and flower, hides the victim's unit and resets all flags.
    /// </summary>
    public void OnAgentDeadAnimEvent(int i)
    {
        if (i == 0)
        {
            animScript.TransformEffectStart();
            
            vineFilter.Activated = true;
            flowerFilter.Activated = true;

            victim.GetUnit().animEventHandler.gameObject.SetActive(false);
            victim.GetUnit().gameObject.SetActive(false);
            
            ParamInit();
        }
    }
    
    /// <summary>
    /// The victim is frozen, given the death animation wired to OnAgentDeadAnimEvent, set to 0 hp
    /// and killed, and the creature moves to state 2.
    /// </summary>
    private void ActivateSkill()
    {
        if (victim == null)
        {
            return;
        }

        RoomSkillSpriteOn();
        victim.StopAction();
        victim.LoseControl();
        victim.specialDeadScene = true;
        victim.SetDeadType(DeadType.SPECIAL);
        victim.GetUnit().animChanger.ChangeAnimatorWithUniqueFace(
            WorkerSpine.AnimatorName.BeautyBeastAgentDead, false);
        victim.GetUnit().animEventHandler.SetAnimEvent(OnAgentDeadAnimEvent);
        victim.hp = 0;
        victim.OnDie();
        
        animScript.SetState(2);
    }

    private void ChangeState(bool isWeaken)
    {
        weakState = isWeaken;
        int state = 0;
        if (weakState)
        {
            state = 1;
        }

        animScript.SetState(state);
    }

    /// <summary>
    /// Undoes the killing's visuals and plays the resurrect animation.
    /// </summary>
    public void OnSpecialAnimEnded()
    {
        animScript.Resurrrect();
        vineFilter.Activated = false;
        flowerFilter.Activated = false;
        RoomSkillSpriteOff();
    }
}
