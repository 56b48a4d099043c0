/*
 * Controls one apostle, a child creature linked to a DeathAngel through SetAngel. UniqueEscape
 * plays periodic whispers and calls Execution; once OnAdventEnd has set CanExecute, Execution
 * attacks hostile units sharing the passage, or wanders while idle and off attack delay. Lethal
 * damage leaves the apostle at 1 hp in an invincible downed state. Resurrect then refills its hp
 * over two seconds in OnFixedUpdate and calls Escape. Guardian apostles stay tied to the angel's
 * passage, and OnDeathAngelSuppressed halts all behaviour until Escape or ReEscaped clears the
 * suppression.
 */
using System;
using System.Collections.Generic;
using Spine;
using UnityEngine;
namespace WhiteNightSpace
{
    public class DeathAngelApostle : CreatureBase
    {
        public const float GuardianSpeedFactor = 1.2f;
        public const float GuardianSpeedFactorInv = 0.8f;
        /// <summary>
        /// Started by OnAttackEnd and advanced in Execution; while it runs, no new attack or idle
        /// move begins.
        /// </summary>
        public Timer AttackDelayTimer = new Timer();
        public float CurrentAttackDelay = 2f;
        public const string Advent_Choir = "creature/deathangel/Choir1";
        public const string Advent_Whisper = "creature/deathangel/Lucifer_Apostle_Whisper";
        /// <summary>
        /// Whisper interval timer, restarted with a fresh random delay from _whispFreq each time it
        /// fires.
        /// </summary>
        private Timer _whispTimer = new Timer();
        private MinMax _whispFreq = new MinMax(20, 30);
        /// <summary>
        /// Drives the two-second revival started by Resurrect and read in OnFixedUpdate.
        /// </summary>
        public UnscaledTimer _recoverTimer = new UnscaledTimer();
        private DeathAngelApostleAnim _animScript;
        public DeathAngelApostleAnim AnimScript { get { return _animScript; } }
        public ApostleType apostleType;
        public ApostleStatType statType;
        private ApostleState _state;
        public ApostleState State
        {
            get
            {
                return _state;
            }
            set
            {
                _state = value;
            }
        }
        public ChildCreatureModel Model { get
            {
                return model as ChildCreatureModel;
            }
        }
        public bool MoveOnAttackDelay;
        public ApostleData data;
        /// <summary>
        /// Set once a name lookup fails, so GetName stops retrying and falls back to data.Name.
        /// </summary>
        bool _nameLoadFailed = false;
        public int Index;
        AgentName _name;
        DeathAngel _angel;
        public DeathAngel Angel { get { return _angel; } }

        /// <summary>
        /// Invincible marks the downed state between OnPrevSupressed and the end of revival;
        /// suppressed is set by OnDeathAngelSuppressed and cleared by Escape or ReEscaped.
        /// </summary>
        bool _isInvincible;
        bool _isSuprressed;
        public bool IsInvincible { get { return _isInvincible; }
            private set
            {
                _isInvincible = value;
            }
        }
        public bool IsSuprressed { get { return _isSuprressed; }
            private set
            {
                _isSuprressed = value;
            }
        }
        /// <summary>
        /// False until OnAdventEnd, and cleared again by Resurrect and OnDeathAngelSuppressed;
        /// Execution does nothing while it is false.
        /// </summary>
        public bool CanExecute = false;
        public override void OnViewInit(CreatureUnit unit)
        {
            // Forces WAW risk and starts the first whisper countdown as soon as the view exists.
            Model.RiskLevel = RiskLevel.WAW;
            _animScript = unit.animTarget as DeathAngelApostleAnim;
            AnimScript.SetScript(this);
            Model.Unit.init = true;
            _whispTimer.StartTimer(_whispFreq.GetRandomFloat());
        }
        public virtual void Resurrect()
        {
            // Only a downed apostle can be revived.
            if (!IsInvincible)
                return;

            _whispTimer.StartTimer(_whispFreq.GetRandomFloat());
            AnimScript.Resurrect();
            _recoverTimer.StartTimer(2f);
            AttackDelayTimer.StopTimer();
            CanExecute = false;
        }
        public void SetAngel(DeathAngel angel)
        {
            _angel = angel;
        }
        public virtual void OnDeathAngelSuppressed()
        {
            Model.ClearCommand();
            _whispTimer.StopTimer();
            ClearParams();
            AnimScript.OnDeathAngelSuppressed();
            // DEAD state with IsSuprressed set makes UniqueEscape return at once, and every
            // suppression and targeting check then reports false.
            State = ApostleState.DEAD;
            IsSuprressed = true;
            movable.StopMoving();
            CanExecute = false;
            Notice.instance.Send(NoticeName.CreatureSuppressCancel, new object[] { Model });
        }
        public virtual void ClearParams()
        {

        }
        public override void UniqueEscape()
        {
            if (IsSuprressed)
                return;
            if (_whispTimer.RunTimer())
            {
                MakeDefaultSound();
                _whispTimer.StartTimer(_whispFreq.GetRandomFloat());
            }
            Execution();
        }

        public void OnAdventEnd()
        {
            CanExecute = true;
            // Guardians go to one end of the angel's sefira passage, Index 0 to the left and any
            // other index to the right. They are also toughened with 1.2 animator speed, defense
            // id 2 and a refilled max hp of 1.5 times the old value, so 300 becomes 450, with any
            // fraction truncated by the int cast.
            if (statType == ApostleStatType.GUARDIAN)
            {
                MapNode target = null;
                if (Index == 0)
                {
                    target = Angel.CurrentSefira.sefiraPassage.GetLeft();
                }
                else
                {
                    target = Angel.CurrentSefira.sefiraPassage.GetRight();
                }
                movable.SetCurrentNode(target);
                AnimScript.animator.speed = 1.2f;
                Model.SetDefenseId("2");
                Model.baseMaxHp = (int)(Model.baseMaxHp * 1.5f);
                Model.hp = Model.baseMaxHp;
            }
        }

        public virtual void Execution()
        {
            // While downed, the attack delay is frozen too, because the timer is only advanced
            // after this return.
            if (IsInvincible)
                return;
            if (AttackDelayTimer.started)
            {
                AttackDelayTimer.RunTimer();
            }
            if (currentPassage == null)
                return;
            if (!CanExecute)
                return;
            Model.CheckNearWorkerEncounting();
            // New decisions are made only while idle and off attack delay; ATTACK state lasts
            // until OnAttackEnd.
            if (State == ApostleState.IDLE && !AttackDelayTimer.started)
            {
                // A guardian away from the angel's passage walks back before it considers any
                // attack.
                if (statType == ApostleStatType.GUARDIAN && currentPassage != _angel.currentPassage)
                {
                    if (!movable.IsMoving())
                        MakeMovement();
                    return;
                }
                var attackTargets = GetNearTargets();
                if (attackTargets.Count > 0)
                {
                    StartAttack();
                }
                else if ((!AttackDelayTimer.started) || MoveOnAttackDelay)
                {
                    if (!movable.IsMoving())
                        MakeMovement();
                }
            }
        }

        public void MakeDefaultSound()
        {
            // Appends 0, 1 or 2 to the whisper path, since int Random.Range excludes the upper
            // bound.
            MakeSound(Advent_Whisper + UnityEngine.Random.Range(0, 3));
        }
        public void MakeAdventSound()
        {
            MakeSound(Advent_Choir );
            MakeSound(Advent_Whisper + UnityEngine.Random.Range(0, 3));

        }
        public virtual void StartAttack()
        {
            State = ApostleState.ATTACK;
            // Scythe apostles pick attack variant 1 or 2 at random, because int Range excludes 3;
            // other types always use 0.
            AnimScript.OnStartAttack(apostleType ==  ApostleType.SCYTHE ? UnityEngine.Random.Range(1, 3) : 0);
            Model.ClearCommand();
        }
        public virtual void OnAttackEnd()
        {
            State = ApostleState.IDLE;
            // A zero or negative delay starts no timer, so the next attack can begin on the
            // following check.
            if (CurrentAttackDelay > 0f)
            {
                AttackDelayTimer.StartTimer(CurrentAttackDelay);
            }
        }

        public virtual void MakeMovement()
        {
            State = ApostleState.IDLE;
            Model.MoveToNode(GetRandomNode());
        }

        public virtual MapNode GetRandomNode()
        {
            // Guardians wander only within the angel's current passage; others pick any roaming
            // node on the map.
            if (statType == ApostleStatType.GUARDIAN)
            {
                MapNode[] nodes = Angel.currentPassage.GetNodeList();
                return nodes[UnityEngine.Random.Range(0, nodes.Length)];
            }
            else
            {
                return MapGraph.instance.GetRoamingNodeByRandom();
            }
        }

        public virtual List<UnitModel> GetNearTargets()
        {
            var ret = new List<UnitModel>();
            if (currentPassage == null) return ret;
            // Any exception while scanning is logged, and the targets gathered up to that point
            // are returned.
            try
            {
                foreach (MovableObjectNode moveobjectNode in currentPassage.GetEnteredTargets())
                {
                    UnitModel unit = moveobjectNode.GetUnit();
                    if (unit == null)
                        continue;
                    // A unit can appear in several entered nodes, so duplicates are skipped.
                    if (ret.Contains(unit))
                        continue;
                    if (!IsHostile(unit))
                        continue;
                    if (!unit.IsAttackTargetable())
                        continue;
                    // Units carrying the betrayer buf and the angel itself are never targeted.
                    if (unit.HasUnitBuf(UnitBufType.DEATH_ANGEL_BETRAYER))
                        continue;
                    if (unit is CreatureModel && (unit as CreatureModel).script is DeathAngel)
                        continue;
                    ret.Add(unit);
                }
            }
            catch (Exception ex) { Debug.LogError(ex); }

            return ret;
        }
        public virtual void OnPrevSupressed()
        {
            // Entered on lethal damage: hp is held at 1, damage is refused and all targeting
            // checks fail until revival ends.
            IsInvincible = true;
            _whispTimer.StopTimer();
            AnimScript.OnSuppressed();
            Notice.instance.Send(NoticeName.CreatureSuppressCancel, new object[] { Model });
        }

        public virtual bool IsHostile(UnitModel target)
        {
            if (!target.IsAttackTargetable())
                return false;
            // Other apostles and the angel count as friendly; every other attack-targetable unit
            // is hostile.
            if (target is CreatureModel)
            {
                CreatureModel model = target as CreatureModel;
                if (model.script is DeathAngel)
                    return false;
                if (model.script is DeathAngelApostle)
                    return false;
            }
            return true;
        }

        public virtual void GiveDamage()
        {

        }

        public override void OnTakeDamage(UnitModel actor, DamageInfo dmg, float value)
        {
            if (IsInvincible)
                return;
            // Lethal damage does not kill: hp is raised back to 1 and the apostle goes down into
            // the invincible state to wait for Resurrect.
            if (model.hp <= 0)
            {
                model.hp = 1;
                OnPrevSupressed();
            }
            
        }
        public override bool CanTakeDamage(UnitModel attacker, DamageInfo dmg)
        {
            if (IsInvincible)
                return false;
            return true;
        }
        public void ReEscaped()
        {
            // Unlike Escape, this always plays the escape animation and advent sounds and does not
            // restart the whisper timer.
            if (AnimScript != null)
                AnimScript.OnEscape();
            IsSuprressed = false;
            Model.Escape();
            State = ApostleState.IDLE;
            MakeAdventSound();
        }
        public virtual void Escape()
        {
            // A suppressed apostle returns quietly and only restarts its whispers; otherwise the
            // escape animation and advent sounds play. Both paths clear suppression and go idle.
            if (IsSuprressed)
            {
                _whispTimer.StartTimer(_whispFreq.GetRandomFloat());
            }
            else
            {
                if (AnimScript != null)
                {
                    AnimScript.OnEscape();
                }
                MakeAdventSound();
            }
            IsSuprressed = false;
            Model.Escape();
            State = ApostleState.IDLE;
        }
        public override bool IsAutoSuppressable()
        {
            // This check and the three below all fail while the apostle is downed or suppressed.
            return !IsInvincible && !IsSuprressed;
        }
        public override bool IsSuppressable()
        {
            return !IsInvincible && !IsSuprressed;
        }
        public override bool IsIndirectSuppressable()
        {
            return !IsInvincible && !IsSuprressed;
        }
        public override bool IsAttackTargetable()
        {
            return !IsInvincible && !IsSuprressed;
        }
        public override bool IsSensoredInPassage()
        {
            // Only suppression hides the apostle from passage sensing; a downed one can still be
            // sensed.
            return !IsSuprressed;
        }
        public override void OnFixedUpdate(CreatureModel creature)
        {
            if (_recoverTimer.started)
            {
                // hp rises linearly from 1 to maxHp with the timer's rate, so rate 0.5 and maxHp
                // 401 give 201; at the end the apostle loses invincibility, is fully healed and
                // escapes again.
                float val = Mathf.Lerp(1, Model.maxHp, _recoverTimer.Rate);
                Model.hp = val;
                if (_recoverTimer.RunTimer())
                {
                    IsInvincible = false;
                    Model.hp = Model.maxHp;
                    Escape();
                }
            }
        }
        public override string GetName()
        {
            // The name is looked up only until the first lookup either succeeds or fails.
            if ((_name == null) && (!_nameLoadFailed))
            {
                _name = AgentNameList.instance.GetName(data.NameId);
            }
            if (_name == null)
            {
                _nameLoadFailed = true;
                return data.Name;
            }
            return _name.GetName();
        }

        public float GetDist(UnitModel target)
        {
            float posX;
            // Only x positions are compared, so the distance is horizontal.
            posX = movable.GetCurrentViewPosition().x;
            float tarX = target.GetCurrentViewPosition().x;
            return Mathf.Abs(posX - tarX);
        }

        public UnitDirection GetDirectoin(UnitModel target)
        {
            float posX;
            posX = movable.GetCurrentViewPosition().x;
            float tarX = target.GetCurrentViewPosition().x;
            // Gives LEFT when the target is to the left, matching the direction convention
            // SetDirection expects here.
            return posX > tarX ? UnitDirection.LEFT : UnitDirection.RIGHT;
        }

        public void LookAt(UnitModel target)
        {
            movable.SetDirection(GetDirectoin(target));
        }

        public virtual List<UnitModel> GetRangedTarget(List<UnitModel> list, float range, out UnitModel nearest, bool careDirectoin = false)
        {
            // Keeps targets within range, inclusive, skipping betrayer-buffed ones and, when
            // careDirectoin is set, those behind the facing direction; a target at the same x is
            // never behind. For example, at x 0 facing right with range 3, targets at -1, 2 and 5
            // yield a list holding only the one at 2, which is also nearest. nearest stays null
            // when nothing qualifies, and on ties the first one found wins.
            var ret = new List<UnitModel>();
            nearest = null;
            float nearestDist = float.MaxValue;
            float posX;
            posX = movable.GetCurrentViewPosition().x;
            var dir = movable.GetDirection();
            foreach (var target in list)
            {
                if (target.HasUnitBuf(UnitBufType.DEATH_ANGEL_BETRAYER))
                    continue;
                float tdist = GetDist(target);
                if (careDirectoin)
                {
                    float tarX = target.GetCurrentViewPosition().x;
                    if (dir == UnitDirection.RIGHT)
                    {
                        if (posX > tarX)
                            continue;
                    }
                    else if (posX < tarX)
                        continue;
                }
                if (tdist > range)
                    continue;
                if (nearestDist > tdist)
                {
                    nearestDist = tdist;
                    nearest = target;
                }
                ret.Add(target);

            }
            return ret;
        }

        public override SoundEffectPlayer MakeSoundLoop(string src)
        {
            // Plays the sound on the animator's transform.
            return SoundEffectPlayer.Play(src, AnimScript.animator.transform);
        }

        public virtual bool ChangeWorkerAnimatorAsDead(ApostleType type, WorkerModel target) 
        {
            // Swaps the worker's animator for the dead animator of the given apostle type;
            // BETRAYER and unlisted types return false, and any exception, such as from a worker
            // with no unit, is logged and returns false.
            try
            {
                WorkerUnit workerUnit = target.GetWorkerUnit();
                string animatorName = string.Empty;
                switch (type)
                {
                    case ApostleType.SCYTHE:
                        animatorName = ApostleStaticInfo.ScytheApostleDead;
                        break;
                    case ApostleType.WAND:
                        animatorName = ApostleStaticInfo.WandApostleDead;
                        break;
                    case ApostleType.SPEAR:
                        animatorName = ApostleStaticInfo.SpearApostleDead;
                        break;
                    default:
                        return false;
                }
                workerUnit.animChanger.ChangeAnimatorWithUniqueFace(animatorName, false);
                return true;
            }
            catch (Exception ex)
            {
                Debug.LogError(ex);
            }
            return false;
        }
    }
}
