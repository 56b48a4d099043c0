/*
 * Moves the boss toward a moving unit and, depending on the constructor, either ends on arrival or
 * runs a full pursuit with running attacks and a final arrival attack. The no-target constructor
 * picks a random agent and turns on auto-attack, the arrival attack and a 20 cancel timer; the
 * other constructor follows a given node and ends only on arrival or, optionally, on a passage
 * change. Base OnStart calls ParamInit, which registers the animation, damage and attack-end
 * callbacks and the buffs. OnExecute then steers each tick, switching between following the unit
 * and heading to its last known node. OnEnd undoes the buffs and callbacks and, after a random
 * pursuit, queues a 20 idle.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace GeburahBoss
{
    public class ChaseAction : GeburahAction
    {
        /// <summary>
        /// The node being followed; it stays the same for the whole action, and its currentNode and
        /// currentPassage are read every tick.
        /// </summary>
        MovableObjectNode target;
        /// <summary>
        /// Last non-null node the target stood on, used as the destination while the target is in a
        /// vertical passage or in none.
        /// </summary>
        MapNode targetOldNode;
        private float approachDist = 0;
        /// <summary>
        /// True while the boss is routed to targetOldNode instead of the target itself; it keeps
        /// the move command from being reissued every tick.
        /// </summary>
        private bool tracking = false;

        private bool autoAttack;
        private bool _isAttacking;
        private bool _fail;
        /// <summary>
        /// Set only by the random-target constructor; arrival then starts the arrival attack
        /// instead of ending, and the end of the action is tied to the attack-end callback.
        /// </summary>
        private bool _arriveAttack;

        private bool _missWhenOtherPassage;

        private AgentModel targetAgent;
        private GeburahChaseBuf buf;

        /// <summary>
        /// Units caught in the running-attack range while the attack animation plays; each is
        /// damaged once on event 423, and the list is then cleared.
        /// </summary>
        private List<UnitModel> currentDamageTargets = new List<UnitModel>();
        private MovementBuf movementBuf;
        /// <summary>
        /// Movement scale handed to the MovementBuf that ParamInit adds to the boss.
        /// </summary>
        private float speedFactor = 4;

        /// <summary>
        /// Once OnArriveAttack sets this, OnExecute returns at once, so steering and auto-attacks
        /// stop until the attack-end callback ends the action.
        /// </summary>
        private bool _isArriveAttacking = false;

        /// <summary>
        /// Started only by the random-target constructor; when it runs out, OnExecute ends the
        /// action and fires the Cancel trigger.
        /// </summary>
        private Timer _cancelTimer = new Timer();

        public ChaseAction(GeburahCoreScript geburah, float approachDist) : base(geburah)
        {
            // Candidates are targetable agents that are not in the MANAGE state; if none remain,
            // the action is marked failed and OnStart ends it at once.
            AgentModel agent = null;
            List<AgentModel> list = new List<AgentModel>(AgentManager.instance.GetAgentList());
            List<AgentModel> newList = new List<AgentModel>();
            foreach (AgentModel agentModel in list)
            {
                if (agentModel.GetState() == AgentAIState.MANAGE)
                {
                    continue;
                }

                if (agentModel.IsAttackTargetable())
                {
                    newList.Add(agentModel);
                }
            }

            if (newList.Count == 0)
            {
                _fail = true;
                return;
            }
            else
            {
                // Agents in a passage other than the boss's own are preferred; with three
                // candidates of which two are elsewhere, one of those two is drawn. If every
                // candidate shares the boss's passage or has none, the full list is kept.
                List<AgentModel> escapables = new List<AgentModel>();
                foreach (var agentM in newList)
                {
                    var passage = agentM.GetMovableNode().currentPassage;
                    if(passage != null && passage != Movable.currentPassage)
                    {
                        escapables.Add(agentM);
                    }
                }

                if (escapables.Count > 0)
                    newList = escapables;

                // Random.Range with int bounds excludes the upper bound, so every index from 0 to
                // Count-1 can be chosen.
                agent = newList[UnityEngine.Random.Range(0, newList.Count)];
                target = agent.GetMovableNode();
                this.approachDist = approachDist;

                targetAgent = agent;
                autoAttack = true;
                _arriveAttack = true;

                this.AnimScript.SetTarget(targetAgent);
                Animator.SetInteger("AttackType", -1);
                _cancelTimer.StartTimer(20f);
            }
        }

        /// <summary>
        /// Follows a caller-chosen node without the random-target setup: no buffs, no cancel timer
        /// and no arrival attack, so arrival simply ends the action.
        /// </summary>
        public ChaseAction(GeburahCoreScript geburah, MovableObjectNode movable, float approachDist,
            bool missEnabed = false, bool autoAttack = false) : base(geburah)
        {
            target = movable;
            this.approachDist = approachDist;
            _missWhenOtherPassage = missEnabed;
            this.autoAttack = autoAttack;
        }

        public override void ParamInit()
        {
            // A failed random pick registers nothing; OnStart ends the action right after this
            // returns.
            if (_fail)
            {
                return;
            }

            geburah.SetEventCalledInvoked(OnAnimEventCalled);
            // On the arrival-attack path the action ends through the attack-end callback, because
            // reaching the target does not call EndAction there.
            if (_arriveAttack)
            {
                geburah.SetDamageInvoked(OnGiveDamage);
                geburah.SetAttackEndInvoked(EndAction);
            }

            // targetAgent is set only by the random-target constructor, so the chase buff on the
            // agent and the speed buff on the boss exist only then; OnEnd removes both.
            if (targetAgent != null)
            {
                GeburahChaseBuf buf = new GeburahChaseBuf(geburah, targetAgent);
                targetAgent.AddUnitBuf(buf);

                movementBuf = new MovementBuf(speedFactor);
                geburah.model.AddUnitBuf(movementBuf);
                this.buf = buf;
            }
        }

        /// <summary>
        /// Damage callback for the arrival attack: every unit inside P4_ArriveAttack range (10
        /// front, 10 rear) takes one random phase 4 damage roll, and then slash effects and a sound
        /// are spawned.
        /// </summary>
        public void OnGiveDamage()
        {
            var hits = geburah.GetNearUnits();
            var damaged = geburah.GetRangedTargets(hits, GeburahStaticInfo.P4_ArriveAttack.front, GeburahStaticInfo.P4_ArriveAttack.rear);
            foreach (var hit in damaged)
            {
                geburah.GeburahGiveDamage(hit, GeburahStaticInfo.GetP4RandomDamage());
            }

            // Effect & Sound
            var passage = Movable.currentPassage;
            // With no passage there is no range to place effects in, so only the damage is
            // applied.
            if (passage == null)
                return;

            float concreteScale = Movable.currentScale;

            float minRange = 0, maxRange = 0;
            passage.GetVerticalRange(ref minRange, ref maxRange);

            var currentPos = Movable.GetCurrentViewPosition();

            // Integer Random.Range excludes the maximum, so 7 to 9 slashes appear.
            int slashCount = UnityEngine.Random.Range(7, 10);
            for (int i = 0; i < slashCount; i++)
            {
                // Each slash x lies within 5 of the boss, clamped to the passage's range; at x 20
                // in a range of 0 to 23 the spread is 15 to 23.
                Vector3 point = new Vector3(UnityEngine.Random.Range(Mathf.Max(minRange, currentPos.x - 5),
                    Mathf.Min(maxRange, currentPos.x + 5)), currentPos.y, currentPos.z);
                // Random.Range(0, 2) picks one of two prefab variants.
                GameObject slash = Prefab.LoadPrefab("Effect/SefiraBoss/GeburahProjectile/GeburahSlash" + UnityEngine.Random.Range(0, 2));
                slash.transform.SetParent(EffectLayer.currentLayer.transform);
                slash.transform.position = new Vector3(point.x, point.y + UnityEngine.Random.Range(1f, 2) * concreteScale, point.z - 1);
                Vector3 slashScale = Vector3.one * 2 * concreteScale;
                // About half of the slashes are mirrored by flipping the x scale.
                if(UnityEngine.Random.value <= 0.5f)
                {
                    slashScale.x = -slashScale.x;
                }
                slash.transform.localScale = slashScale;
                slash.transform.localRotation = Quaternion.Euler(Vector3.zero);
            }
            // Appends a number from 1 to 3 to the shared sound prefix.
            geburah.MakeSound(GeburahSoundInfo.P4_Chase_End + UnityEngine.Random.Range(1, 4));
        }

        public override void OnStart()
        {
            base.OnStart();

            // base.OnStart has already run ParamInit; a failed pick ends here before any move
            // command is issued.
            if (_fail)
            {
                EndAction();
                return;
            }

            geburah.model.MoveToMovable(target);
            // Without the arrival attack, finishing the move command ends the action.
            if(!_arriveAttack)
                geburah.model.GetCurrentCommand().SetEndCommand(EndAction);
        }

        public override void OnEnd()
        {
            this.AnimScript.SetTarget(null);
            geburah.ClearEventInvoked();
            // A running move command has its end callback removed before it is cleared, so the
            // command no longer refers to this action.
            if (Movable.IsMoving())
            {
                geburah.model.GetCurrentCommand().SetEndCommand(null);
                geburah.model.ClearCommand();
            }
            if(buf != null && targetAgent != null)
            {
                targetAgent.RemoveUnitBuf(buf);
                this.AnimScript.SetTarget(null);
            }
            if(movementBuf != null)
            geburah.model.RemoveUnitBuf(movementBuf);

            // Only the random-target pursuit queues the follow-up idle.
            if(targetAgent != null)
            {
                geburah.EnqeueAction(new GeburahIdle(geburah, 20, true));
            }
        }

        public override void OnExecute()
        {
            if (_isArriveAttacking)
            {
                return;
            }

            if(_cancelTimer.started)
            {
                // Once RunTimer reports the timer done, the pursuit gives up and plays the Cancel
                // animation.
                if(_cancelTimer.RunTimer())
                {
                    EndAction();
                    Animator.SetTrigger("Cancel");
                    return;
                }
            }

            // In miss mode the action ends when the target and the boss are in different passages,
            // or when either of them is in no passage.
            if (_missWhenOtherPassage)
            {
                if (geburah.currentPassage != null && target.currentPassage != null)
                {
                    if (target.currentPassage != geburah.currentPassage)
                    {
                        EndAction();
                        return;
                    }
                }
                else
                {
                    EndAction();
                    return;
                }
            }

            float targetX = target.GetCurrentViewPosition().x;
            float myX = geburah.model.GetCurrentViewPosition().x;
            
            // Arrival needs the same passage and a horizontal gap of at most approachDist; with
            // approachDist 3 and the boss at x 10, a target at 12.5 counts as reached and one at
            // 13.5 does not.
            if (Movable.currentPassage != null && Movable.currentPassage == target.GetPassage() && Mathf.Abs(myX - targetX) <= approachDist)
            {
                if (!_arriveAttack)
                {
                    EndAction();
                }
                else
                {
                    OnArriveAttack();
                }
                return;
            }

            var node = target.currentNode;
            if (node != null && node != targetOldNode)
            {
                targetOldNode = node;
            }

            // isd is true while the target is in no passage or in a vertical one; following the
            // node itself is then replaced by heading to its last known node.
            bool isd = false;
            if(target.currentPassage == null)
            {
                isd = true;
            }
            else if(target.currentPassage.type == PassageType.VERTICAL)
            {
                isd = true;
            }

            // Entering that state reroutes once to targetOldNode; the old command's end callback
            // is cleared first so the replaced command carries none, and it is reattached to the
            // new command only in non-arrival mode.
            if(isd && !tracking && targetOldNode != null)
            {
                tracking = true;
                geburah.model.GetCurrentCommand().SetEndCommand(null);
                geburah.model.MoveToNode(targetOldNode);
                if(!_arriveAttack)
                    geburah.model.GetCurrentCommand().SetEndCommand(EndAction);
            }
            else if(!isd && tracking)
            {
                // When the target is back in a horizontal passage, the move returns to following
                // the target directly.
                tracking = false;
                geburah.model.MoveToMovable(target);
                if(!_arriveAttack)
                    geburah.model.GetCurrentCommand().SetEndCommand(EndAction);
            }

            // Running attacks happen only while the boss is in a non-vertical passage.
            if(autoAttack && Movable.currentPassage != null && Movable.currentPassage.type != PassageType.VERTICAL)
            {
                if(!_isAttacking)
                {
                    var units = geburah.GetNearUnits();
                    if (units.Count > 0)
                    {
                        var direction = geburah.movable.GetDirection();
                        float myPos = geburah.movable.GetCurrentViewPosition().x;
                        // A unit triggers the attack when it is within 5 ahead of the boss in its
                        // facing direction: facing right at x 10, a unit at 13 counts and one at 8
                        // does not.
                        float attackDist = 5;
                        bool attack = false;
                        foreach (var unit in units)
                        {
                            float unitX = unit.GetCurrentViewPosition().x;
                            if (direction == UnitDirection.RIGHT)
                            {
                                if (myPos + attackDist >= unitX && myPos <= unitX)
                                {
                                    attack = true;
                                    break;
                                }
                            }
                            else
                            {
                                if (myPos - attackDist <= unitX && myPos >= unitX)
                                {
                                    attack = true;
                                    break;
                                }
                            }
                        }

                        if(attack)
                        {
                            // _isAttacking stays true until animation event 424, so only one
                            // attack runs at a time, and targets are collected in the meantime.
                            _isAttacking = true;
                            geburah.AnimScript.animator.SetTrigger("Attack");
                        }
                    }
                }
                else
                {
                    // While the attack animation plays, units in P4_RunningAttack range (3 front,
                    // 1 rear) are added each tick, skipping any already listed.
                    var targets = geburah.GetRangedTargets(geburah.GetNearUnits(), GeburahStaticInfo.P4_RunningAttack.front,
                        GeburahStaticInfo.P4_RunningAttack.rear);

                    foreach(var damageTarget in targets)
                    {
                        if (currentDamageTargets.Contains(damageTarget))
                            continue;
                        currentDamageTargets.Add(damageTarget);
                    }
                }
            }
        }

        public void OnAnimEventCalled(int index)
        {
            // Events 423 and 424 drive the running attack; 426 and 427 only play sounds or battle
            // descriptions.
            switch (index)
            {
                case 423:
                    {
                        foreach (var unit in currentDamageTargets)
                        {
                            geburah.GeburahGiveDamage(unit, GeburahStaticInfo.GetP4RandomDamage());
                            geburah.MakeSlash(unit);
                        }
                        // Clearing lets the next running attack collect a fresh set.
                        currentDamageTargets.Clear();
                        geburah.MakeBattleDesc(GeburahStaticInfo.Id_RunningAttack);
                        geburah.MakeSound("Weapons/judgement2_" + UnityEngine.Random.Range(1, 4)); 
                        break;
                    }
                case 424:
                    _isAttacking = false;
                    break;
                case 426:
                    {
                        geburah.MakeSound(GeburahSoundInfo.Rest);
                        geburah.MakeBattleDesc(GeburahStaticInfo.Id_Groggy);
                    }
                    break;
                case 427:
                    geburah.MakeSound(GeburahSoundInfo.P4_Attack_End_1);
                    break;
            }
        }

        /// <summary>
        /// Stops the running animation, blocks further OnExecute work and shows the arrival
        /// description; the damage itself comes later through OnGiveDamage.
        /// </summary>
        public void OnArriveAttack()
        {
            AnimScript.OnRunningEnd(); 
            _isArriveAttacking = true;
            geburah.MakeBattleDesc(GeburahStaticInfo.Id_P4ArriveAttack);
        }
    }
}
