/*
 * Runs a creature that, while its mood stays bad and no work is in the room, steps skillInterval
 * up every 30 seconds and swaps the room's state sprite to match. At stage four it calls Advent,
 * which repairs missing or invalid targets in apostleList and binds each of the twelve slots into
 * the apostles array. That array is then walked by resurrection, suppression, halting and
 * targeting. The special work reads the same stage to choose between fully restoring the worker
 * and permanently removing them, and the animation script calls back into SkillEffect and
 * SkillExecute to carry it out. OnAdventEventEnd later escapes the creature to the middle of its
 * department's passage, and observed ids are kept in script save data.
 */
using System;
using System.Collections.Generic;
using UnityEngine;


namespace Legacy
{
    public class DeathAngel : CreatureBase
    {
        /// <summary>
        /// Role chosen by InitApostle from the slot index: Melee for 0 to 2 and 10, Ranged for 3 to
        /// 5, Charge for 6 to 9, Betrayer for 11.
        /// </summary>
        public enum ApostleType
        {
            Melee,
            Ranged,
            Charge,
            Betrayer
        }

        /// <summary>
        /// Faction id forced onto the model in OnInit.
        /// </summary>
        public const string factionId = "11";

        /// <summary>
        /// Effect prefab paths for MakeEffectGlobalPos: recover and extinct for the special work
        /// outcome, confess for the betrayer's confession, and the Lucifer explosion at the
        /// creature on a normal suppression.
        /// </summary>
        public const string recoverEffect = "Effect/Creature/DeathAngel/Ray";
        public const string extinctEffect = "Effect/Creature/DeathAngel/AdventLight";
        public const string agentEffect = "Effect/Creature/DeathAngel/AgentExplode";
        public const string apostleEffect = "Effect/Creature/DeathAngel/ApostleExplode";
        public const string deathangelEffect = "Effect/Creature/DeathAngel/LuciferExplode";
        public const string confessEffect = "Effect/Creature/DeathAngel/AngelFall";

        private const string resurrectSound = "creature/deathangel/Lucifer_Advent";
        private const string badworkSound = "creature/deathangel/Choir1";
        private const string goodworkSound = "creature/onebad_good/oneBad_special_sry";
        private const string betrayDead = "creature/deathangel/revive0";
        /// <summary>
        /// Played in order through MakeSoundQueue when the creature is suppressed without a
        /// confession.
        /// </summary>
        private static string[] explodeSounds =
            new string[]
            {"creature/deathangel/Lucifer_yaduafinish_rise",
        "creature/deathangel/Lucifer_deadshout", "creature/deathangel/Lucifer_yaduafinish_poof"};

        /// <summary>
        /// Unique BGM loaded as the last step of Advent.
        /// </summary>
        private const string soundSrc = "Sounds/creature/deathangel/Lucifer_Advent1";

        /// <summary>
        /// Binds one worker to an apostle slot, holding the worker, slot index, role, the
        /// uncontrollable action that drives it, the slot's saved data and the owning creature.
        /// </summary>
        public class Apostle
        {
            public WorkerModel apostle;
            public int index;
            public Uncontrollable_DeathApostle uncon;
            public ApostleType type;
            public DeathAngelApostle origin;
            public DeathAngel angel;

            /// <summary>
            /// Sets the role by index, and for each index but 11 takes control from the worker and
            /// installs the matching uncontrollable action. Index 11 keeps control and only gets
            /// its displayed name replaced. Any index outside 0 to 11 returns after the four fields
            /// above are stored, with no role or action set.
            /// </summary>
            public void InitApostle(WorkerModel target, DeathAngel angel, DeathAngelApostle data, int index)
            {
                apostle = target;
                origin = data;
                this.index = index;
                this.angel = angel;

                switch (index)
                {
                    case 0:
                    case 1:
                    case 2:
                    case 10:
                        {
                            // Only melee slots announce the worker as dead before control is
                            // taken; ranged and charge slots send no notice.
                            if (target is AgentModel)
                                Notice.instance.Send(NoticeName.OnAgentDead, new object[] { target as AgentModel });
                            else if (target is OfficerModel)
                                Notice.instance.Send(NoticeName.OnAgentDead, new object[] { target as OfficerModel });
                            apostle.LoseControl();
                            type = ApostleType.Melee;
                            Uncontrollable_DeathApostleMelee melee = new Uncontrollable_DeathApostleMelee(apostle, angel, index, origin.hairSprite);
                            apostle.SetUncontrollableAction(melee);
                            uncon = melee;
                            break;
                        }
                    case 3:
                    case 4:
                    case 5:
                        {
                            apostle.LoseControl();
                            type = ApostleType.Ranged;
                            Uncontrollable_DeathApostleRanged ranged = new Uncontrollable_DeathApostleRanged(apostle, angel, index, origin.hairSprite);
                            apostle.SetUncontrollableAction(ranged);
                            uncon = ranged;
                            break;
                        }
                    case 6:
                    case 7:
                    case 8:
                    case 9:
                        {
                            apostle.LoseControl();
                            type = ApostleType.Charge;
                            Uncontrollable_DeathApostleCharge charge = new Uncontrollable_DeathApostleCharge(apostle, angel, index, origin.hairSprite);
                            apostle.SetUncontrollableAction(charge);
                            uncon = charge;
                            break;
                        }
                    case 11:
                        {
                            type = ApostleType.Betrayer;
                            ((apostle.GetWorkerUnit()) as AgentUnit).ui.Name.text = origin.name.GetName();
                            break;
                        }
                    default:
                        {
                            return;
                        }
                }

                // Slots 0 and 10 are flagged as guards of the angel, and the other slots with an
                // action are cleared. Slot 11 has no uncontrollable action, so it is left out.
                if (index == 0 || index == 10)
                {
                    (apostle.unconAction as Uncontrollable_DeathApostle).SetGuardAngel(true);
                }
                else if (index != 11)
                {
                    (apostle.unconAction as Uncontrollable_DeathApostle).SetGuardAngel(false);
                }
            }
        }

        /// <summary>
        /// The unit's animation target cast with as, so any other script type yields null.
        /// </summary>
        public DeathAngelAnim animScript { get { return Unit.animTarget as DeathAngelAnim; } }

        /// <summary>
        /// Set when the confess timer runs out. OnSuppressed reads it to play the betrayal sound
        /// instead of the explosion sounds and effect.
        /// </summary>
        private bool isConfess;

        /// <summary>
        /// Source of apostle descriptions; GetApostleData and GetApostleDataRefined need
        /// SetPlagueDoctorScript to have been called first.
        /// </summary>
        private PlagueDoctor doctor;

        /// <summary>
        /// Max-observation description ids already counted, saved under the observe key. Three
        /// distinct ids finish the observation.
        /// </summary>
        List<int> observedId = new List<int>();

        #region Skills
        private UnityEngine.GameObject currentEffect;

        /// <summary>
        /// Mood sprites loaded in RoomSpriteInit and picked by the skillInterval setter.
        /// </summary>
        private UnityEngine.Sprite normalState, goodState, badState;
        #endregion

        #region NamingHandicap
        /// <summary>
        /// One entry per slot, filled by Advent. Entries stay null until then, which is why most
        /// loops skip nulls. GetIudas reads the last entry.
        /// </summary>
        Apostle[] apostles = new Apostle[12];

        /// <summary>
        /// Skill id that routes work to SpecialWorkProcess and that GetSpecialSkill offers.
        /// </summary>
        const long specialSkillId = 100015;
        /// <summary>
        /// Seconds per countdown stage. Stage 1 starts on the first bad tick, and stages 2, 3 and 4
        /// follow after 30, 60 and 90 seconds, so Advent fires 90 seconds after counting begins.
        /// </summary>
        const float skillIntervalTime = 30f;
        /// <summary>
        /// Passed to Prob at stage 2; a true result picks Recover, otherwise Extinction.
        /// </summary>
        const int deadOrAliveProb = 50;
        const int apostleCount = 12;
        Timer skillIntervalTimer = new Timer();
        /// <summary>
        /// Started by OnConfess; when it runs out, OnFixedUpdate sets isConfess and deals a large R
        /// hit to the creature.
        /// </summary>
        Timer confessTimer = new Timer();
        /// <summary>
        /// Started in Teleport; UniqueEscape restarts it and resurrects the apostles each time it
        /// runs out.
        /// </summary>
        Timer resurrectTimer = new Timer();
        const float resurrectTime = 90f;
        /// <summary>
        /// Seconds between the confess effect and the creature's self-damage.
        /// </summary>
        const float iudasDelay = 5f;
        #endregion
        #region Script
        /// <summary>
        /// Looked up once from the object tagged SefiraMapLayer and then cached. Advent turns the
        /// passage overlay shader on and OnReturn turns it off.
        /// </summary>
        PassageObject sefiraPassage
        {
            get
            {
                if (_sefiraPassage == null)
                {
                    _sefiraPassage = UnityEngine.GameObject.FindGameObjectWithTag("SefiraMapLayer").GetComponent<SefiraMapLayer>().GetPassageObject(model.sefira.sefiraPassage);
                }

                return _sefiraPassage;
            }
        }

        PassageObject _sefiraPassage;

        /// <summary>
        /// Per-slot apostle data from SetApostleList. Advent indexes it from 11 down to 0 and
        /// treats the last entry as the betrayer, so it needs at least twelve entries. With exactly
        /// twelve, the betrayer is index 11.
        /// </summary>
        public List<DeathAngelApostle> apostleList;

        /// <summary>
        /// Chosen by Escape and consumed by Teleport, which clears it.
        /// </summary>
        MapNode teleportTarget;

        /// <summary>
        /// The farthest neighbours of the teleport node on each side, or the node itself when a
        /// side has none.
        /// </summary>
        MapNode _left;
        MapNode _right;

        bool _isEscaped;
        /// <summary>
        /// Blocks a repeat Advent, freezes the state sprite and stops the bad-mood countdown until
        /// OnHaltEffect clears it.
        /// </summary>
        bool isAdvented;

        /// <summary>
        /// Set by DoctorAdvent. OnViewInit then faces the creature right and runs Advent(true),
        /// while OnFixedUpdate clears the flag and skips one tick.
        /// </summary>
        bool docAdventCall;

        public MapNode Left { get { return _left; } set { _left = value; } }
        public MapNode Right { get { return _right; } set { _right = value; } }
        private bool isEscaped { get { return _isEscaped; } set { _isEscaped = value; } }
        #endregion

        int _skillInterval;
        /// <summary>
        /// Countdown stage: 0 idle, 1 to 3 counting, 4 advent reached. The value is stored before
        /// the early returns, so work selection still sees it with no unit or after advent.
        /// Otherwise 0 shows the good sprite with the state sprite off, 1, 2 and 3 show good,
        /// normal and bad with it on, and 4 turns it off. Other values are only stored.
        /// </summary>
        private int skillInterval
        {
            get { return _skillInterval; }
            set
            {
                _skillInterval = value;


                if (Unit == null)
                    return;
                if (isAdvented)
                    return;
                switch (value)
                {
                    case 0:
                        {
                            Unit.room.StateFilter.renderSprite = goodState;
                            RoomStateSpriteOff();
                            break;
                        }
                    case 1:
                        {
                            Unit.room.StateFilter.renderSprite = goodState;
                            RoomStateSpriteOn();
                            break;
                        }
                    case 2:
                        {
                            Unit.room.StateFilter.renderSprite = normalState;
                            RoomStateSpriteOn();
                            break;
                        }
                    case 3:
                        {
                            Unit.room.StateFilter.renderSprite = badState;
                            RoomStateSpriteOn();
                            break;
                        }
                    case 4:
                        RoomStateSpriteOff();
                        break;
                }
                Debug.Log(_skillInterval);
            }
        }

        /// <summary>
        /// Clears the stage, the pending teleport and the confession. It is called on init, stage
        /// start and release, view init, suppression and return.
        /// </summary>
        public override void ParamInit()
        {
            skillInterval = 0;
            teleportTarget = null;
            isConfess = false;
        }

        public override void OnInit()
        {
            model.SetFactionForcely(factionId);
            isEscaped = false;
            isAdvented = false;
            ParamInit();
        }

        public override void OnStageStart()
        {
            isEscaped = false;
            isAdvented = false;
            ParamInit();
        }

        public override void OnStageRelease()
        {
            isEscaped = false;
            isAdvented = false;
            ParamInit();
        }

        /// <summary>
        /// If the view is rebuilt after an advent, apostle agents are killed and halt cleanup runs
        /// first. Clearing isEscaped here and isAdvented in OnHaltEffect lets a pending doctor call
        /// pass Advent's guards. That call runs after apostle worker data has been reloaded.
        /// </summary>
        public override void OnViewInit(CreatureUnit unit)
        {
            isEscaped = false;
            if (isAdvented)
            {
                OnHaltKill();
                OnHaltEffect();
            }
            if (docAdventCall)
            {
                model.GetMovableNode().SetDirection(UnitDirection.RIGHT);
            }
            unit.TempUpdateViewPos();
            ParamInit();
            // Without a set list an empty one is created, so the reload loop runs zero times.
            if (apostleList == null)
            {
                apostleList = new List<DeathAngelApostle>();
            }
            animScript.SetScript(this);
            foreach (DeathAngelApostle apostle in apostleList)
            {
                apostle.LoadWorkerData();
            }
            if (docAdventCall)
            {
                Advent(true);
            }
        }

        /// <summary>
        /// Storing the work in progress pauses the bad-mood countdown until OnReleaseWork clears
        /// it.
        /// </summary>
        public override void OnEnterRoom(UseSkill skill)
        {
            base.OnEnterRoom(skill);
            currentSkill = skill;
            if (skill.skillTypeInfo.id == specialSkillId)
            {
                SpecialWorkProcess(skill);
            }
        }

        UseSkill currentSkill;

        bool currentExtinct;
        /// <summary>
        /// If an effect reference remains when work ends and extinction was chosen, the worker is
        /// removed the same way SkillExecute does it. Then the effect is destroyed and the work
        /// cleared, so the countdown can resume.
        /// </summary>
        public override void OnReleaseWork(UseSkill skill)
        {
            base.OnReleaseWork(skill);
            if (currentEffect != null)
            {
                if (currentExtinct)
                {
                    skill.agent.LoseControl();
                    skill.agent.OnDie();
                    skill.agent.GetUnit().gameObject.SetActive(false);
                    DeletePermanetly(skill.agent);
                    currentExtinct = false;
                }
                UnityEngine.Object.Destroy(currentEffect);
            }
            currentSkill = null;

        }

        /// <summary>
        /// The confess timer runs on every tick, even after advent. The countdown below runs only
        /// when there is no pending doctor call, no advent and no escape.
        /// </summary>
        public override void OnFixedUpdate(CreatureModel creature)
        {
            if (creature.Unit.transform.localScale.x < 0)
            {
            }
            if (confessTimer.started)
            {
                if (confessTimer.RunTimer())
                {
                    isConfess = true;
                    model.TakeDamage(new DamageInfo(RwbpType.R, 10000));
                }
            }
            // A doctor-triggered advent costs one skipped tick; the flag is cleared so the next
            // tick proceeds.
            if (docAdventCall)
            {
                docAdventCall = false;
                return;
            }
            if (isAdvented)
            {
                return;
            }

            if (!isEscaped)
            {
                // Counting needs no work in the room and a BAD mood. On any other tick the timer
                // stops, and the stage drops to 0 unless it reached 4.
                if (currentSkill == null && model.GetFeelingState() == CreatureFeelingState.BAD)
                {
                    if (!skillIntervalTimer.started)
                    {
                        skillInterval = 1;
                        skillIntervalTimer.StartTimer(skillIntervalTime);
                    }
                    else
                    {
                        if (skillIntervalTimer.RunTimer())
                        {
                            skillInterval++;
                            // Stage 4 calls Advent without the betrayal flag, and the timer is not
                            // restarted afterwards.
                            if (skillInterval == 4)
                            {
                                Advent(false);
                            }
                            else
                            {
                                skillIntervalTimer.StartTimer(skillIntervalTime);
                            }
                        }
                    }
                }
                else
                {
                    if (skillIntervalTimer.started)
                    {
                        skillIntervalTimer.StopTimer();
                        if (skillInterval != 4)
                        {
                            skillInterval = 0;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Loads the escape, skill and three mood sprites by metadata id from Resources. The mood
        /// sprites are stored before the try block, and the state filter ends on the good sprite
        /// whatever else loaded. Exceptions inside the block are caught and dropped.
        /// </summary>
        public override void RoomSpriteInit()
        {
            var EscapeSprite = Resources.Load<Sprite>("Sprites/CreatureSprite/Isolate/Escape/" + model.metadataId);
            var SKillSprite = Resources.Load<Sprite>("Sprites/CreatureSprite/Isolate/Skill/" + model.metadataId);

            var bad = Resources.Load<Sprite>("Sprites/CreatureSprite/Isolate/State/" + model.metadataId + "/bad");
            var normal = Resources.Load<Sprite>("Sprites/CreatureSprite/Isolate/State/" + model.metadataId + "/normal");
            var good = Resources.Load<Sprite>("Sprites/CreatureSprite/Isolate/State/" + model.metadataId + "/good");

            badState = bad;
            normalState = normal;
            goodState = good;
            try
            {
                if (EscapeSprite != null)
                    this.Unit.room.EscapeFilter.renderSprite = EscapeSprite;
                if (SKillSprite != null)
                    this.Unit.room.StateFilter.renderSprite = SKillSprite;

                this.Unit.room.StateFilter.renderSprite = good;
            }
            catch (System.Exception e) { }
        }

        /// <summary>
        /// Registers this creature for the agent's animation messages, then picks the outcome from
        /// the stage: 0 or 1 recover, 2 a Prob roll, 3 extinction. GetSpecialSkill only offers the
        /// skill at stages 1 to 3, and other values set nothing here.
        /// </summary>
        private void SpecialWorkProcess(UseSkill skill)
        {
            skill.agent.animationMessageRecevied = this;
            switch (skillInterval)
            {
                case 0:
                case 1:
                    Recover(skill.agent);
                    break;
                case 2:
                    if (Prob(deadOrAliveProb))
                        Recover(skill.agent);
                    else
                        Extinction(skill.agent);
                    break;
                case 3:
                    Extinction(skill.agent);
                    break;
            }
        }

        /// <summary>
        /// Only records the outcome and the agent. The animation later calls SkillEffect and
        /// SkillExecute, which read currentExtinct and currentAgent.
        /// </summary>
        void Recover(AgentModel worker)
        {
            Debug.Log(worker.name + "recovered");
            animScript.isExtinct = false;
            animScript.currentAgent = worker;
            currentExtinct = false;

        }
        void Extinction(AgentModel worker)
        {
            Debug.Log(worker.name + "extincted");
            animScript.isExtinct = true;
            animScript.currentAgent = worker;
            currentExtinct = true;
        }

        /// <summary>
        /// Animation event 0 asks for the recover effect and event 1 for the extinct effect. The
        /// branch that does not match the chosen outcome returns, so only the chosen effect and
        /// sound play. The effect is kept so SkillExecute or OnReleaseWork can destroy it.
        /// </summary>
        public void SkillEffect(AgentModel target, bool extinct)
        {
            if (extinct)
            {
                if (!currentExtinct)
                    return;
                Debug.Log("ext effect");
                currentEffect = MakeEffectGlobalPos(extinctEffect, target.GetCurrentViewPosition());
                MakeSound(badworkSound);
            }
            else
            {
                if (currentExtinct)
                    return;
                Debug.Log("REcover effect");
                currentEffect = MakeEffectGlobalPos(recoverEffect, target.GetCurrentViewPosition());
                MakeSound(goodworkSound);
            }


        }

        /// <summary>
        /// Animation event 2. Extinction takes control, kills the agent, hides its unit and queues
        /// it for permanent deletion, then clears the flag so OnReleaseWork does not repeat this.
        /// Recovery refills health and mental to their maximum.
        /// </summary>
        public void SkillExecute(AgentModel target)
        {

            if (currentEffect != null)
                UnityEngine.Object.Destroy(currentEffect);
            if (currentExtinct)
            {
                target.LoseControl();
                target.OnDie();
                target.GetUnit().gameObject.SetActive(false);
                DeletePermanetly(target);
                currentExtinct = false;
            }
            else
            {
                target.RecoverHP(target.maxHp);
                target.RecoverMental(target.maxMental);
            }
        }


        /// <summary>
        /// Returns null at stage 0 and at stage 4 or above.
        /// </summary>
        public override SkillTypeInfo GetSpecialSkill()
        {
            if (skillInterval >= 1 && skillInterval < 4)
            {
                return SkillTypeList.instance.GetData(specialSkillId);
            }
            return null;
        }

        /// <summary>
        /// Replaces the list and saves script data at once.
        /// </summary>
        public void SetApostleList(List<DeathAngelApostle> apostle)
        {
            apostleList = apostle;
            Debug.Log("Death Angel Apostle List Loaded" + apostle.Count);
            SaveScriptData();
        }

        /// <summary>
        /// Only raises the flag; the advent itself runs in OnViewInit.
        /// </summary>
        public void DoctorAdvent()
        {
            docAdventCall = true;
        }

        /// <summary>
        /// Plays the sound, then asks each slot's uncontrollable action to resurrect. Null slots
        /// are skipped, as are slots without an action, which InitApostle leaves for index 11.
        /// </summary>
        public void ResurrectApostles()
        {
            MakeSound(resurrectSound, AudioRolloffMode.Linear);
            foreach(Apostle apostle in apostles)
            {
                if (apostle == null)
                    continue;
                if (apostle.uncon != null)
                    apostle.uncon.OnResurrect();
            }
        }

        /// <summary>
        /// Returns if already advented or escaped. Otherwise it takes energy, swaps the room
        /// sprites, marks the escape and turns on the passage overlay. It then repairs targets,
        /// binds the slots and loads the unique BGM.
        /// </summary>
        public void Advent(bool isBet)
        {
            if (isAdvented)
                return;
            if (isEscaped)
                return;
            docAdventCall = false;
            isAdvented = true;
            EnergyModel.instance.SubEnergy(443556);
            Unit.TempUpdateViewPos();
            RoomStateSpriteOff();
            RoomEscapeSpriteOn();
            isEscaped = true;
            sefiraPassage.OverlayShaderActivate(true);
            sefiraPassage.SetOverlayShaderAlpha(1);
            List<WorkerModel> possibleList = null;
            int replaceCount = 0;
            // A slot needs a replacement when its target is missing, dead, an inactive agent, or
            // an officer on the betrayer slot.
            foreach (DeathAngelApostle apostle in apostleList)
            {
                if (apostle.adventTarget == null)
                {
                    apostle.replaceTarget = true;
                    replaceCount++;
                    continue;
                }
                else
                {
                    if (apostle.adventTarget.IsDead())
                    {
                        replaceCount++;
                        apostle.replaceTarget = true;
                        continue;
                    }
                    else if (apostle.adventTarget is AgentModel)
                    {
                        if (!(apostle.adventTarget as AgentModel).activated)
                        {
                            replaceCount++;
                            apostle.replaceTarget = true;
                            continue;
                        }
                    }
                    else if (apostle.isBetrayer && apostle.adventTarget is OfficerModel)
                    {
                        replaceCount++;
                        apostle.replaceTarget = true;
                    }
                }
            }
            // Replacements come in one batch sized by the count. The betrayer, the last list
            // entry, takes the first agent in the batch, which is removed from the pool. The count
            // drops by one even when no agent is found; in that case an error is logged and the
            // betrayer stays flagged, so it still takes a pool entry below.
            if (replaceCount != 0)
            {
                possibleList = DeathAngelApostle.FindOtherTarget(replaceCount);
                var iudasData = apostleList[apostleList.Count - 1];

                if (iudasData.replaceTarget == true)
                {
                    foreach (WorkerModel target in possibleList)
                    {
                        if (target is AgentModel)
                        {
                            iudasData.adventTarget = target;
                            iudasData.replaceTarget = false;
                            break;
                        }
                    }
                    if(iudasData.replaceTarget)
                    {
                        UnityEngine.Debug.LogError("Cannot find target agent model");
                    }
                    else
                    {
                        possibleList.Remove(iudasData.adventTarget);
                    }
                    replaceCount--;
                }
            }
            // Flagged slots take pool entries in list order. For example, with slots 2 and 7
            // flagged and the betrayer already served, slot 2 gets possibleList[0] and slot 7 gets
            // possibleList[1].
            if (replaceCount != 0)
            {
                int newIndex = 0;
                foreach(DeathAngelApostle apostle in apostleList)
                {
                    if (apostle.replaceTarget)
                    {
                        apostle.adventTarget = possibleList[newIndex];
                        newIndex++;
                    }
                }
            }
            // Slots are bound from the betrayer down to slot 0, and each returned Apostle
            // overwrites its array entry.
            for (int i = 11; i >= 0; i--)
            {
                DeathAngelApostle data = apostleList[i];
                Apostle target = data.Advent(this, i);
                apostles[i] = null;
                apostles[i] = target;
                Debug.Log(data.adventTarget.name + " " + i);
            }
            BgmManager.instance.LoadUniqueBgm(soundSrc);
        }

        public PassageObjectModel GetCurrentPassage()
        {
            return model.GetMovableNode().GetPassage();
        }

        /// <summary>
        /// Slot 11; null before Advent.
        /// </summary>
        public Apostle GetIudas()
        {
            return apostles[apostles.Length - 1];
        }

        /// <summary>
        /// Shows the fall effect at the creature and starts the delay, after which OnFixedUpdate
        /// makes the creature hit itself.
        /// </summary>
        public void OnConfess()
        {
            MakeEffectGlobalPos(confessEffect, model.GetCurrentViewPosition());
            confessTimer.StartTimer(iudasDelay);
        }

        /// <summary>
        /// Undoes the escape UI: the siren sprite, escape room sprite, play-speed block set in
        /// OnAdventEventEnd, camera lock and energy fill block. isAdvented is cleared before the
        /// stage reset so the setter does not return early and the state sprite is refreshed.
        /// </summary>
        public void OnHaltEffect()
        {
            UIEffectManager.instance.ReturnSirenSprite();
            RoomEscapeSpriteOff();
            PlaySpeedSettingUI.instance.BlockImageSetActivate(false);
            PlaySpeedSettingUI.instance.ClearBlockEvent();
            PlaySpeedSettingUI.instance.ReleaseSetting(this);
            if (!CameraMover.instance.IsMovable())
            {
                CameraMover.instance.ReleaseMove();
                CameraMover.instance.DeRegistration();
            }
            EnergyModel.instance.fillBlock = false;
            isAdvented = false;
            isConfess = false;
            skillInterval = 0;
        }

        /// <summary>
        /// Only after advent. Kills each bound worker that is an agent and leaves officers and
        /// empty slots alone.
        /// </summary>
        public void OnHaltKill()
        {
            if (isAdvented)
            {
                foreach (Apostle apostle in apostles)
                {
                    if (apostle == null)
                        continue;
                    else if (apostle.apostle == null)
                        continue;
                    else if (apostle.apostle is AgentModel)
                        apostle.apostle.OnDie();
                }
            }
        }

        /// <summary>
        /// A normal suppression plays the explosion sounds and a rise-and-poof sequence at each
        /// apostle with an action, while a confession plays only the betrayal sound. Both paths
        /// force each acting apostle to die, mark the model suppressed and strip the betrayer's
        /// buff and invincibility before a 1000 R hit. Halt cleanup runs last.
        /// </summary>
        public override void OnSuppressed()
        {
            if (isConfess)
            {
                MakeSound(betrayDead);
            }
            else
            {
                MakeSoundQueue(explodeSounds);
                foreach (Apostle apostle in apostles)
                {
                    if (apostle == null)
                        continue;
                    if (apostle.uncon == null)
                        continue;
                    Vector3 pos = apostle.uncon.Model.GetCurrentViewPosition();
                    SoundEffectPlayer.PlaySequence(pos, "creature/deathangel/Lucifer_yaduafinish_rise", "creature/deathangel/Lucifer_yaduafinish_poof");
                }
            }
            Debug.Log("Sprite Change Needed for state filter");
            Debug.Log("DeathAngel Fallen");
            foreach (Apostle apostle in apostles)
            {
                if (apostle == null)
                    continue;
                if (apostle.uncon != null)
                {
                    Debug.Log("Forcely die" + apostle.index);
                    apostle.uncon.ForcelyDie();
                }
            }
            model.state = CreatureState.SUPPRESSED;
            // isAdvented is still true here, so this reset stores stage 0 without touching the
            // sprite; OnHaltEffect refreshes it later.
            ParamInit();
            if (!isConfess)
            {
                var pos = model.GetCurrentViewPosition();
                // The explosion effect is raised one unit above the creature's view position.
                pos.y += 1;
                MakeEffectGlobalPos(deathangelEffect, pos);
            }

            isConfess = false;
            var judas = GetIudas().apostle;
            if (judas.HasUnitBuf(UnitBufType.DEATH_ANGEL_BETRAYER))
                judas.RemoveUnitBuf(judas.GetUnitBufByType(UnitBufType.DEATH_ANGEL_BETRAYER));
            judas.SetInvincible(false);
            judas.TakeDamage(new DamageInfo(RwbpType.R, 1000));
            OnHaltEffect();
        }

        public void AfterTeleport()
        {
        }

        /// <summary>
        /// Each time the running resurrection timer expires, it is restarted for another 90 seconds
        /// and all apostles are resurrected.
        /// </summary>
        public override void UniqueEscape()
        {
            if (resurrectTimer.started && resurrectTimer.RunTimer())
            {
                resurrectTimer.StartTimer(resurrectTime);
                ResurrectApostles();
            }
        }

        /// <summary>
        /// Switches to the angel siren, escapes the model, swaps the room sprites and teleports to
        /// the middle node of the department's passage. For example, both 7 and 6 nodes pick
        /// nodes[3].
        /// </summary>
        public override void Escape()
        {
            UIEffectManager.instance.ChagneSirenSprite(animScript.angelSiren);
            UIEffectManager.instance.StartSiren();
            model.Escape();
            RoomStateSpriteOff();
            RoomEscapeSpriteOn();
            Sefira sefira = model.sefira;
            MapNode[] nodes = sefira.sefiraPassage.GetNodeList();
            teleportTarget = nodes[nodes.Length / 2];
            Teleport();
        }

        /// <summary>
        /// Returns null for an index out of range or a slot not yet bound.
        /// </summary>
        public Apostle GetApostleObject(int index)
        {
            if (apostles.Length > index && index >= 0)
                return apostles[index];
            return null;
        }

        public DeathAngelApostle GetApostle(int index)
        {
            if (index < 0 || index >= apostleList.Count) return null;
            return apostleList[index];
        }

        /// <summary>
        /// Moves onto teleportTarget and its passage. Among its neighbours it keeps the leftmost on
        /// the left and the rightmost on the right, where a neighbour with equal x counts as right.
        /// For example, neighbours at x 2, 5 and 9 around a node at x 6 give Left 2 and Right 9. It
        /// then starts the resurrection timer and tells each apostle agent's department that the
        /// agent cannot be controlled.
        /// </summary>
        void Teleport()
        {
            if (teleportTarget == null)
                return;
            var movable = model.GetMovableNode();
            movable.SetCurrentNode(teleportTarget);
            movable.currentPassage = teleportTarget.GetAttachedPassage();
            UnityEngine.Debug.Log("내가여기 강림했노라 :" + teleportTarget.GetId());
            MapEdge[] edges = teleportTarget.GetEdges();
            MapNode firstLeft = null, firstRight = null;
            foreach (MapEdge edge in edges)
            {
                MapNode target = edge.node1 == teleportTarget ? edge.node2 : edge.node1;
                Vector3 targetPos = target.GetPosition();
                if (targetPos.x < teleportTarget.GetPosition().x) //Left
                {
                    if (firstLeft == null)
                        firstLeft = target;
                    else
                    {
                        Vector3 firstPoss = target.GetPosition();
                        if (firstPoss.x < firstLeft.GetPosition().x)
                        {
                            firstLeft = target;
                        }
                    }
                }
                else
                {
                    if (firstRight == null)
                        firstRight = target;
                    else
                    {
                        Vector3 firstPoss = target.GetPosition();
                        if (firstPoss.x > firstRight.GetPosition().x)
                        {
                            firstRight = target;
                        }
                    }
                }
            }
            if (firstLeft == null)
            {
                firstLeft = teleportTarget;
            }
            if (firstRight == null)
            {
                firstRight = teleportTarget;
            }
            resurrectTimer.StartTimer(resurrectTime);
            teleportTarget = null;
            foreach(Apostle apostle in apostles)
            {
                if (apostle.apostle is AgentModel)
                {
                    Sefira sefira = apostle.apostle.GetCurrentSefira();
                    sefira.OnAgentCannotControll(apostle.apostle as AgentModel);
                }
            }
            Left = firstLeft;
            Right = firstRight;
        }

        public MapNode GetCurrentNode()
        {
            return model.GetMovableNode().GetCurrentNode();
        }

        /// <summary>
        /// Lets the BGM recover, resets the parameters and turns off the overlay that Advent turned
        /// on.
        /// </summary>
        public override void OnReturn()
        {
            base.OnReturn();
            BgmManager.instance.canRecover = true;
            ParamInit();
            sefiraPassage.OverlayShaderActivate(false);
        }

        /// <summary>
        /// Marks the agent's name as not in use, hides the agent from the UI and queues it for
        /// permanent deletion.
        /// </summary>
        public static void DeletePermanetly(AgentModel agent)
        {
            agent._agentName.SetUseState(false);
            agent.uiActivated = false;
            AgentManager.instance.AddPermantelyDeleteAgent(agent);
        }
        /// <summary>
        /// Same as DeletePermanetly, but uiActivated is left untouched.
        /// </summary>
        public static void AddDeletedPermanetly(AgentModel agent)
        {
            agent._agentName.SetUseState(false);
            AgentManager.instance.AddPermantelyDeleteAgent(agent);
        }
        #region Save&Load

        public override bool HasScriptSaveData()
        {
            return true;
        }

        public override Dictionary<string, object> GetSaveData()
        {
            Dictionary<string, object> res = new Dictionary<string, object>();
            // The list itself is stored under observe.
            res.Add("observe", observedId);
            return res;
        }

        /// <summary>
        /// Clears the list, then the out value of TryGetValue replaces the list reference.
        /// </summary>
        public override void LoadData(Dictionary<string, object> dic)
        {
            observedId.Clear();
            if (GameUtil.TryGetValue<List<int>>(dic, "observe", out observedId))
            {
                Debug.Log("observed Id Count " + observedId.Count);
            }
        }
        #endregion

        public void SetPlagueDoctorScript(PlagueDoctor doc)
        {
            doctor = doc;
        }

        /// <summary>
        /// Descriptions come from the doctor script, so SetPlagueDoctorScript must run first.
        /// </summary>
        public CreatureStaticData.ParameterData GetApostleData(int targetindex)
        {
            return doctor.GetApostleDesc(targetindex);
        }

        public string GetApostleDataRefined(int index)
        {
            Debug.Log("GetApostleDataRefined + " + index);
            return doctor.GetApostleDescRefined(GetApostleData(index));
        }

        /// <summary>
        /// Ends the advent sequence. It adds emergency score, stops BGM recovery until OnReturn and
        /// restores the UI. It forces play and blocks speed changes with BlockUI as the handler,
        /// releases the camera and then escapes.
        /// </summary>
        public void OnAdventEventEnd()
        {
            PlayerModel.emergencyController.AddScore(300f);
            BgmManager.instance.canRecover = false;
            Notice.instance.Send(NoticeName.TurnOnUI, new object[] { });
            PlaySpeedSettingUI.instance.ForcelyPlay();
            PlaySpeedSettingUI.instance.BlockImageSetActivate(true);
            PlaySpeedSettingUI.instance.SetBlockEvent(new PlaySpeedSettingUI.BlockedUIEvent(this.BlockUI));
            PlaySpeedSettingUI.instance.BlockSetting(this);
            PlaySpeedSettingUI.instance.OnResume(PAUSECALL.INGAMEEFFECT);
            CameraMover.instance.ReleaseMove();
            CameraMover.instance.DeRegistration();
            Debug.Log("Escape");
            Escape();
        }


        /// <summary>
        /// Shows the block message for the index, with the description from GetBlockData.
        /// </summary>
        public void BlockUI(int index)
        {
            animScript.BlockUI(index, GetBlockData(index).desc);
        }

        /// <summary>
        /// Indexes 0 and 1 map to parameters 0 and 1. Index 2 picks parameter 2 or 3, since the int
        /// form of Random.Range excludes its upper bound. Other indexes give null.
        /// </summary>
        public CreatureStaticData.ParameterData GetBlockData(int index)
        {
            var data = model.metaInfo.creatureStaticData;
            CreatureStaticData.ParameterData blockdata = null;
            switch (index)
            {
                case 0:
                    blockdata = data.GetParam(index);
                    break;
                case 1:
                    blockdata = data.GetParam(index);
                    break;
                case 2:
                    List<CreatureStaticData.ParameterData> dataList = new List<CreatureStaticData.ParameterData>();
                    dataList.Add(data.GetParam(2));
                    dataList.Add(data.GetParam(3));
                    blockdata = dataList[UnityEngine.Random.Range(0, dataList.Count)];
                    break;
            }

            return blockdata;
        }

        /// <summary>
        /// Passes the event number to the animation script, which maps 0, 1 and 2 to the recover
        /// effect, the extinct effect and execution.
        /// </summary>
        public override void AgentAnimCalled(int i, WorkerModel actor)
        {
            animScript.OnCalled(i);
        }

        /// <summary>
        /// Lists apostles that are living, not invincible and have an uncontrollable action. The
        /// creature itself is added only when it is both advented and escaped.
        /// </summary>
        public override UnitModel[] GetRealTargets()
        {
            List<UnitModel> units = new List<UnitModel>();
            foreach (var apo in apostles)
            {
                if (apo != null && apo.apostle != null && !apo.apostle.IsDead() && apo.uncon != null && !apo.apostle.invincible)
                {
                    units.Add(apo.apostle);
                }
            }
            if (isAdvented && isEscaped)
            {
                units.Add(model);
            }
            return units.ToArray();
        }                        

        public override bool HasUniqueFaction()
        {
            return true;
        }

        public override bool HasUniqueMaxObservationFinish()
        {
            return true;
        }

        /// <summary>
        /// Counts distinct description ids. A repeat returns false, and only the add that brings
        /// the total to exactly three returns true. For example, ids 4, 4, 7, 9 give false, false,
        /// false, true.
        /// </summary>
        public override bool UniqueMaxObservationFinish(CreatureMaxObserve.Desc desc)
        {
            if (observedId.Contains(desc.id))
                return false;

            observedId.Add(desc.id);
            if (observedId.Count == 3)
            {
                return true;
            }
            return false;
        }
    }
}
