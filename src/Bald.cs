/*
 * Runs a work-triggered haircut effect that spreads wider on each successive trigger. When a
 * non-bald agent enters, isSpecial is set and the bonus work chance drops to 0. Finishing that
 * work runs SpecialSkill, which freezes the agent, collects targets according to stack and starts
 * a 5-second delay. UpdateLevel then advances stack, and once the delay ends OnFixedUpdate applies
 * bald hair to every collected target and hands control back.
 */
using UnityEngine;
using System.Collections.Generic;

public class Bald : CreatureBase
{
    /// <summary>
    /// IsBald compares an agent's front hair against these loaded sprites, so a worker counts as
    /// bald only when its front hair equals one of them.
    /// </summary>
    private readonly Sprite BALD_FRONT_SPRITE =
        Resources.Load<Sprite>("Sprites/Worker/Basic/Hair/Front/Bald");
    private readonly Sprite BALD_FRONT_SPRITE2 =
        Resources.Load<Sprite>("Sprites/Worker/Basic/Hair/Front/Bald");
    private readonly Sprite BALD_REAR_SPRITE =
        Resources.Load<Sprite>("Sprites/Worker/Basic/Hair/Rear/RearHair_Transparent");

    public bool isSpecial;

    public int stack;

    public const float maxTime = 5f;

    public AgentModel changeAgent;

    private CreatureUnit unit;
    private Timer delayTimer = new Timer();
    public List<WorkerModel> currentiList = new List<WorkerModel>();
    public List<AgentModel> memeriList = new List<AgentModel>();
    private AprilBaldAnim anim;
    public const int addMood = 16;
    public const int subMood = 20;
    public const int addEng = 20;
    
    /// <summary>
    /// Both hair changes write these static pairs into the worker's sprite save data alongside the
    /// new sprites.
    /// </summary>
    public static WorkerSprite.WorkerSpriteSaveData.Pair FrontPair = new WorkerSprite.WorkerSpriteSaveData.Pair(0, 0);
    public static WorkerSprite.WorkerSpriteSaveData.Pair RearPair = new WorkerSprite.WorkerSpriteSaveData.Pair(0, 0);

    /// <summary>
    /// A non-bald worker gets 0 bonus work probability, and a bald one gets 95.
    /// </summary>
    public override int OnBonusWorkProb()
    {
        if (isSpecial)
        {
            return 0;
        }
        else
        {
            return 95;
        }
    }
    public override void OnFinishWork(UseSkill skill)
    {
        if (!isSpecial)
            return;
        SpecialSkill(skill);
        UpdateLevel();
    }
    /// <summary>
    /// Set on entry and read on finish, so isSpecial reflects the most recent agent to start work
    /// here.
    /// </summary>
    public override void OnEnterRoom(UseSkill skill)
    {
        if (IsBald(skill.agent))
        {
            isSpecial = false;
        }
        else
        {
            isSpecial = true;
        }
    }
    public override void OnViewInit(CreatureUnit unit)
    {
        base.OnViewInit(unit);
        this.unit = unit;
        this.anim = (AprilBaldAnim)unit.animTarget;
    }
    public override void OnStageStart()
    {
        base.OnStageStart();
        stack = 0;
    }
    public override void OnStageRelease()
    {
        base.OnStageRelease();
        stack = 0;
    }

    /// <summary>
    /// Advances stack cyclically after each trigger: 0 becomes 1, 1 becomes 2, and 2 becomes 3
    /// before the modulo wraps it to 0; the animation then shows the new level.
    /// </summary>
    private void UpdateLevel()
    {
        anim.SetLevel(stack = ++stack % 3);
    }

    private bool IsBald(AgentModel agent)
    {
        if (agent.spriteData.FrontHair.Equals(BALD_FRONT_SPRITE))
            return true;
        if (agent.spriteData.FrontHair.Equals(BALD_FRONT_SPRITE2))
            return true;
        return false;
    }
    
    private void MakeBaldLevel1(WorkerModel target)
    {
        target.spriteData.FrontHair = BALD_FRONT_SPRITE;
        target.spriteData.RearHair = BALD_REAR_SPRITE;
        target.spriteData.saveData.FrontHair = new WorkerSprite.WorkerSpriteSaveData.Pair((int) FrontPair.a, FrontPair.b);
        target.spriteData.saveData.RearHair = new WorkerSprite.WorkerSpriteSaveData.Pair((int) RearPair.a, RearPair.b);
        target.GetWorkerUnit().spriteSetter.ChangeBasicSpriteData();
        // Along with the new hair, the worker's mental is restored in full and listeners are told
        // of the hair change.
        target.RecoverMental(target.maxMental);
        
        Notice.instance.Send(NoticeName.OnAgentHairChanged, target);
    }
    
    private void MakeBaldLevel2(WorkerModel target)
    {
        target.spriteData.FrontHair = BALD_FRONT_SPRITE2;
        target.spriteData.RearHair = BALD_REAR_SPRITE;
        target.spriteData.saveData.FrontHair = new WorkerSprite.WorkerSpriteSaveData.Pair((int) FrontPair.a, FrontPair.b);
        target.spriteData.saveData.RearHair = new WorkerSprite.WorkerSpriteSaveData.Pair((int) RearPair.a, RearPair.b);
        target.GetWorkerUnit().spriteSetter.ChangeBasicSpriteData();
        target.RecoverMental(target.maxMental);
        
        Notice.instance.Send(NoticeName.OnAgentHairChanged, target);
    }
    
    public override void OnFixedUpdate(CreatureModel creature)
    {
        if (delayTimer.RunTimer())
        {
            // For work done at stack 0 and 1 each target gets a coin flip between the two bald
            // levels. For work done at stack 2 everyone gets level 2. stack has already advanced here.
            if (stack != 0)
            {
                foreach (WorkerModel worker in currentiList)
                {
                    if (Prob(50))
                    {
                        MakeBaldLevel1(worker);
                    }
                    else
                    {
                        MakeBaldLevel2(worker);
                    }
                }
            }
            else
            {
                foreach (WorkerModel worker in currentiList)
                {
                    MakeBaldLevel2(worker);
                }
            }
            // Once the delay ends, the list is emptied, the working agent regains control and
            // stops its work animation, and the creature returns to WAIT unless its state has
            // changed since.
            currentiList.Clear();
            changeAgent.GetControl();
            changeAgent.workerAnimator.SetBool("Work", false);
            if (model.state == CreatureState.WORKING_SCENE)
            {
                model.state = CreatureState.WAIT;
            }
        }

    }
    /// <summary>
    /// Example by stack: at 0, only the working agent is targeted; at 1, every non-bald agent and
    /// every officer of its department join it; at 2, a screen effect plays and every worker from
    /// WorkerManager is targeted.
    /// </summary>
    private void SpecialSkill(UseSkill skill)
    {
        List<AgentModel> list = new List<AgentModel>();
        changeAgent = skill.agent;             
        model.state = CreatureState.WORKING_SCENE;
        unit.PlaySound("special");
        changeAgent.StopAction();
        changeAgent.LoseControl();
        delayTimer.StartTimer(maxTime);
        // At stack 2, the agent gets no head effect and is not added here, so only the all-workers
        // list below can include it.
        if (stack < 2)
        {
            changeAgent.MakeCreatureEffectHead(model);
            currentiList.Add(changeAgent);
        }
        switch (stack)
        {
            case 0:
                break;
            case 1:
                var cur = changeAgent.GetCurrentSefira();
                list = cur.agentList;
                foreach (AgentModel agent in list)
                {
                    if (agent != changeAgent && !IsBald(agent))
                    {
                        agent.MakeCreatureEffectHead(model);
                        currentiList.Add(agent);
                    }
                }
                foreach(OfficerModel officer in cur.officerList)
                {
                    officer.MakeCreatureEffectHead(model);
                    currentiList.Add(officer);
                }
                break;
            case 2:
                MakeEffect();
                foreach (WorkerModel worker in WorkerManager.instance.GetWorkerList())
                {
                    currentiList.Add(worker);
                }
                break;
        }
    }
    /// <summary>
    /// Shows a screen effect under the UI camera that removes itself with destroyTime set to 10.
    /// </summary>
    private void MakeEffect()
    {
        var effect = Prefab.LoadPrefab("Effect/Creature/Bald/Bald_StackEnd");
        var eff = effect.AddComponent<AutoDestroyer>();
        eff.destroyTime = 10;
        effect.transform.SetParent(GameObject.FindGameObjectWithTag("UICamera").transform, false);
        effect.transform.localPosition = new Vector3(0,0,1);
    }
}
