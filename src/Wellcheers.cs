/*
 * Runs a creature that reacts when work ends. It either leaves the agent alone, sends the agent to
 * drink and be healed, or sends the agent to drink and die. OnReleaseWork picks the outcome and
 * stores the agent, skill id and feeling level. OnFixedUpdate starts the drinking animation when
 * the agent arrives, and animation events then play the sound and apply the heal. For the deadly
 * outcome, three timers started together drive the dance, the filters and the death. ParamInit
 * resets everything afterwards and at stage boundaries.
 */
using UnityEngine;

public class Wellcheers : CreatureBase
{
    private IsolateFilter umiFilter;
    private IsolateFilter shipFilter;
    /// <summary>
    /// Work type id used by Heal: 1 restores HP, 2 restores mental, and 3 and 4 restore both.
    /// </summary>
    private long skillId = 1L;
    /// <summary>
    /// Index into the heal tables. On the heal path it is 0 or 1, because SetDrink(false) is only
    /// reached when it is below 2.
    /// </summary>
    private int feelingLevel = 1;
    /// <summary>
    /// Fractions of max HP or mental restored, indexed by feelingLevel; index 1 with max HP 100
    /// restores 80.
    /// </summary>
    private static float[] hpHeal = new float[] { 0.4f, 0.8f };
    private static float[] mpHeal = new float[] { 0.4f, 0.8f };
    private static float[] bothHeal = new float[] { 0.3f, 0.6f };
    private const float danceStartDelay = 4f;
    private const float filterStartDelay = 6f;
    private const float filterEndTime = 10f;
    private Timer danceStartTimer = new Timer();
    private Timer filterStartTimer = new Timer();
    private Timer filterEndTimer = new Timer();
    private SoundEffectPlayer danceSound;
    private AgentModel targetAgent;
    private bool willDie;
    /// <summary>
    /// Set when the agent reaches the node, so ActivateSkill runs once per outcome.
    /// </summary>
    private bool drinking;

    private enum WellcheersColor
    {
        RED,
        BLUE,
        PURPLE
    }

    private WellcheersAnim _animScript;
    /// <summary>
    /// Cached on the first read from the unit's anim target; stays null if that target is not a
    /// WellcheersAnim.
    /// </summary>
    public WellcheersAnim animScript
    {
        get
        {
            if (_animScript == null)
            {
                _animScript = Unit.animTarget as WellcheersAnim;
            }
            return _animScript;
        }
    }

    /// <summary>
    /// Resets the outcome state, turns off all three filters, ends the dance, stops every timer and
    /// destroys the dance sound. It reads shipFilter, which RoomSpriteInit assigns.
    /// </summary>
    public override void ParamInit()
    {
        base.ParamInit();
        skillId = 1L;
        feelingLevel = 1;
        targetAgent = null;
        this.willDie = false;
        this.drinking = false;
        Unit.room.SkillFilter.Activated = false;
        Unit.room.StateFilter.Activated = false;
        shipFilter.Activated = false;
        animScript.FinishDance();
        this.danceStartTimer.StopTimer();
        filterStartTimer.StopTimer();
        this.filterEndTimer.StopTimer();
        if (danceSound != null)
        {
            GameObject.Destroy(danceSound);
            danceSound = null;
        }
    }

    public override void RoomSpriteInit()
    {
        // The StateFilter takes the umi sprite and is kept as umiFilter. A second filter added
        // from it takes the ship sprite, sorted one order above and shifted -1.1 on z.
        Sprite umiSprite = Resources.Load<Sprite>("Sprites/CreatureSprite/Isolate/_Special/" + model.metadataId + "/wellcheers_filter_umi");
        Unit.room.StateFilter.renderSprite = umiSprite;
        Unit.room.StateFilter.specialAnimKey = "PlayFade";
        Unit.room.StateFilter.hasSpecialAnimKey = true;
        Unit.room.StateFilter.transform.localScale = new Vector3(2.4f, 2.4f, 1f);
        umiFilter = Unit.room.StateFilter;
        Sprite shipSprite = Resources.Load<Sprite>("Sprites/CreatureSprite/Isolate/_Special/" + model.metadataId + "/wellcheers_filter_ship");
        shipFilter = Unit.room.AddFilter(Unit.room.StateFilter);
        shipFilter.spriteRenderer.sortingOrder = umiFilter.spriteRenderer.sortingOrder + 1;
        shipFilter.renderSprite = shipSprite;
        shipFilter.specialAnimKey = "PlayFade";
        shipFilter.hasSpecialAnimKey = true;
        shipFilter.transform.localPosition += new Vector3(0f, 0f, -1.1f);
        Unit.room.SkillFilter.renderSprite = Resources.Load<Sprite>("Sprites/CreatureSprite/Isolate/_Special/" + model.metadataId + "/wellcheers_filter_buf");
        Unit.room.SkillFilter.transform.localScale = new Vector3(1.6f, 1.6f, 1f);
        Unit.room.SkillFilter.renderAnim.StopPlayback();
    }

    public override void OnFixedUpdate(CreatureModel creature)
    {
        base.OnFixedUpdate(creature);

        // ActivateSkill starts all three timers together and only for the deadly outcome, so these
        // fire 4, 6 and 10 seconds after drinking begins.
        if(danceStartTimer.RunTimer())
        {
            danceSound = Unit.PlaySound("Dance");
            this.animScript.StartDance();
        }
        if (filterStartTimer.RunTimer())
        {
            Unit.room.SkillFilter.Activated = true;
            Unit.room.StateFilter.Activated = true;
            shipFilter.Activated = true;
        }
        // End of the death scene: the filters and dance are switched off before FinishDeadScene
        // kills the agent and resets everything.
        if (this.filterEndTimer.RunTimer())
        {
            Unit.room.SkillFilter.Activated = false;
            Unit.room.StateFilter.Activated = false;
            shipFilter.Activated = false;
            animScript.FinishDance();
            if (danceSound != null)
            {
                GameObject.Destroy(danceSound);
                danceSound = null;
            }
            FinishDeadScene();
        }

        // Waits for the agent sent by SetDrink to reach the custom node; the drinking flag keeps
        // this from firing again on later ticks.
        if (targetAgent != null && !drinking && targetAgent.GetCurrentNode() == this.model.GetCustomNode())
        {
            drinking = true;
            ActivateSkill(willDie);
        }
    }

    public override void OnStageStart()
    {
        base.OnStageStart();

        ParamInit();
    }
    public override void OnStageRelease()
    {
        base.OnStageRelease();

        this.ParamInit();
    }

    public override void OnEnterRoom(UseSkill skill)
    {
        base.OnEnterRoom(skill);
    }

    public override void OnReleaseWork(UseSkill skill)
    {
        // feelingState is cast to int and shifted down by one, with negatives clamped to 0; an
        // integer value of 2 gives feelingLevel 1.
        feelingLevel = (int)this.model.feelingState - 1;
        if (feelingLevel < 0)
        {
            Debug.Log("Invalid feeling state " + feelingLevel);
            feelingLevel = 0;
        }

        targetAgent = skill.agent;
        skillId = skill.skillTypeInfo.id;

        // A dead or panicking agent, or a BAD feeling state, leads to the deadly drink. An
        // invincible agent is left alone.
        if (skill.agent.IsDead() || skill.agent.IsPanic() || this.model.feelingState == CreatureFeelingState.BAD)
        {
            if (skill.agent.invincible)
                return;

            SetDrink(true);
        }
        else if (feelingLevel < 2)
        {
            // Levels 0 and 1 lead to the healing drink; higher levels send no agent to the node.
            SetDrink(false);
            return;
        }
    }

    /// <summary>
    /// Takes the agent out of panic, stun and player control and walks it to the custom node, where
    /// OnFixedUpdate picks it up.
    /// </summary>
    private void SetDrink(bool willDie)
    {
        this.willDie = willDie;
        
        targetAgent.StopPanic();
        targetAgent.LoseControl();
        targetAgent.StopStun();
        targetAgent.workerAnimator.SetBool("Work", false);
        targetAgent.MoveToNode(this.model.GetCustomNode());
        Debug.Log("마셔라 헬스크림");
    }

    private void MakeDrinkSound()
    {
        if (targetAgent == null)
            return;
        Unit.PlaySound("Drink2");
    }

    /// <summary>
    /// Applies the table fraction for the skill and feeling level, then restores the agent's
    /// animator and control and resets the creature. For example, skill 3 at level 0 restores 30%
    /// of both HP and mental.
    /// </summary>
    private void Heal()
    {
        switch(skillId)
        {
            case 1L:
                targetAgent.RecoverHP(targetAgent.maxHp * hpHeal[feelingLevel]);
                break;

            case 2L:
                targetAgent.RecoverMental(targetAgent.maxMental * mpHeal[feelingLevel]);
                break;

            case 3L:
                targetAgent.RecoverHP(targetAgent.maxHp * bothHeal[feelingLevel]);
                targetAgent.RecoverMental(targetAgent.maxMental * bothHeal[feelingLevel]);
                break;

            case 4L:
                targetAgent.RecoverHP(targetAgent.maxHp * bothHeal[feelingLevel]);
                targetAgent.RecoverMental(targetAgent.maxMental * bothHeal[feelingLevel]);
                break;

            default:
                Debug.Log("Invalid skillId " + skillId);
                break;
        }

        targetAgent.GetUnit().animChanger.ChangeAnimator();
        targetAgent.GetControl();

        this.ParamInit();
    }

    /// <summary>
    /// Swaps the agent to the creature's animator, passes willDie to it and routes its animation
    /// events to OnAnimCalled. The Color parameter is red for skill 1, blue for 2 and purple
    /// otherwise.
    /// </summary>
    private void ActivateSkill(bool willDie)
    {
        targetAgent.GetUnit().animChanger.ChangeAnimatorWithUniqueFace(WorkerSpine.AnimatorName.WellcheersAgentCTRL, false);
        targetAgent.workerAnimator.SetBool("willDie", willDie);
        targetAgent.GetUnit().animEventHandler.SetAnimEvent(OnAnimCalled);

        switch(skillId)
        {
            case 1L:
                targetAgent.workerAnimator.SetInteger("Color", (int)WellcheersColor.RED);
                break;

            case 2L:
                targetAgent.workerAnimator.SetInteger("Color", (int)WellcheersColor.BLUE);
                break;

            default:
                targetAgent.workerAnimator.SetInteger("Color", (int)WellcheersColor.PURPLE);
                break;
        }

        if (willDie)
        {
            danceStartTimer.StartTimer(danceStartDelay);
            filterStartTimer.StartTimer(filterStartDelay);
            filterEndTimer.StartTimer(filterEndTime);
        }
    }

    /// <summary>
    /// Kills the agent and hides both its animation event object and its unit object before
    /// resetting.
    /// </summary>
    private void FinishDeadScene()
    {
        targetAgent.Die();
        targetAgent.GetUnit().animEventHandler.gameObject.SetActive(false);
        targetAgent.GetUnit().gameObject.SetActive(false);
        this.ParamInit();
    }

    /// <summary>
    /// Event 0 plays the drink sound and event 1 heals. Events that arrive after ParamInit has
    /// cleared targetAgent are ignored.
    /// </summary>
    private void OnAnimCalled(int i)
    {
        if(targetAgent == null)
        {
            return;
        }
        switch (i)
        {
            case 0:
                MakeDrinkSound();
                break;

            case 1:
                Heal();
                break;
            
            default:
                break;
        }
    }
}
