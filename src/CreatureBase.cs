/*
 * The script of one creature. CreatureModel owns it and calls each hook at the moment its name
 * says: model set up (SetModel, OnInit), view bound (OnViewInit, RoomSpriteInit), stage start, end
 * and release, every fixed update (OnFixedUpdate, UniqueEscape while escaped), work (OnEnterRoom,
 * OnFixedUpdateInSkill, OnSkillGoalComplete, OnFinishWork, OnReleaseWork, OnWorkClosed,
 * OnWorkCoolTimeEnd), the qliphoth counter (Added/Reduced/ActivateQliphothCounter), damage
 * (CanTakeDamage, OnTakeDamage), suppression (OnSuppressed, OnAfterSuppressed) and return
 * (OnReturn). The defaults describe an ordinary contained creature; subclasses override what
 * they change.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class CreatureBase
{
    public CreatureModel model;

    /// <summary>
    /// Set by tool-type creatures whose kit is worn by an agent; the agent's equipment calls it.
    /// </summary>
    public KitEquipEventListener kitEvent;

    public CreatureUnit Unit
    {
        get { return model.Unit; }
    }

    public MovableObjectNode movable
    {
        get { return model.GetMovableNode(); }
    }

    public PassageObjectModel currentPassage
    {
        get { return movable.currentPassage; }
    }

    public virtual void SetModel(CreatureModel model)
    {
        this.model = model;
    }

    /// <summary>
    /// True with a chance of prob percent.
    /// </summary>
    public bool Prob(int prob)
    {
        return Random.Range(0, 100) < prob;
    }

    #region model and view life cycle
    public virtual void OnInit()
    {
    }

    public virtual void OnViewInit(CreatureUnit unit)
    {
    }

    public virtual void OnStageStart()
    {
    }

    public virtual void OnStageEnd()
    {
    }

    public virtual void OnStageRelease()
    {
    }

    /// <summary>
    /// Resets the script's own fields; scripts call it from their stage and return hooks.
    /// </summary>
    public virtual void ParamInit()
    {
    }

    public virtual void OnFixedUpdate(CreatureModel creature)
    {
    }

    /// <summary>
    /// True when the script moves the creature itself, so the model leaves the move animation alone.
    /// </summary>
    public virtual bool UniqueMoveControl()
    {
        return false;
    }

    public virtual bool HasScriptSaveData()
    {
        return false;
    }

    public virtual Dictionary<string, object> GetSaveData()
    {
        return new Dictionary<string, object>();
    }

    public virtual void LoadData(Dictionary<string, object> dic)
    {
    }

    /// <summary>
    /// Stores the script's GetSaveData in the creature's observation record, which is saved with it.
    /// </summary>
    public void SaveScriptData()
    {
        model.observeInfo.scriptData = GetSaveData();
    }

    public void LoadScriptData()
    {
        if (model.observeInfo.scriptData != null)
        {
            LoadData(model.observeInfo.scriptData);
        }
    }
    #endregion

    #region work
    public virtual bool IsWorkable()
    {
        return model.state == CreatureState.WAIT && !model.IsEscaped();
    }

    public virtual bool CanEnterRoom()
    {
        return model.state == CreatureState.WAIT;
    }

    public virtual bool PermitCancelCurrentWork()
    {
        return true;
    }

    /// <summary>
    /// The work type id this creature forces in place of workId, or -1 for none.
    /// </summary>
    public virtual int HasUniqueWorkSelect(int workId)
    {
        return -1;
    }

    public virtual bool HasUniqueCommandAction(int workType)
    {
        return false;
    }

    public virtual SkillTypeInfo GetSpecialSkill()
    {
        return null;
    }

    public virtual float TranformWorkProb(float originWorkProb)
    {
        return originWorkProb;
    }

    /// <summary>
    /// Bonus added, in percent, to every work's success chance.
    /// </summary>
    public virtual int OnBonusWorkProb()
    {
        return 0;
    }

    public virtual bool ForcelySuccess(UseSkill skill)
    {
        return false;
    }

    public virtual bool ForcelyFail(UseSkill skill)
    {
        return false;
    }

    public virtual void OnEnterRoom(UseSkill skill)
    {
        // The work's sound, where the creature's sound table has one (a script's own MakeSound may not ask).
        if (model.metaInfo.soundTable != null && model.metaInfo.soundTable.ContainsKey("work"))
        {
            MakeSound("work");
        }
    }

    public virtual void OnFixedUpdateInSkill(UseSkill skill)
    {
    }

    /// <summary>
    /// The work reached its goal of energy boxes.
    /// </summary>
    public virtual void OnSkillGoalComplete(UseSkill skill)
    {
    }

    public virtual void OnFinishWork(UseSkill skill)
    {
    }

    /// <summary>
    /// The agent has left the room; the creature's cool time begins.
    /// </summary>
    public virtual void OnReleaseWork(UseSkill skill)
    {
    }

    public virtual void OnWorkClosed(UseSkill skill, int successCount)
    {
    }

    /// <summary>
    /// The cool time after a work ended; oldState is the feeling the work left.
    /// </summary>
    public virtual void OnWorkCoolTimeEnd(CreatureFeelingState oldState)
    {
    }

    public virtual bool IsActivatedWorkDesc()
    {
        return false;
    }

    public virtual void AgentAnimCalled(int i, WorkerModel actor)
    {
    }
    #endregion

    #region qliphoth counter
    public virtual bool HasRoomCounter()
    {
        return false;
    }

    public int GetQliphothCounterMax()
    {
        return model.metaInfo.qliphothMax;
    }

    public virtual void ResetQliphothCounter()
    {
        model.ResetQliphothCounter();
    }

    public virtual void AddedQliphothCounter()
    {
    }

    public virtual void ReducedQliphothCounter()
    {
    }

    /// <summary>
    /// The counter reached zero. Scripts decide what it means (most escape).
    /// </summary>
    public virtual void ActivateQliphothCounter()
    {
    }
    #endregion

    #region escape, combat, suppression
    /// <summary>
    /// Called when the creature should break out; scripts that escape call model.Escape here.
    /// </summary>
    public virtual void Escape()
    {
    }

    /// <summary>
    /// Each fixed update while escaped.
    /// </summary>
    public virtual void UniqueEscape()
    {
    }

    public virtual bool HasEscapeUI()
    {
        return true;
    }

    public virtual bool HasUniqueFaction()
    {
        return false;
    }

    public virtual bool IsAttackTargetable()
    {
        return model.IsEscapedOnlyEscape();
    }

    public virtual bool IsAutoSuppressable()
    {
        return model.IsEscaped();
    }

    public virtual bool IsSuppressable()
    {
        return model.IsEscaped();
    }

    public virtual bool IsIndirectSuppressable()
    {
        return model.IsEscaped();
    }

    public virtual bool IsSuppressableByRoom()
    {
        return false;
    }

    /// <summary>
    /// Whether workers in the same passage notice this creature (and fight or flee).
    /// </summary>
    public virtual bool IsSensoredInPassage()
    {
        return model.IsEscaped();
    }

    public virtual float GetRadius()
    {
        return 1f;
    }

    public virtual bool HasUniqueAttackDealy()
    {
        return false;
    }

    public virtual bool AttackProcess(UnitModel target)
    {
        return false;
    }

    public virtual bool GenPursueCommandAlter(WorkerModel target)
    {
        return false;
    }

    /// <summary>
    /// The creature's attack killed target; false keeps the attack delay from being reset.
    /// </summary>
    public virtual bool OnKillWorker(WorkerModel target)
    {
        return true;
    }

    /// <summary>
    /// The units on the map that are this creature.
    /// </summary>
    public virtual UnitModel[] GetRealTargets()
    {
        return new UnitModel[] { model };
    }

    public virtual bool hasUniqueDeadScene()
    {
        return false;
    }

    public virtual bool CanTakeDamage(UnitModel attacker, DamageInfo dmg)
    {
        return true;
    }

    public virtual float GetDamageFactor(UnitModel target, DamageInfo damage)
    {
        return 1f;
    }

    public virtual void OnTakeDamage(UnitModel actor, DamageInfo dmg, float value)
    {
    }

    public virtual bool TryRabbitTeleport(MapNode node)
    {
        return false;
    }

    public virtual void OnElevatorStuck()
    {
    }

    public virtual void OnSuppressed()
    {
    }

    /// <summary>
    /// After the suppressed state is set. True lets the model carry the creature back to its
    /// room; false means the script has dealt with the body itself.
    /// </summary>
    public virtual bool OnAfterSuppressed()
    {
        return true;
    }

    public virtual void OnChildSuppressed(ChildCreatureModel child)
    {
    }

    /// <summary>
    /// The creature is back in its room after an escape.
    /// </summary>
    public virtual void OnReturn()
    {
        model.ResetQliphothCounter();
    }

    /// <summary>
    /// Makes a child creature of this one next to origin.
    /// </summary>
    public virtual ChildCreatureModel MakeChildCreature(UnitModel origin)
    {
        long id = model.AddChildCreatureModel();
        ChildCreatureModel child = model.GetChildCreatureModel(id);
        child.GetMovableNode().Assign(origin.GetMovableNode());
        return child;
    }
    #endregion

    #region windows
    public virtual bool OnOpenWorkWindow()
    {
        return true;
    }

    public virtual void OnOpenCommandWindow(Button[] buttons)
    {
    }

    public virtual bool OnOpenCollectionWindow()
    {
        return true;
    }

    public virtual bool OnOpenObserveWindow()
    {
        return true;
    }

    public virtual bool OnOverlayIsolateWork()
    {
        return true;
    }

    public virtual void OnSelectMaxObservation(int index)
    {
    }

    public virtual bool HasUniqueMaxObservationFinish()
    {
        return false;
    }

    /// <summary>
    /// Counts one finished research toward a creature with its own maximum observation; true when
    /// the observation is complete.
    /// </summary>
    public virtual bool UniqueMaxObservationFinish(CreatureMaxObserve.Desc desc)
    {
        return false;
    }

    /// <summary>
    /// Text shown in place of the observation cost of a region, if the creature has its own.
    /// </summary>
    public virtual bool HasUniqueCollectionCost(string areaName, out string text)
    {
        text = string.Empty;
        return false;
    }

    /// <summary>
    /// Fills the escape UI's hp slider with the creature's hp; false hides it.
    /// </summary>
    public virtual bool SetHpSlider(Slider slider)
    {
        slider.maxValue = model.maxHp;
        slider.value = model.hp;
        return true;
    }

    public virtual bool SetCastingSlider(Slider castingSlider)
    {
        return false;
    }

    public virtual string GetName()
    {
        return model.metaInfo.GetName();
    }

    public virtual string GetRiskLevel()
    {
        return model.metaInfo.riskLevel;
    }
    #endregion

    #region room sprites
    /// <summary>
    /// Loads the room's escape and special-ability sprites of this creature.
    /// </summary>
    public virtual void RoomSpriteInit()
    {
        Sprite escape = Resources.Load<Sprite>("Sprites/CreatureSprite/Isolate/Escape/" + model.metadataId);
        Sprite skill = Resources.Load<Sprite>("Sprites/CreatureSprite/Isolate/Skill/" + model.metadataId);
        if (escape != null && Unit.room.EscapeFilter != null)
        {
            Unit.room.EscapeFilter.renderSprite = escape;
        }
        if (skill != null && Unit.room.StateFilter != null)
        {
            Unit.room.StateFilter.renderSprite = skill;
        }
    }

    public virtual void RoomSkillSpriteOn()
    {
        Unit.room.StateFilter.Activated = true;
    }

    public void RoomSkillSpriteOff()
    {
        Unit.room.StateFilter.Activated = false;
    }

    public void RoomStateSpriteOn()
    {
        Unit.room.StateFilter.Activated = true;
    }

    public void RoomStateSpriteOff()
    {
        Unit.room.StateFilter.Activated = false;
    }

    public void RoomEscapeSpriteOn()
    {
        Unit.room.EscapeFilter.Activated = true;
    }

    public void RoomEscapeSpriteOff()
    {
        Unit.room.EscapeFilter.Activated = false;
    }
    #endregion

    #region sounds and effects
    private string SoundPath(string key)
    {
        string path;
        if (model.metaInfo.soundTable != null && model.metaInfo.soundTable.TryGetValue(key, out path))
        {
            return path;
        }
        return string.Empty;
    }

    /// <summary>
    /// Plays the sound registered under key in the creature's sound table, once, where it stands.
    /// </summary>
    public virtual SoundEffectPlayer MakeSound(string src)
    {
        return MakeSound(src, 1f);
    }

    public virtual SoundEffectPlayer MakeSound(string src, float volume)
    {
        string path = SoundPath(src);
        if (path == string.Empty)
        {
            return null;
        }
        return SoundEffectPlayer.PlayOnce(path, movable.GetCurrentViewPosition(), volume);
    }

    public virtual SoundEffectPlayer MakeSound(string src, AudioRolloffMode mode)
    {
        SoundEffectPlayer player = MakeSound(src);
        if (player != null)
        {
            player.src.rolloffMode = mode;
        }
        return player;
    }

    /// <summary>
    /// Plays the sound under key on a loop, following the creature, until it is stopped.
    /// </summary>
    public virtual SoundEffectPlayer MakeSoundLoop(string src)
    {
        string path = SoundPath(src);
        if (path == string.Empty || Unit == null)
        {
            return null;
        }
        return SoundEffectPlayer.Play(path, Unit.transform);
    }

    /// <summary>
    /// Plays the sounds under the keys one after another.
    /// </summary>
    public SoundEffectPlayer MakeSoundQueue(params string[] keys)
    {
        List<string> paths = new List<string>();
        foreach (string key in keys)
        {
            string path = SoundPath(key);
            if (path != string.Empty)
            {
                paths.Add(path);
            }
        }
        return SoundEffectPlayer.PlaySequence(movable.GetCurrentViewPosition(), paths.ToArray());
    }

    public GameObject MakeEffectGlobalPos(string src, Vector3 pos)
    {
        GameObject effect = Prefab.LoadPrefab(src);
        if (effect != null)
        {
            effect.transform.position = pos;
        }
        return effect;
    }

    public GameObject MakeEffectAttachedToHead(string src)
    {
        GameObject effect = Prefab.LoadPrefab(src);
        if (effect != null && Unit != null && Unit.animTarget != null)
        {
            effect.transform.SetParent(Unit.animTarget.head.transform, false);
            effect.transform.localPosition = Vector3.zero;
        }
        return effect;
    }

    /// <summary>
    /// An effect at pos that removes itself after length seconds, with an optional sound from
    /// the sound table and a camera recoil of the given strength (0 for none).
    /// </summary>
    public GameObject MakingEffect(string src, float length, string sound, Vector3 pos, int recoil)
    {
        GameObject effect = MakeEffectGlobalPos(src, pos);
        if (effect != null)
        {
            AutoDestroyer destroyer = effect.GetComponent<AutoDestroyer>();
            if (destroyer == null)
            {
                destroyer = effect.AddComponent<AutoDestroyer>();
            }
            destroyer.destroyTime = length;
        }
        if (!string.IsNullOrEmpty(sound))
        {
            MakeSound(sound);
        }
        if (recoil > 0)
        {
            CameraMover.instance.Recoil(recoil);
        }
        return effect;
    }

    public GameObject MakingEffect(string src, float length, string sound, Transform parent, int recoil)
    {
        GameObject effect = MakingEffect(src, length, sound, parent.position, recoil);
        if (effect != null)
        {
            effect.transform.SetParent(parent, true);
        }
        return effect;
    }
    #endregion

    /// <summary>
    /// A countdown driven by fixed updates: TimerRun is true once when the time is up, and the
    /// timer starts over unless it was started to stop after its first run.
    /// </summary>
    public class CreatureTimer
    {
        public float maxTime;
        public float elapsed;
        public bool started;
        private bool _stopAfterRun;

        public CreatureTimer(float maxTime)
        {
            this.maxTime = maxTime;
        }

        public void TimerStart(bool stopAfterRun)
        {
            _stopAfterRun = stopAfterRun;
            elapsed = 0f;
            started = true;
        }

        public bool TimerRun()
        {
            if (!started)
            {
                return false;
            }
            elapsed += Time.deltaTime;
            if (elapsed < maxTime)
            {
                return false;
            }
            elapsed = 0f;
            if (_stopAfterRun)
            {
                started = false;
            }
            return true;
        }
    }

    /// <summary>
    /// A rectangle in world space; Check tells whether a point (the camera, usually) lies in it.
    /// </summary>
    public class SensingModule
    {
        public float minX;
        public float maxX;
        public float minY;
        public float maxY;

        public void Set(float minX, float maxX, float minY, float maxY)
        {
            this.minX = minX;
            this.maxX = maxX;
            this.minY = minY;
            this.maxY = maxY;
        }

        /// <summary>
        /// The rectangle of rect around its position, its size multiplied by scale.
        /// </summary>
        public void Set(RectTransform rect, Vector3 scale)
        {
            float halfWidth = rect.rect.width / 2f * scale.x;
            float halfHeight = rect.rect.height / 2f * scale.y;
            Vector3 pos = rect.position;
            Set(pos.x - halfWidth, pos.x + halfWidth, pos.y - halfHeight, pos.y + halfHeight);
        }

        public bool Check(Vector3 pos)
        {
            return pos.x >= minX && pos.x <= maxX && pos.y >= minY && pos.y <= maxY;
        }
    }

    /// <summary>
    /// The hooks of a tool creature worn by an agent as equipment.
    /// </summary>
    public class KitEquipEventListener
    {
        public virtual void OnViewInit(CreatureUnit unit)
        {
        }

        public virtual void OnUseKit(AgentModel actor)
        {
        }

        public virtual void OnFixedUpdateInKitEquip(AgentModel actor)
        {
        }

        public virtual void OnEnterRoom(AgentModel actor, UseSkill skill)
        {
        }

        public virtual void OnAttack(AgentModel actor, UnitModel target)
        {
        }

        public virtual void OnTakeDamagePhysical(WorkerModel actor, float damage)
        {
        }

        public virtual void OnTakeDamageMental(WorkerModel actor, float damage)
        {
        }

        /// <summary>
        /// The player ordered the agent to give the kit back.
        /// </summary>
        public virtual void OnCommandReleaseKitEquip(AgentModel actor)
        {
        }

        public virtual void OnReleaseKitEquip(AgentModel actor, bool stageEnd)
        {
        }
    }
}
