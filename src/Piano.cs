/*
 * Runs a creature whose special work seats the working agent at a custom node to play, and which,
 * once its counter triggers, spawns a roaming child creature. Work id 2 is swapped for id 7;
 * entering that work buffs every living agent, records the agent as Improviser and walks them to
 * the custom node, and OnFixedUpdateInSkill starts the playing animation on arrival. After the
 * work goal is reached the work is paused and, while the improvise timer runs, the agent takes
 * periodic damage. Agent animation events open and close the piano and end the performance, which
 * resumes or cancels the paused work. The flags workEnded, playStarted and escapedWhileWork and
 * the escaped child reference gate most callbacks, ParamInit clears them at each stage boundary,
 * and a looped sound fades out in OnFixedUpdate once fadeOut is set.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Assets.Scripts.UI.Utils;

public class Piano : CreatureBase
{
    /// <summary>
    /// A new DamageInfo of type B and range 4 to 5 is built on every access, so each read in
    /// GiveImproviseDmg gets its own instance.
    /// </summary>
    private static DamageInfo IMPROVISE_DMG => new DamageInfo(RwbpType.B, _improviseDmgMin, _improviseDmgMax);
    /// <summary>
    /// Casts Unit.animTarget lazily; if the target is not a PianoAnim the field stays null and the
    /// cast is retried on each access.
    /// </summary>
    public PianoAnim animScript
    {
        get
        {
            if (_animScript == null)
            {
                _animScript = Unit.animTarget as PianoAnim;
            }
            return _animScript;
        }
    }

    public override void OnViewInit(CreatureUnit unit)
    {
        // SetSoundState is registered with the play speed UI so the loop sound pauses and resumes
        // with it.
        base.OnViewInit(unit);
        animScript.SetScript(this);
        PlaySpeedSettingUI.instance.AddSpaceEvent(SetSoundState);

        ParamInit();
    }

    /// <summary>
    /// Clears all per-run state: special work count back to zero, qliphoth counter reset, animation
    /// reinitialised. Runs on view init, at stage start, end and release, and on child suppression.
    /// </summary>
    public override void ParamInit()
    {
        base.ParamInit();

        Reset();

        specialWorkCnt = 0;
        ResetQliphothCounter();
        animScript.Init();
    }

    private void Reset()
    {
        // Clearing escaped here re-enables the work window, room entry and the qliphoth counter
        // changes that are all blocked while a child exists.
        escaped = null;
        Improviser = null;
        playStarted = false;
        improviseTimer.StopTimer();

        // ClosePiano also sets fadeOut, so any loop sound still playing fades out instead of
        // stopping abruptly.
        ClosePiano();
    }

    /// <summary>
    /// Stops the loop at once, unlike the fadeOut path handled in OnFixedUpdate.
    /// </summary>
    private void RemoveLoopSound()
    {
        if (loopSound != null)
        {
            fadeOut = false;
            loopSound.Stop();
            loopSound = null;
        }
    }

    public override void OnStageStart()
    {
        base.OnStageStart();

        ParamInit();
        // ParamInit only starts a fade; the loop is cut here so none carries into the new stage.
        RemoveLoopSound();
    }

    public override void OnStageEnd()
    {
        base.OnStageEnd();

        ParamInit();
    }

    public override void OnStageRelease()
    {
        base.OnStageRelease();

        ParamInit();
    }

    public override void OnOpenCommandWindow(Button[] buttons)
    {
        base.OnOpenCommandWindow(buttons);

        // change button for I work
        Button btn = CommandWindow.CommandWindow.CurrentWindow.WorkButton[1];
        Image img = btn.transform.Find("Icon").GetComponent<Image>();
        LocalizeTextLoadScript text = btn.transform.Find("WorkName").GetComponent<LocalizeTextLoadScript>();

        // Only the icon and label are changed; the work actually run for this button is remapped
        // in HasUniqueWorkSelect.
        img.sprite = CommandWindow.CommandWindow.CurrentWindow.Work_I;
        text.SetText("Iwork");
    }

    /// <summary>
    /// Remaps work id 2 to the special id 7 and passes any other id through, so selecting 2 starts
    /// work 7 while 3 stays 3.
    /// </summary>
    public override int HasUniqueWorkSelect(int workId)
    {
        if (workId == TARGET_WORK_ID)
        {
            return SPECIAL_WORK_ID;
        }

        return workId;
    }

    public override void OnEnterRoom(UseSkill skill)
    {
        base.OnEnterRoom(skill);

        // Both flags are per-work and must start false; ActivateQliphothCounter and
        // OnSkillGoalComplete set them during this work.
        escapedWhileWork = false;
        workEnded = false;
        if (CheckIfSpecialWork(skill))
        {
            GiveBuf();

            AgentModel agent = skill.agent;
            Improviser = agent;
            agent.MoveToNode(model.GetCustomNode(), false);
            // specialWorkCnt counts special works already released, so the first two leave the
            // counter alone and the third and later ones (count 2 or more) zero it on entry.
            if (specialWorkCnt >= 2)
            {
                SetQliphothCounterZero();
            }
        }
    }

    public override void OnReleaseWork(UseSkill skill)
    {
        base.OnReleaseWork(skill);

        if (CheckIfSpecialWork(skill))
        {
            specialWorkCnt++;
        }

        // Ending the work also kills an escaped child through the same path as the improvise timer
        // running out.
        if (escaped != null)
        {
            escaped.OnImproviseTimerEnd();
        }

        // Improviser is cleared first so FinishImprovise takes its closing branch directly, and
        // with workEnded false OnImproviseEnd cancels rather than resumes any skill still current.
        Improviser = null;
        workEnded = false;
        FinishImprovise();

        RemoveBuf();

        if (loopSound != null)
        {
            fadeOut = true;
        }

        // Besides the special-work handling above, a NORM result lowers the counter with Prob(30)
        // and a BAD result with Prob(100); other states leave it unchanged.
        switch (skill.GetCurrentFeelingState())
        {
            case global::CreatureFeelingState.NORM:
                if (Prob(NORMAL_SUB_QLIPHOTH_PROB))
                {
                    SubQliphothCounter();
                }
                break;

            case global::CreatureFeelingState.BAD:
                if (Prob(BAD_SUB_QLIPHOTH_PROB))
                {
                    SubQliphothCounter();
                }
                break;
        }
    }

    /// <summary>
    /// Work always succeeds while a child is escaped, and special work also always succeeds from
    /// the third time on, matching the counter zeroing in OnEnterRoom.
    /// </summary>
    public override bool ForcelySuccess(UseSkill skill)
    {
        if (escaped != null)
        {
            return true;
        }
        if (specialWorkCnt >= 2 && CheckIfSpecialWork(skill))
        {
            return true;
        }

        return base.ForcelySuccess(skill);
    }

    public override void OnFinishWork(UseSkill skill)
    {
        base.OnFinishWork(skill);

        if (CheckIfSpecialWork(skill))
        {
            AgentModel agent = skill.agent;
            // Dead or invincible agents and those with the DEATH_ANGEL_BETRAYER buf are spared;
            // otherwise prudence below 3 means full panic, and hp is halved either way.
            if (!agent.IsDead() && !agent.invincible && !agent.HasUnitBuf(UnitBufType.DEATH_ANGEL_BETRAYER))
            {
                if (agent.prudenceLevel < PRUDENCE_CONDITION)
                {
                    agent.mental = 0;
                    agent.Panic();
                }
                agent.hp /= 2;
            }
            // If the counter was activated during this work, ActivateQliphothCounter has already
            // run, so the counter is not lowered a second time.
            if (!escapedWhileWork)
            {
                SubQliphothCounter();
            }
        }

    }

    private bool CheckIfSpecialWork(UseSkill skill)
    {
        if (skill.skillTypeInfo.id == SPECIAL_WORK_ID)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// The special work is paused rather than finished at its goal, so the agent keeps playing;
    /// workEnded then drives the damage logic in OnFixedUpdateInSkill and makes OnImproviseEnd
    /// resume instead of cancel.
    /// </summary>
    public override void OnSkillGoalComplete(UseSkill skill)
    {
        base.OnSkillGoalComplete(skill);

        if (CheckIfSpecialWork(skill))
        {
            skill.PauseWorking();
            workEnded = true;
        }
    }

    /// <summary>
    /// Swaps the agent to the piano animator and routes its animation events to OnAgentAnimCalled;
    /// playStarted stops OnFixedUpdateInSkill from calling this again.
    /// </summary>
    private void StartImprovise()
    {
        playStarted = true;
        if (Improviser != null)
        {
            Improviser.GetWorkerUnit().animChanger.ChangeAnimatorWithUniqueFace(WorkerSpine.AnimatorName.PianoAgentCTRL, false);
            Improviser.GetWorkerUnit().animEventHandler.SetAnimEvent(OnAgentAnimCalled);
        }
    }

    /// <summary>
    /// Called by the child when it is suppressed. FinishImprovise runs before ParamInit because
    /// ParamInit clears Improviser, which decides the branch FinishImprovise takes.
    /// </summary>
    public void OnPianoCreatureSuppressed()
    {
        FinishImprovise();
        ParamInit();
        Effect.MakeEffect(Effect.FLAME, animScript.animator_creature.gameObject);
        SoundMake(SoundKey.DEAD);

        if (model.currentSkill != null)
        {
            // If the goal was already reached the work count is decremented; otherwise the running
            // skill is paused.
            if (workEnded)
            {
                specialWorkCnt--;
            }
            else
            {
                model.currentSkill.PauseWorking();
            }
        }
    }

    /// <summary>
    /// With an agent at the piano, only the PlayEnd trigger fires and the agent's animation events
    /// later close the piano and call OnImproviseEnd; without one, both happen immediately.
    /// </summary>
    private void FinishImprovise()
    {
        if (Improviser != null)
        {
            Improviser.workerAnimator.SetTrigger("PlayEnd");
        }
        else
        {
            ClosePiano();
            OnImproviseEnd();
        }
    }

    private void OnImproviseEnd()
    {
        // Resuming after the goal lets the paused work finish normally; before the goal the work
        // is cancelled.
        if (model.currentSkill != null)
        {
            if (workEnded)
            {
                model.currentSkill.ResumeWorking();
            }
            else
            {
                model.currentSkill.CancelWork();
            }
        }

        Reset();
    }

    public override bool HasRoomCounter()
    {
        return true;
    }

    /// <summary>
    /// Both the work window and room entry are refused while an escaped child exists.
    /// </summary>
    public override bool OnOpenWorkWindow()
    {
        return base.OnOpenWorkWindow() && escaped == null;
    }

    public override bool CanEnterRoom()
    {
        return base.CanEnterRoom() && escaped == null;
    }

    /// <summary>
    /// Maps the three event ids sent by the agent's piano animator to opening, closing and ending
    /// the performance; any other id is ignored.
    /// </summary>
    public void OnAgentAnimCalled(int i)
    {
        switch (i)
        {
            case 1000650:
                OpenPiano();
                break;
            case 1000651:
                ClosePiano();
                break;
            case 1000652:
                OnImproviseEnd();
                break;
        }
    }

    public void OnStartPlaying()
    {
        // The escape variant is chosen while a child is out; the loop follows the main camera, and
        // SoundMakeLoop stops any earlier loop first.
        string key = ((escaped != null) ? SoundKey.PIANO_ESCAPE : SoundKey.PIANO);
        fadeOut = false;
        loopSound = SoundMakeLoop(key, Camera.main.transform);
    }

    public override void OnFixedUpdateInSkill(UseSkill skill)
    {
        base.OnFixedUpdateInSkill(skill);

        // Playing starts only once the agent stands on the custom node and the piano animation is
        // not already running.
        if (Improviser != null && !playStarted && !IsPlaying() && Improviser.GetCurrentNode() == model.GetCustomNode())
        {
            StartImprovise();
        }
        // After the goal: while the improvise timer runs, the damage timer is started with 3 and
        // each time it completes GiveImproviseDmg restarts it, so damage lands every 3; if the
        // improvise timer is not running, the performance ends at once.
        if (workEnded)
        {
            if (improviseTimer.started)
            {
                if (improviseDmgTimer.started)
                {
                    if (improviseDmgTimer.RunTimer())
                    {
                        GiveImproviseDmg();
                    }
                }
                else
                {
                    improviseDmgTimer.StartTimer(_improviseDmgTime);
                }
            }
            else
            {
                FinishImprovise();
            }
        }
    }

    private void GiveImproviseDmg()
    {
        if (Improviser != null)
        {
            // Restarted before the damage is applied so the interval stays fixed whatever the
            // damage call does.
            improviseDmgTimer.StartTimer(_improviseDmgTime);

            Improviser.TakeDamage(model, IMPROVISE_DMG);

            RwbpType dmgType = IMPROVISE_DMG.type;
            DefenseInfo defense = Improviser.defense;
            UnitDirection dir = UnitDirection.LEFT;

            // The room's damage filter is switched to the sprite for the damage type and notified
            // so the room shows the hit.
            Unit.room.DamageFilter.sprite = CreatureLayer.IsolateRoomUIData.GetDamageSprite(dmgType);
            Unit.room.OnDamageInvoked(IMPROVISE_DMG);

            DamageParticleEffect effect = DamageParticleEffect.Invoker(Improviser, dmgType, defense, dir);
        }
    }

    private bool IsPlaying()
    {
        return animScript.IsPlaying();
    }

    private void OpenPiano()
    {
        animScript.OpenPiano();
    }

    private void ClosePiano()
    {
        fadeOut = true;
        animScript.ClosePiano();
    }

    /// <summary>
    /// Starts the improvise timer with 95 and marks escapedWhileWork so OnFinishWork skips its own
    /// counter drop.
    /// </summary>
    public override void ActivateQliphothCounter()
    {
        base.ActivateQliphothCounter();

        improviseTimer.StartTimer(_improviseTime);
        escapedWhileWork = true;

        // With nobody playing, the piano opens on its own; with a performance under way, the
        // running loop is swapped for the escape variant.
        if (Improviser == null)
        {
            OpenPiano();
        }
        else if (loopSound != null)
        {
            RemoveLoopSound();
            fadeOut = false;
            loopSound = SoundMakeLoop(SoundKey.PIANO_ESCAPE, Camera.main.transform);
        }
        animScript.OnEscape();

        Effect.MakeEffect(Effect.FLAME, animScript.animator_creature.gameObject);
        SoundMake(SoundKey.DEAD);
    }

    /// <summary>
    /// Does nothing while a child is escaped and only lowers a positive counter, so these calls
    /// never push it below zero.
    /// </summary>
    private void SubQliphothCounter()
    {
        if (escaped != null)
        {
            return;
        }

        if (model.qliphothCounter > 0)
        {
            model.SubQliphothCounter();
        }
    }

    /// <summary>
    /// Same guards as SubQliphothCounter: no change while a child exists or when the counter is
    /// already zero or below.
    /// </summary>
    private void SetQliphothCounterZero()
    {
        if (escaped != null)
        {
            return;
        }

        if (model.qliphothCounter > 0)
        {
            model.SetQliphothCounter(0);
        }
    }

    /// <summary>
    /// The escaped guard means only one child is spawned per escape.
    /// </summary>
    public void OnEscapeAnimEnd()
    {
        if (escaped != null)
        {
            return;
        }

        MakeChildCreature(model);
    }

    /// <summary>
    /// Candidate spawn passages are active, horizontal passages of opened areas that have a map
    /// object which is not HUBSHORT; a random passage and then a random node in it are chosen. With
    /// no candidate the child appears at the creature's custom node.
    /// </summary>
    public override ChildCreatureModel MakeChildCreature(UnitModel origin)
    {
        Sefira[] list = PlayerModel.instance.GetOpenedAreaList();
        List<PassageObjectModel> passageList = new List<PassageObjectModel>();

        PassageObjectModel p = null;
        MapNode node = null;

        for (int i = 0; i < list.Length; i++)
        {
            foreach (PassageObjectModel pass in list[i].passageList)
            {
                if (pass.isActivate == false)
                    continue;
                if (pass.GetPassageType() != PassageType.HORIZONTAL)
                    continue;
                if (SefiraMapLayer.instance.GetPassageObject(pass) == null)
                    continue;
                if (SefiraMapLayer.instance.GetPassageObject(pass).type == SpaceObjectType.HUBSHORT)
                    continue;

                passageList.Add(pass);
            }
        }

        // Unity's integer Random.Range excludes the maximum, so a count of 3 yields an index of 0,
        // 1 or 2.
        if (passageList.Count > 0)
            p = passageList[Random.Range(0, passageList.Count)];
        else
            Debug.Log("NodeSelction fail");

        if (p != null)
        {
            MapNode[] temp = p.GetNodeList();
            node = temp[Random.Range(0, temp.Length)];
        }

        long id = model.AddChildCreatureModel();
        ChildCreatureModel m = model.GetChildCreatureModel(id);
        m.GetMovableNode().Assign(model.GetMovableNode());
        m.Unit.init = true;

        m.GetMovableNode().SetDirection(UnitDirection.LEFT);
        // The child stays deactivated while its node and area are assigned and is reactivated just
        // before it escapes.
        m.SetActivatedState(false);

        if (node != null)
        {
            m.SetCurrentNode(node);

            Sefira sefira = SefiraManager.instance.GetSefira(node.GetAttachedPassage().GetSefiraName());
            m.sefira = sefira;
            m.sefiraNum = sefira.indexString;
        }
        else
        {
            m.SetCurrentNode(model.GetCustomNode());
        }

        m.SetActivatedState(true);
        m.Escape();

        // Storing the child here is what every escaped != null check in this class reads.
        escaped = m.script as PianoCreature;

        return m;
    }

    public override void OnFixedUpdate(CreatureModel creature)
    {
        base.OnFixedUpdate(creature);

        if (loopSound != null && fadeOut)
        {
            // Unscaled time keeps the fade going at real speed whatever the game speed is.
            float deltaTime = Time.fixedUnscaledDeltaTime;

            // Volume falls by deltaTime / 1.5 per step, so a loop at volume 1 fades in 1.5
            // seconds; with a 0.02 step it loses about 0.0133 each update.
            float delta = deltaTime / FADE_OUT_TIME;

            loopSound.src.volume -= delta;

            if (loopSound.src.volume <= 0)
            {
                RemoveLoopSound();
            }
        }

        // Runs on every fixed update, not only during work, so the child is killed when the timer
        // completes even after the work has ended.
        if (improviseTimer.RunTimer() && escaped != null)
        {
            escaped.OnImproviseTimerEnd();
        }
    }

    private void GiveBuf()
    {
        // Copies the agent list before iterating; dead agents and those already holding PIANO_BUF
        // are skipped, so no agent gets a second buf.
        List<AgentModel> allAgents = new List<AgentModel>(AgentManager.instance.GetAgentList());

        foreach (AgentModel agent in allAgents)
        {
            if (agent.IsDead())
                continue;
            if (agent.HasUnitBuf(UnitBufType.PIANO_BUF))
                continue;

            agent.AddUnitBuf(new PianoBuf());
        }
    }

    private void RemoveBuf()
    {
        // Only living agents have the buf removed; PianoBuf destroys itself when its unit dies.
        List<AgentModel> allAgents = new List<AgentModel>(AgentManager.instance.GetAgentList());

        foreach (AgentModel agent in allAgents)
        {
            if (agent.IsDead())
                continue;
            if (agent.HasUnitBuf(UnitBufType.PIANO_BUF))
                agent.RemoveUnitBuf(agent.GetUnitBufByType(UnitBufType.PIANO_BUF));
        }
    }

    public string GetSoundSrc(string key)
    {
        // Returns an empty string for keys missing from the creature's sound table, which the
        // SoundMake methods turn into a null result.
        if (model.metaInfo.soundTable.TryGetValue(key, out string src))
        {
            return src;
        }
        return string.Empty;
    }

    public SoundEffectPlayer SoundMake(string src, Vector3 pos, float vol = 1.0f)
    {
        string sound = GetSoundSrc(src);
        if (sound == string.Empty)
            return null;
        return SoundEffectPlayer.PlayOnce(sound, pos, vol);
    }

    public SoundEffectPlayer SoundMake(string src, float vol = 1.0f)
    {
        string sound = GetSoundSrc(src);
        if (sound == string.Empty)
            return null;
        return SoundEffectPlayer.PlayOnce(sound, Unit.transform.position, vol);
    }

    /// <summary>
    /// Any current loop is stopped before the new one starts, so at most one loop is tracked; a
    /// missing key returns null and leaves the old loop playing.
    /// </summary>
    public SoundEffectPlayer SoundMakeLoop(string src, Transform t, float vol = 1.0f)
    {
        string sound = GetSoundSrc(src);
        if (sound == string.Empty)
            return null;

        RemoveLoopSound();

        SoundEffectPlayer player = SoundEffectPlayer.Play(sound, t, vol);
        player.src.rolloffMode = AudioRolloffMode.Linear;

        return player;
    }

    /// <summary>
    /// true resumes and false pauses the loop; without a loop nothing happens.
    /// </summary>
    void SetSoundState(bool state)
    {
        if (loopSound != null)
        {
            if (state)
            {
                loopSound.src.UnPause();
            }
            else
            {
                loopSound.src.Pause();
            }
        }
    }

    /// <summary>
    /// Keys looked up in the creature's metaInfo sound table by GetSoundSrc.
    /// </summary>
    public static class SoundKey
    {
        public static string AGENT_DEAD = "agent_dead";
        public static string ATTACK = "attack";
        public static string DEAD = "dead";
        public static string ESCAPE = "escape";
        public static string PIANO = "piano";
        public static string PIANO_ESCAPE = "piano_escape";
        public static string SKILL = "skill";
    }

    public static class Effect
    {
        /// <summary>
        /// Parents the prefab, resets its transform, then multiplies local z by the world x/z scale
        /// ratio so world x and z match; a parent of world scale (2, 1, 1) gives ratio 2 and local
        /// z becomes 2.
        /// </summary>
        public static GameObject MakeEffect(string src, GameObject parent)
        {
            GameObject eff = Prefab.LoadPrefab(src);
            eff.transform.SetParent(parent.transform);
            eff.transform.localPosition = Vector3.zero;
            eff.transform.localScale = Vector3.one;
            eff.transform.localRotation = Quaternion.Euler(Vector3.zero);
            Vector3 lossy = eff.transform.lossyScale;
            Vector3 scale = eff.transform.localScale;
            float ratio = lossy.x / lossy.z;
            scale.z *= ratio;
            eff.transform.localScale = scale;

            return eff;
        }

        /// <summary>
        /// Same z correction, but the effect goes into the effect layer at a world position with a
        /// uniform scale.
        /// </summary>
        public static GameObject MakeEffect(string src, Vector3 pos, float scale)
        {
            GameObject eff = Prefab.LoadPrefab(src);
            eff.transform.SetParent(EffectLayer.currentLayer.transform);
            eff.transform.position = pos;
            eff.transform.localScale = Vector3.one * scale;
            eff.transform.localRotation = Quaternion.Euler(Vector3.zero);
            Vector3 lossy = eff.transform.lossyScale;
            Vector3 scale_z = eff.transform.localScale;
            float ratio = lossy.x / lossy.z;
            scale_z.z *= ratio;
            eff.transform.localScale = scale_z;

            return eff;
        }

        public static string FLAME = "Effect/Creature/Piano/PianoFlame";

    }

    #region Variables
    /// <summary>
    /// Runs for the length of the escape; its completion kills the child and its absence ends an
    /// after-goal performance.
    /// </summary>
    private Timer improviseTimer = new Timer();
    /// <summary>
    /// Paces the damage dealt to the playing agent.
    /// </summary>
    private Timer improviseDmgTimer = new Timer();
    /// <summary>
    /// Number of special works released this run; at 2 or more the next special work zeroes the
    /// counter and always succeeds.
    /// </summary>
    private int specialWorkCnt;
    private bool playStarted = false;
    private bool workEnded;
    private bool escapedWhileWork;
    private bool fadeOut;

    /// <summary>
    /// The agent currently doing special work, set on room entry and cleared on release or Reset.
    /// </summary>
    private WorkerModel Improviser;
    private PianoCreature escaped;
    private SoundEffectPlayer loopSound;

    private PianoAnim _animScript;

    private const int TARGET_WORK_ID = 2;
    private const int SPECIAL_WORK_ID = 7;
    private const int PRUDENCE_CONDITION = 3;
    private const int SPECIAL_WORK_CNT = 3;
    private const int NORMAL_SUB_QLIPHOTH_PROB = 30;
    private const int BAD_SUB_QLIPHOTH_PROB = 100;
    private const float FADE_OUT_TIME = 1.5f;

    #endregion

    /// <summary>
    /// Length handed to improviseTimer when the counter activates.
    /// </summary>
    private const float _improviseTime = 95f;
    private const float _improviseDmgTime = 3f;
    private const int _improviseDmgMin = 4;
    private const int _improviseDmgMax = 5;
    private const RwbpType _improviseDmgType = RwbpType.B;
}

/// <summary>
/// Stat buf with infinite duration that stays until RemoveBuf takes it away or its unit dies.
/// </summary>
public class PianoBuf : UnitStatBuf
{
    public PianoBuf() : base(float.PositiveInfinity, UnitBufType.PIANO_BUF)
    {
    }

    public override void Init(UnitModel model)
    {
        base.Init(model);

        // Only agents get the bonus: primary battle and work stats are each set to 5; other units
        // receive no change.
        agent = model as AgentModel;
        if (agent != null)
        {
            primaryStat.battle = JUSTICE_BUF;
            primaryStat.work = TEMPERANCE_BUF;
        }
    }

    public override void OnUnitDie()
    {
        base.OnUnitDie();
        this.Destroy();
    }


    private AgentModel agent;

    private const int JUSTICE_BUF = 5;
    private const int TEMPERANCE_BUF = 5;
}
