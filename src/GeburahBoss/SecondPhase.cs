/*
 * Chooses second-phase actions and handles its damage thresholds. Each OnDamageFilled clears the
 * queue and queues a DacapoThrow on the first two fills. OnPrevSuppressed clears the queue, makes
 * the boss invincible and queues the DacapoMimicriThrow transition. With units near, GetNextAction
 * alternates decisions with attack-delay idles and keeps a chase target across calls, using an
 * attack reach of 5.
 */
using System.Collections.Generic;

namespace GeburahBoss
{
    public class SecondPhase : GeburahPhaseExectuion
    {
        private static DefaultAttack.AttackProb[] AttackProb = new DefaultAttack.AttackProb[]
        {
            new DefaultAttack.AttackProb(0, 0.5f),
            new DefaultAttack.AttackProb(1, 0.5f)
        };

        private static List<DefaultAttack.AttackProb> attackProbList = new List<DefaultAttack.AttackProb>(AttackProb);
        private UnitModel currentTarget = null;
        private int fillCount = 0;

        private const float spearProb = 0.2f;// 진영지팡이 던지기 확률
        private float MoveProb = 0.4f;

        private float attackDist = 5f;

        public SecondPhase(GeburahCoreScript geburah) : base(geburah)
        {
            geburah.SetPhase(GeburahPhase.P2);
            geburah.SetDamageFillEvent(OnDamageFilled);
        }

        public override void OnPrevSuppressed()
        {
            // A count of 10 means later fills match no case and only clear the queue.
            fillCount = 10; // 중복 10
            geburah.ClearActionQueue();
            geburah.IsInvincible = true;
            geburah.EnqeueAction(new DacapoMimicriThrow(geburah));
        }

        public void OnDamageFilled()
        {
            geburah.ClearActionQueue();
            fillCount++;
            switch (fillCount)
            {
                case 1:
                    geburah.EnqeueAction(new DacapoThrow(geburah));
                    break;
                case 2:
                    geburah.EnqeueAction(new DacapoThrow(geburah));
                    break;
                case 3:
                    break;
            }
        }

        public override void Update() { }
        public override void FixedUpdate() { }

        public override GeburahAction GetNextAction(List<UnitModel> near)
        {
            // With no units near, isPrevAttack is left unchanged, so the alternation resumes where
            // it stopped once units return.
            if (near.Count == 0)
            {
                if (UnityEngine.Random.value <= this.MoveProb)
                {
                    return new MoveNodeAction(geburah, GetRandomNode());
                }
                else
                {
                    return new GeburahIdle(geburah, UnityEngine.Random.Range(5f, 8f));
                }
            }
            else
            {
                if (isPrevAttack)
                {
                    isPrevAttack = false;
                    // Passing false for nearClose keeps this delay idle running even though units
                    // are near.
                    return new GeburahIdle(geburah, false, GeburahStaticInfo.AttackDelay.GetRandomFloat());
                } 
                else
                {
                    isPrevAttack = true;
                    if (currentTarget == null)
                    {
                        // BloodyTreeThrow is considered only when no target is held, and then on
                        // 20% of calls where CanStartBloodyTree allows it. isPrevAttack is already
                        // set, so a delay idle follows it.
                        if (geburah.CanStartBloodyTree()
                            && UnityEngine.Random.value <= spearProb)
                        {
                            return new BloodyTreeThrow(geburah, false);
                        }
                        UnitModel chaseTarget = near[UnityEngine.Random.Range(0, near.Count)];
                        // A unit already in range is attacked at once without being stored; only a
                        // unit that needs chasing is kept in currentTarget.
                        if (geburah.IsInRange(chaseTarget, attackDist))
                        {
                            geburah.LookTarget(chaseTarget);
                            return new DefaultAttack(geburah
                                , GeburahStaticInfo.P2_DefaultAttack.front
                                , GeburahStaticInfo.P2_DefaultAttack.rear
                                , attackProbList);
                        }
                        currentTarget = chaseTarget;
                        return new ChaseAction(geburah, chaseTarget.GetMovableNode(), attackDist);
                    }
                    else
                    {
                        if (geburah.currentPassage == currentTarget.GetMovableNode().currentPassage)
                        {
                            if (geburah.IsInRange(currentTarget, attackDist))
                            {
                                geburah.LookTarget(currentTarget);
                                currentTarget = null;
                                return new DefaultAttack(geburah
                                    , GeburahStaticInfo.P2_DefaultAttack.front
                                    , GeburahStaticInfo.P2_DefaultAttack.rear
                                    , attackProbList);
                            }
                            else
                            {
                                return new ChaseAction(geburah, currentTarget.GetMovableNode(), attackDist);
                            }
                        }
                        else
                        {
                            currentTarget = null;
                            // Resetting the flag makes the next call decide again instead of
                            // returning a delay idle.
                            isPrevAttack = false;
                            return new GeburahIdle(geburah, UnityEngine.Random.Range(5f, 10f));
                        }
                    }
                }
            }
        }
    }
}
