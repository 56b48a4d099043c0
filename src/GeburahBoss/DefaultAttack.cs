/*
 * Runs one standard boss attack: ParamInit picks an attack type, OnStart plays its animation and
 * shows a phase-specific battle description, and the callbacks registered in ParamInit apply
 * damage, sounds and projectiles as the animation reports them. The type comes either from a
 * uniform draw below maxAttackType or, with the list constructor, from a weighted table of
 * AttackProb entries. Damage targets are units inside the front and rear distances given to the
 * constructor. The attack-end callback ends the action, and OnEnd unregisters all three callbacks.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace GeburahBoss
{
    public class DefaultAttack : GeburahAction
    {
        /// <summary>
        /// One weighted entry: attackProb is a weight, not a fraction, and the list constructor
        /// fills _rangeMin and _rangeMax with its slice of the running total.
        /// </summary>
        public class AttackProb
        {
            public int attackType; 
            public float attackProb;
            
            public float _rangeMin;
            public float _rangeMax;

            public AttackProb(int type, float prob)
            {
                attackType = type;
                attackProb = prob;
            }

        }

        #region DummyParam
        /// <summary>
        /// Defense values used only for DamageParticleEffect in phases 1 and 2; the damage itself
        /// goes through GeburahGiveDamage without them.
        /// </summary>
        private static DefenseInfo _p1_dummy = new DefenseInfo()
        {
            R = 1.4f,
            W = 1.4f,
            B = 1.4f,
            P = 1.4f
        };

        private static DefenseInfo _p2_dummy = new DefenseInfo()
        {
            R = 2f,
            W = 2f,
            B = 2f,
            P = 2f
        };
        #endregion

        private bool _isAttacking;
        public bool IsAttacking
        {
            get
            {
                return _isAttacking;
            }
        }

        /// <summary>
        /// Exclusive upper bound for the uniform draw; the default of 3 allows types 0, 1 and 2.
        /// </summary>
        private int maxAttackType = 3;
        private int attackType = 0;

        private DamageType damageType = DamageType.RANGED;
        private bool _hasStructure = false;
        /// <summary>
        /// Sum of all weights in the table, set by the list constructor; the weighted draw is taken
        /// from 0 up to this value.
        /// </summary>
        private float maxProb = 0f;

        private List<AttackProb> list;
        private float _attackDist_front = 1;
        private float _attackDist_rear = 1;

        public DefaultAttack(GeburahCoreScript geburah, float front, float rear, int attackTypeMax = 3) : base(geburah)
        {
            this.geburah = geburah;
            this.maxAttackType = attackTypeMax;
            _attackDist_front = front;
            _attackDist_rear = rear;
        }

        /// <summary>
        /// Weights 0.5, 0.3 and 0.2 become the slices 0–0.5, 0.5–0.8 and 0.8–1.0, with maxProb 1.0;
        /// the entries passed in are modified in place.
        /// </summary>
        public DefaultAttack(GeburahCoreScript geburah, float front, float rear, List<AttackProb> list) : base(geburah)
        {
            this.geburah = geburah;
            maxAttackType = list.Count;
            float probEnd = 0f;
            foreach (var probSet in list)
            {
                probSet._rangeMin = probEnd;
                probEnd += probSet.attackProb;
                probSet._rangeMax = probEnd;
            }
            maxProb = probEnd;
            this.list = list;
            _attackDist_front = front;
            _attackDist_rear = rear;
            _hasStructure = true;
        }

        /// <summary>
        /// Affects only the uniform draw; the weighted table ignores maxAttackType.
        /// </summary>
        public void SetAttackTypeMax(int max)
        {
            maxAttackType = max;
        }

        public override void ParamInit()
        {
            // Integer Random.Range excludes the maximum, so a max of 3 yields 0 to 2.
            if (!_hasStructure)
                attackType = UnityEngine.Random.Range(0, maxAttackType);
            else
            {
                // The float Random.Range can return maxProb itself; slices are checked in list
                // order with inclusive bounds, so a value on a boundary such as 0.5 goes to the
                // earlier entry.
                float val = UnityEngine.Random.Range(0, maxProb);
                AttackProb selected = null;
                foreach (var probSet in list)
                {
                    if(val >= probSet._rangeMin && val <= probSet._rangeMax)
                    {
                        selected = probSet;
                        break;
                    }
                }
                // Falls back to the first entry if no slice matched.
                if(selected == null)
                {
                    selected = list[0];
                }

                attackType = selected.attackType;
            }

            // Callbacks are registered on every start, replacing any left by a previous action.
            _isAttacking = false;
            geburah.SetDamageInvoked(OnDamage);
            geburah.SetAttackEndInvoked(OnAttackEnd);
            geburah.SetEventCalledInvoked(OnAnimEventCalled);
        }

        public override void OnStart()
        {
            base.OnStart();
            // base.OnStart has already run ParamInit, so attackType is chosen before the animation
            // starts.
            geburah.AnimScript.OnStartAttack(attackType);

            // Types without a mapping, such as type 2 in phase 2, leave id at 0.
            int id = 0;
            var phase = geburah.Phase;
            switch(phase)
            {
                case GeburahPhase.P1:
                    if(attackType == 0)
                    {
                        id = GeburahStaticInfo.Id_SpiderMom;
                    }
                    else if(attackType == 1)
                    {
                        id = GeburahStaticInfo.Id_OneBad;
                    }
                    else if(attackType == 2)
                    {
                        id = GeburahStaticInfo.Id_OneBad_SpiderMom;
                    }
                    break;
                case GeburahPhase.P2:
                    if(attackType == 0)
                    {
                        // SelectRandomID picks one entry of the id array at random.
                        id = GeburahStaticInfo.SelectRandomID(GeburahStaticInfo.Id_Mimicri);
                    }
                    else if(attackType == 1)
                    {
                        id = GeburahStaticInfo.SelectRandomID(GeburahStaticInfo.Id_Dacapo);
                    }
                    break;
                case GeburahPhase.P3:
                    {
                    id = GeburahStaticInfo.SelectRandomID(
                        GeburahStaticInfo.Id_LongBird);
                    }
                    break;
                case GeburahPhase.P4:
                    id = GeburahStaticInfo.SelectRandomID(
                        GeburahStaticInfo.Id_RunningAttack);
                    break;
            }
            geburah.MakeBattleDesc(id);
        }

        public override void OnExecute()
        {
            base.OnExecute();
        }

        public override void OnEnd()
        {
            geburah.ClearDamageInvoked();
            geburah.ClearAttackEndInvoked();
            geburah.ClearEventInvoked();
        }

        public void OnAttackEnd()
        {
            _isAttacking = false;
            EndAction();
        }

        public void OnDamage()
        {
            // An empty name means no sound: phase 3, and any phase 2 type other than 0, stay
            // silent here.
            string file = string.Empty;
            var phase = geburah.Phase;
            switch(phase)
            {
                case GeburahPhase.P1:
                    file = UnityEngine.Random.value <= 0.5f ? GeburahSoundInfo.P1_Attack_0 : GeburahSoundInfo.P1_Attack_1;
                    break;
                case GeburahPhase.P2:
                    {
                        if (attackType == 0)
                            file = GeburahSoundInfo.P2_Attack_0;
                    }
                    break;
                case GeburahPhase.P3:
                    break;
                case GeburahPhase.P4:
                    file = GeburahSoundInfo.P4_Attack_1;
                    break;
            }

            if (file != string.Empty)
                geburah.MakeSound(file);

            var nearUnits = geburah.GetNearUnits();
            var targets = geburah.GetRangedTargets(nearUnits, _attackDist_front, _attackDist_rear);
            // Each target receives every DamageInfo returned for the current type, so two infos
            // hit a unit twice.
            var damageInfos = geburah.GetDamageInfo(attackType, 0);

            if (damageInfos.Count > 0)
            {
                foreach (var unit in targets)
                {
                    foreach (var info in damageInfos)
                    {
                        geburah.GeburahGiveDamage(unit, info);
                        // Phase 3 adds no effect on top of the damage.
                        if (geburah.Phase == GeburahPhase.P1)
                        {
                            DamageParticleEffect.Invoker(unit, info.type, _p1_dummy, geburah.GetDirectionWithTarget(unit));
                        }
                        else if (geburah.Phase == GeburahPhase.P2)
                        {
                            DamageParticleEffect.Invoker(unit, info.type, _p2_dummy, geburah.GetDirectionWithTarget(unit));
                        }
                        else if (geburah.Phase == GeburahPhase.P4)
                        { 
                            geburah.MakeSlash(unit); 
                        }
                    }
                }
            }
        }

        public void OnAnimEventCalled(int index)
        {
            switch (index)
            {
                // Events 211 to 213 only play sounds.
                case 211:
                    {
                        geburah.MakeSound(GeburahSoundInfo.P2_Attack_1);
                        break;
                    }
                case 212:
                    {
                        geburah.MakeSound(GeburahSoundInfo.P2_Attack_2);
                        break;
                    }
                case 213:
                    {
                        geburah.MakeSound(GeburahSoundInfo.P2_Attack_3);
                        break;
                    }
                // Final hit of the phase 2 sequence: fixed P2_OrchestraLast damage to every unit
                // in range, with the phase 2 particle effect.
                case 215:
                    {
                        string file = GeburahSoundInfo.P2_Attack_0;
                        if (file != string.Empty)
                            geburah.MakeSound(file);

                        var targets = geburah.GetNearUnits();
                        var nearUnits = geburah.GetRangedTargets(targets, _attackDist_front, _attackDist_rear);

                        var damageInfo = GeburahStaticInfo.P2_OrchestraLast;
                        foreach (var unit in nearUnits)
                        {
                            geburah.GeburahGiveDamage(unit, damageInfo);
                            DamageParticleEffect.Invoker(unit, damageInfo.type, _p2_dummy, geburah.GetDirectionWithTarget(unit));
                        }
                    }
                    break;
                // Launches a projectile from the left hand toward the passage end the boss faces,
                // at the hand's height and depth; with no passage, or when GenProjectile fails,
                // only the sound plays.
                case 310:
                    {
                        var passage = Movable.currentPassage;
                        float longbirdSpeed = 0.4f;
                        if (passage != null)
                        {
                            UnitDirection unitDirection = Movable.GetDirection();

                            MapNode start = null;
                            MapNode end = null;

                            start = passage.GetLeft();
                            end = passage.GetRight();

                            GeburahProjectile projectile = null;

                            Transform spawnPoint = AnimScript.LeftHandFollower;
                            if (geburah.GenProjectile(spawnPoint, ProjectileType.LONGBIRD, out projectile))
                            {
                                Vector3 destPos;

                                float destX;
                                if (unitDirection == UnitDirection.RIGHT)
                                {
                                    destPos = end.GetPosition();
                                    destX = destPos.x;
                                }
                                else
                                {
                                    destPos = start.GetPosition();
                                    destX = destPos.x;
                                }
                                destPos = new Vector3(destX, spawnPoint.position.y, spawnPoint.position.z);

                                float distX = Mathf.Abs(destPos.x - spawnPoint.position.x);


                                // Speed is longbirdSpeed plus 0.1.
                                projectile.Init(ProjectileType.LONGBIRD, spawnPoint.position, destPos, 5, longbirdSpeed + 0.1f);

                                projectile.transform.localRotation = Quaternion.Euler(Vector3.zero);
                                var visual = projectile.transform.GetChild(0);
                                visual.transform.localPosition = Vector3.zero;
                                visual.transform.localRotation = Quaternion.Euler(Vector3.zero);
                                // Dividing 9 by the root's scale cancels that scale for the visual
                                // child: a root scale of 3 gives a local scale of 3, and 3 times 3
                                // is 9. The result is then multiplied by the boss's current scale.
                                var pScale = projectile.transform.localScale;
                                float concreteScale = 9f;
                                Vector3 newScale = new Vector3(concreteScale / pScale.x,
                                    concreteScale / pScale.y, concreteScale / pScale.z);

                                // Facing right mirrors the visual on x.
                                if (Movable.GetDirection() == UnitDirection.RIGHT)
                                    newScale.x = -newScale.x;
                                visual.transform.localScale = newScale * Movable.currentScale;
                            }
                        }
                        geburah.MakeSound(GeburahSoundInfo.P3_Attack_2);
                    }
                    break;
                // Same groggy sound and description as ChaseAction's event 426.
                case 426:
                    {
                        geburah.MakeSound(GeburahSoundInfo.Rest);
                        geburah.MakeBattleDesc(GeburahStaticInfo.Id_Groggy);
                    }
                    break;
            }
        }
    }
}
