/*
 * Runs a creature that, when a worker enters its room to work, may take over that worker and four
 * other staff of its department and stage a play in which that worker kills the others one by one.
 * Work results and a bad mood build specialAbilityStack, the percent chance that a play starts.
 * While a play runs, OnFixedUpdate watches it, replaces a victim lost outside a kill, and fails
 * the play when the cast breaks. After four kills a 2-second timer opens the finale UI, and its
 * outcome picks a true or a normal ending, compared against the ending chosen and saved at maximum
 * observation.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AuthorNote : CreatureBase
{
    /// <summary>
    /// Prefab resource paths; StartPlay loads effectFlash and effectWall.
    /// </summary>
    public const string workerBalloonPrefab = "Unit/CreatureAnimator/AuthorNote/AuthorNoteAgentBalloon";
    public const string effectWall = "Effect/Creature/AuthorNote/AuthorNoteWall";
    public const string effectFlash = "Effect/Creature/AuthorNote/AuthorNoteFlash";
    public const string effectDust = "Effect/Creature/AuthorNote/AuthorNoteWorkerDust";


    CreatureUnit unitView;
    AuthorNoteAnim authorNoteAnim;
    /// <summary>
    /// Percent chance that a worker entering the room starts the play; it resets to 0 at stage
    /// start and after any play ends.
    /// </summary>
    float specialAbilityStack;

    bool startedPlay = false;
    WorkerModel mainCharacter;
    List<WorkerModel> otherCharacters;
    Queue<int> characterSpriteIds = null;

    /// <summary>
    /// Indexed by killCount: after the n-th kill the line is kill n, followed by attack n+1 while
    /// killCount is below 3; StartPlay shows attack1.
    /// </summary>
    string[] killDescList = {"kill1", "kill2", "kill3", "kill4" };
    string[] attackDescList = { "attack2", "attack3", "attack4" };

    /// <summary>
    /// Kills made in the current play; together with otherCharacters.Count it must add up to 4 for
    /// the play to continue.
    /// </summary>
    public int killCount = 0;

    AuthorNoteFinaleUI finaleUI;

    /// <summary>
    /// Ending chosen at maximum observation, -1 until chosen: 0 means the main character ends dead,
    /// 1 means sniping times out, 2 means the main character survives.
    /// </summary>
    int observeSelection = -1;

    /// <summary>
    /// Work type id, 1 to 5, that lowers the stack instead of raising it.
    /// </summary>
    int mustSkill = -1;

    public AuthorNote()
    {
    }

    public override void OnInit()
    {
        base.OnInit();

        LoadScriptData();
    }

    public override Dictionary<string, object> GetSaveData()
    {
        Dictionary<string, object> ret = new Dictionary<string, object>();

        ret.Add("observeSelection", observeSelection);

        return ret;
    }

    public override void LoadData(Dictionary<string, object> dic)
    {
        // The saved selection is ignored unless observation is complete.
        if (model.observeInfo.observeProgress < model.metaInfo.MaxObserveLevel)
        {
            return;
        }
        if (GameUtil.TryGetValue<int>(dic, "observeSelection", ref observeSelection))
        {
        }
    }

    public override void OnSelectMaxObservation(int index)
    {
        base.OnSelectMaxObservation(index);

        // observeSelection is the only value GetSaveData writes.
        observeSelection = index;
        SaveScriptData();
    }

    public override void OnStageStart()
    {
        base.OnStageStart();
        specialAbilityStack = 0;
        // Picks a new required work type each stage; this depends on authorNoteAnim having been
        // set by OnViewInit.
        ChangeRandomSkill();
    }

    public override void OnViewInit(CreatureUnit unit)
    {
        base.OnViewInit(unit);

        unitView = unit;
        authorNoteAnim = (AuthorNoteAnim)unit.animTarget;

        // The room's animated filter stays off until a play starts.
        unit.room.StateFilter.renderAnim.enabled = false;
    }

    public override void OnEnterRoom(UseSkill skill)
    {
        base.OnEnterRoom(skill);

        // No play starts while the conversation panel is locked, and a running play keeps it
        // locked.
        if (AngelaConversationUI.instance.isLock)
            return;

        // Int Random.Range excludes 100, so a stack of 12.5 lets rolls 0 to 12 pass, a 13% chance;
        // a stack of 100 or more always starts the play.
        if (Random.Range(0, 100) < specialAbilityStack)
        {
            StartPlay(skill.agent);
            return;
        }
    }

    public override void OnReleaseWork(UseSkill skill)
    {
        base.OnReleaseWork(skill);

        // Doing the required work picks a new one and takes 10 off the stack if it is positive, so
        // 5 becomes -5. Any other work adds 2 to the stack and 20 energy.
        if (mustSkill == skill.skillTypeInfo.id)
        {
            ChangeRandomSkill();
            if (specialAbilityStack > 0)
            {
                specialAbilityStack -= 10;
            }
        }
        else
        {
            specialAbilityStack += 2;
            EnergyModel.instance.ManualAdd(model, 20);
        }
    }

    public override void OnFixedUpdate(CreatureModel creature)
    {
        base.OnFixedUpdate(creature);

        // Each tick of a play checks the main character, its current target and the cast size, and
        // fails the play when any of them is lost.
        if (startedPlay)
        {
            if (mainCharacter.IsDead())
            {
                FailToPlay();
            }
            else
            {
                var action = mainCharacter.unconAction as Uncontrollable_AuthorNoteMainCharacter;
                if (action == null)
                {
                    FailToPlay();
                }
                else
                {
                    if (action.currentTarget == null)
                    {
                        FailToPlay();
                    }
                    else
                    {
                        // After the fourth kill this timer is running, and opening the finale
                        // takes the place of victim replacement.
                        if (finaleStartTimer.started)
                        {
                            if (finaleStartTimer.RunTimer())
                            {
                                Finale();
                            }
                        }
                        else if (killCount < 4)
                        {
                            // A victim that died or was freed without OnKillCharacter is dropped,
                            // and the first living agent, or else officer, takes its place with
                            // the same sprite id, or an unused one if that is unknown.
                            if (action.currentTarget.IsDead() || !(action.currentTarget.unconAction is Uncontrollable_AuthorNoteOther))
                            {
                                var lostAction = action.currentTarget.unconAction as Uncontrollable_AuthorNoteOther;
                                int spriteId = lostAction != null ? lostAction.spriteId : GetFreeSpriteId();
                                otherCharacters.Remove(action.currentTarget);

                                var newCharacter = AddPlayCharacter();
                                if (newCharacter != null)
                                {
                                    newCharacter.LoseControl();
                                    newCharacter.SetUncontrollableAction(new Uncontrollable_AuthorNoteOther(newCharacter, this, spriteId));
                                    action.ChangeTarget(newCharacter);
                                }
                            }
                        }

                        // If no replacement was found, killCount plus the remaining cast falls
                        // below 4 and the play fails.
                        if (!IsEnoughNumberOfCharacters())
                        {
                            FailToPlay();
                        }
                    }
                }
            }
        }
        else
        {
            // Outside a play, a BAD mood raises the stack by the frame time each tick, and the
            // room tint's alpha shows it: a stack of 50 gives alpha 0.5.
            if (model.GetFeelingState() == CreatureFeelingState.BAD)
            {
                specialAbilityStack += Time.deltaTime;
            }

            if (unitView != null)
            {
                unitView.room.StateFilter.renderColor = new Color(1, 1, 1, specialAbilityStack / 100);
            }
        }
    }

    void ChangeRandomSkill()
    {
        // Int Random.Range excludes the upper bound, so the id is 1 to 5.
        mustSkill = Random.Range(1, 6);
        authorNoteAnim.ChangeSkillIcon(mustSkill);
    }

    Timer finaleStartTimer = new Timer();
    public void FinalAgelaDesc()
    {
        // OnFixedUpdate runs this timer and calls Finale when it ends, about 2 seconds after the
        // fourth kill.
        finaleStartTimer.StartTimer(2);
        
    }

    public void Finale()
    {
        // Ignored if the play has already ended or failed in the meantime.
        if (!startedPlay)
        {
            return;
        }

        finaleUI = authorNoteAnim.ShowFinaleUI();
        // The finale UI reports back through FinishSniping or SnipingTimeout.
        finaleUI.StartSnipe(this);
    }

    /// <summary>
    /// Shared cleanup for both finale outcomes; finaleUI must exist, so this only follows Finale.
    /// </summary>
    public void FinishPlay()
    {
        startedPlay = false;
        unitView.room.StateFilter.renderAnim.enabled = false;
        unitView.room.StateFilter.Activated = false;
        GameObject.Destroy(finaleUI.gameObject);
        model.state = CreatureState.WAIT;
        specialAbilityStack = 0;
    }

    public void FinishSniping()
    {
        FinishPlay();

        int playSelection;
        // A dead main character gives selection 0 and a living one gives 2; a timeout gives 1.
        if (mainCharacter.IsDead())
        {
            playSelection = 0;
        }
        else
        {
            playSelection = 2;
        }

        // The true ending plays only when the outcome matches the ending chosen at maximum
        // observation.
        if (observeSelection == playSelection)
        {
            TrueEnding(playSelection);
        }
        else
        {
            NormalEnding();
        }
    }

    public void SnipingTimeout()
    {
        FinishPlay();
        int playSelection = 1;

        if (observeSelection == playSelection)
        {
            TrueEnding(playSelection);
        }
        else
        {
            NormalEnding();
        }
    }

    public void TrueEnding(int playSelection)
    {
        string desc;
        // Selections 0, 1 and 2 read finale1, finale2 and finale3.
        if (playSelection == 0)
        {
            desc = model.metaInfo.creatureStaticData.GetParam("finale1").desc;
        }
        else if (playSelection == 1)
        {
            desc = model.metaInfo.creatureStaticData.GetParam("finale2").desc;
        }
        else
        {
            desc = model.metaInfo.creatureStaticData.GetParam("finale3").desc;
        }

        AngelaConversationUI.instance.Unlock();
        AngelaConversationUI.instance.ClearAngelaMessage();
        AngelaConversationUI.instance.AddAngelaMessage("<color=#ffa500ff>" + desc.Trim() + "</color>");

        // Grants 40% of the day's energy need.
        EnergyModel.instance.ManualAdd(model, StageTypeInfo.instnace.GetEnergyNeed(PlayerModel.instance.GetDay()) * 4f / 10f);

        // Control is returned only if the main character is still alive and still under this
        // play's action.
        if (!mainCharacter.IsDead() && mainCharacter.unconAction is Uncontrollable_AuthorNoteMainCharacter)
        {
            mainCharacter.GetControl();
            mainCharacter.StopAction();
            AnimatorManager.instance.ResetAnimatorTransform(mainCharacter.instanceId);
            mainCharacter.ResetAnimator();
        }

        unitView.PlaySoundMono("fin");
        authorNoteAnim.ShowTrueEndingFinUI();
        authorNoteAnim.HidePlayUI();
    }

    public void NormalEnding()
    {
        string desc = model.metaInfo.creatureStaticData.GetParam("end").desc;

        AngelaConversationUI.instance.Unlock();
        AngelaConversationUI.instance.ClearAngelaMessage();
        AngelaConversationUI.instance.AddAngelaMessage("<color=#ffa500ff>" + desc.Trim() + "</color>");

        if (!mainCharacter.IsDead() && mainCharacter.unconAction is Uncontrollable_AuthorNoteMainCharacter)
        {
            mainCharacter.GetControl();
            mainCharacter.StopAction();
            AnimatorManager.instance.ResetAnimatorTransform(mainCharacter.instanceId);
            mainCharacter.ResetAnimator();
        }

        authorNoteAnim.ShowOtherEndingFinUI();
        authorNoteAnim.HidePlayUI();
    }

    /// <summary>
    /// Releases the surviving cast and gives the main character back in a panic. It then resets the
    /// same state FinishPlay does and shows the other ending.
    /// </summary>
    public void FailToPlay()
    {
        AngelaConversationUI.instance.Unlock();
        foreach (var character in otherCharacters)
        {
            if (!character.IsDead() && character.unconAction is Uncontrollable_AuthorNoteOther)
            {
                character.GetControl();
            }
        }

        if (!mainCharacter.IsDead() && mainCharacter.unconAction is Uncontrollable_AuthorNoteMainCharacter)
        {
            mainCharacter.GetControl();
            AnimatorManager.instance.ResetAnimatorTransform(mainCharacter.instanceId);
            mainCharacter.ResetAnimator();
            mainCharacter.Panic();
        }

        startedPlay = false;
        unitView.room.StateFilter.renderAnim.enabled = false;
        unitView.room.StateFilter.Activated = false;
        if (finaleUI != null)
        {
            GameObject.Destroy(finaleUI.gameObject);
        }
        model.state = CreatureState.WAIT;
        specialAbilityStack = 0;
        authorNoteAnim.ShowOtherEndingFinUI();
        authorNoteAnim.HidePlayUI();
    }

    public bool StartPlay(AgentModel target)
    {

        string desc1 = model.metaInfo.creatureStaticData.GetParam("special").desc;
        string desc2 = model.metaInfo.creatureStaticData.GetParam("attack1").desc;
        // #0 in the special line is replaced with the chosen worker's name.
        desc1 = desc1.Replace("#0", target.name);

        AngelaConversationUI.instance.ClearAngelaMessage();
        AngelaConversationUI.instance.AddAngelaMessage("<color=#ffa500ff>" + desc1.Trim() + "</color>");
        AngelaConversationUI.instance.AddAngelaMessage("<color=#ffa500ff>" + desc2.Trim() + "</color>");
        AngelaConversationUI.instance.Lock();

        unitView.PlaySoundMono("special");

        killCount = 0;
        // Four others are needed; with fewer, StartPlay returns false and nobody is taken over.
        otherCharacters = GetPlayableCharacters(target);
        if (!IsEnoughNumberOfCharacters())
        {
            AngelaConversationUI.instance.ClearAngelaMessage();
            AngelaConversationUI.instance.Unlock();
            return false;
        } 
        else
        {
            int idx = 1;
            foreach (WorkerModel c in otherCharacters)
            {
                c.LoseControl();

                // Sprite ids run 1 to 4 in list order; a replacement later inherits the id of the
                // victim it replaces.
                c.SetUncontrollableAction(new Uncontrollable_AuthorNoteOther(c, this, idx++));

                var effect = Prefab.LoadPrefab(AuthorNote.effectFlash);
                effect.AddComponent<AutoDestroyer>().destroyTime = 4.5f;
                // The flash sits above each worker, at 2 times its node scale up, with a z offset
                // of -2.
                effect.transform.localPosition = c.GetCurrentViewPosition() + new Vector3(0, c.GetMovableNode().currentScale * 2, -2);
            }

            target.LoseControl();
            target.SetUncontrollableAction(new Uncontrollable_AuthorNoteMainCharacter(target, this));
            var particleObj2 = Prefab.LoadPrefab(AuthorNote.effectFlash);
            particleObj2.AddComponent<AutoDestroyer>().destroyTime = 4.5f;
            particleObj2.transform.localPosition = target.GetCurrentViewPosition() + new Vector3(0, target.GetMovableNode().currentScale * 2, -2);
            // mainCharacter is set before startedPlay, since OnFixedUpdate dereferences it once
            // startedPlay is true.
            mainCharacter = target;

            startedPlay = true;
            // The first victim is picked at random from the four.
            model.state = CreatureState.WORKING_SCENE;

            (mainCharacter.unconAction as Uncontrollable_AuthorNoteMainCharacter).ChangeTarget(GetNextKillTarget());

            unitView.room.StateFilter.renderAnim.enabled = true;
            unitView.room.StateFilter.Activated = true;

            particleObj2 = Prefab.LoadPrefab(AuthorNote.effectWall);
            particleObj2.AddComponent<AutoDestroyer>().destroyTime = 4.5f;
            particleObj2.transform.localPosition = unitView.transform.localPosition + new Vector3(0, -0.3f, -2);

            authorNoteAnim.ShowPlayUI();

            return true;
        }     
    }

    public void StartKilling()
    {
        unitView.room.StateFilter.renderAnim.enabled = false;
        unitView.room.StateFilter.Activated = false;
        // Unlike FinishPlay, this also resets the tint to full opacity.
        unitView.room.StateFilter.renderColor = new Color(1, 1, 1, 1);
    }

    /// <summary>
    /// Fills up to four slots: living, sane agents of the department other than the main character
    /// come first, then living officers. It returns as soon as four are found, otherwise however
    /// many exist.
    /// </summary>
    List<WorkerModel> GetPlayableCharacters(AgentModel mainCharacter)
    {
        List<WorkerModel> candidates = new List<WorkerModel>();
        foreach (var agent in model.sefira.agentList)
        {
            if (agent == mainCharacter)
            {
                continue;
            }

            if (agent.IsDead() || agent.IsCrazy())
            {
                continue;
            }

            candidates.Add(agent);
            if (candidates.Count == 4)
            {
                return candidates;
            }
        }

        foreach (var officer in model.sefira.officerList)
        {
            if (officer.IsDead())
            {
                continue;
            }

            candidates.Add(officer);
            if (candidates.Count == 4)
            {
                return candidates;
            }
        }

        return candidates;
    }

    /// <summary>
    /// Takes the first living, sane agent not already in the play, else the first such living
    /// officer, appends it to the cast
    /// and returns it; returns null when nobody qualifies.
    /// </summary>
    WorkerModel AddPlayCharacter()
    {
        foreach (var agent in model.sefira.agentList)
        {
            if (agent == mainCharacter || otherCharacters.Contains(agent) || agent.IsDead() || agent.IsCrazy())
            {
                continue;
            }

            otherCharacters.Add(agent);
            return agent;
        }

        foreach (var officer in model.sefira.officerList)
        {
            if (otherCharacters.Contains(officer) || officer.IsDead())
            {
                continue;
            }

            otherCharacters.Add(officer);
            return officer;
        }

        return null;
    }

    /// <summary>
    /// The first kill (killCount 0) shows kill1 and then attack2; the fourth (killCount 3) shows
    /// kill4 with no attack line and then starts the finale timer.
    /// </summary>
    public void OnKillCharacter(WorkerModel target)
    {
        string desc = model.metaInfo.creatureStaticData.GetParam(killDescList[killCount]).desc;
        AngelaConversationUI.instance.Unlock();
        AngelaConversationUI.instance.ClearAngelaMessage();
        AngelaConversationUI.instance.AddAngelaMessage("<color=#ffa500ff>" + desc.Trim() + "</color>");

        if (killCount < attackDescList.Length)
        {
            string desc2 = model.metaInfo.creatureStaticData.GetParam(attackDescList[killCount]).desc;
            AngelaConversationUI.instance.AddAngelaMessage("<color=#ffa500ff>" + desc2.Trim() + "</color>");
        }

        AngelaConversationUI.instance.Lock();

        otherCharacters.Remove(target);
        killCount++;
        // The fourth kill goes to the finale timer instead of choosing a new target.
        if (killCount >= 4)
        {
            FinalAgelaDesc();
        } else
        {
            WorkerModel worker = GetNextKillTarget();
            if (worker == null)
            {
                FailToPlay();
                return;
            }

            (mainCharacter.unconAction as Uncontrollable_AuthorNoteMainCharacter).ChangeTarget(worker);
        }
    }

    public WorkerModel GetNextKillTarget()
    {
        // An empty cast gives null, which OnKillCharacter turns into a failed play.
        if (otherCharacters.Count == 0)
            return null;
        
        Debug.Log("get Next kill target");
        return otherCharacters[Random.Range(0, otherCharacters.Count)];
    }

    public bool IsEnoughNumberOfCharacters()
    {
        // Must equal exactly 4: kills so far plus the cast still in play must cover the four
        // victims.
        return killCount + otherCharacters.Count == 4;
    }

    private int GetFreeSpriteId()
    {
        for (int id = 1; id <= 4; id++)
        {
            bool used = false;
            foreach (var c in otherCharacters)
            {
                var other = c.unconAction as Uncontrollable_AuthorNoteOther;
                if (other != null && other.spriteId == id)
                {
                    used = true;
                }
            }
            if (!used)
            {
                return id;
            }
        }
        return 1;
    }

    public override void RoomSpriteInit()
    {
        base.RoomSpriteInit();


    }
}
