/*
 * Chooses the boss's actions during the first phase and reacts to its damage thresholds. The
 * constructor caps the damage calculator at a third of maximum HP and registers OnDamageFilled.
 * That handler empties the action queue and, on the first two fills, queues a teleport run.
 * GetNextAction either wanders or idles when nobody is near, or else picks a unit, chases it and
 * attacks once it is in range, remembering a chased unit across calls in currentTarget.
 * OnPrevSuppressed clears the queue, makes the boss invincible and queues a teleport run followed
 * by BloodyTreeThrow.
 */
using System.Collections.Generic;

namespace GeburahBoss
{
    public class FirstPhase : GeburahPhaseExectuion
    {
        private static DefaultAttack.AttackProb[] AttackProb = new DefaultAttack.AttackProb[]
        {
            new DefaultAttack.AttackProb(0, 0.3f),
            new DefaultAttack.AttackProb(1, 0.3f),
            new DefaultAttack.AttackProb(2, 0.1f)
        };

        private static List<DefaultAttack.AttackProb> attackProbList = new List<DefaultAttack.AttackProb>(AttackProb);
        private UnitModel currentTarget = null;

        private int fillCount = 0;

        private float MoveProb = 0.4f; // 기본 배회 확률
        private PassageObjectModel currentPassage = null;

        private float attackDist = 3f;
        public FirstPhase(GeburahCoreScript geburah) : base(geburah)
        {
            // With maxHp 3000 the limit becomes 1000. It is set after the base constructor has
            // already reset the calculator with CurDamageInit.
            float mul = geburah.model.metaInfo.maxHp / 3f;
            geburah.SetDamageFillEvent(OnDamageFilled);

            geburah.damageCalculator.SetMaxDamage(mul);

            geburah.SetPhase(GeburahPhase.P1);
            currentPassage = geburah.currentPassage;
        }

        public override void FixedUpdate() { }
        public override void Update() { }

        /// <summary>
        /// Unity's integer Range leaves out the upper bound, so a teleport run has 4, 5 or 6 jumps.
        /// </summary>
        private int GetRandomTeleportCount() => UnityEngine.Random.Range(4, 7);

        public override void OnPrevSuppressed()
        {
            // Setting 10 means any later OnDamageFilled raises the count to 11 or more, which
            // matches no case, so the handler only clears the queue.
            fillCount = 10; // 중복 10
            geburah.ClearActionQueue();
            geburah.IsInvincible = true;
            geburah.EnqeueAction(new GreedyTelepeort(geburah, GetRandomTeleportCount()));
            geburah.EnqeueAction(new BloodyTreeThrow(geburah, true)); // 슈바이쓰
        }

        public void OnDamageFilled()
        {
            fillCount++;
            geburah.ClearActionQueue(); // 강제 종료
            switch (fillCount)
            {
                case 1:
                    geburah.EnqeueAction(new GreedyTelepeort(geburah, GetRandomTeleportCount()));
                    break;
                case 2:
                    geburah.EnqeueAction(new GreedyTelepeort(geburah, GetRandomTeleportCount()));
                    break;
                case 3:
                    // The third fill clears the queue and queues nothing.
                    break;
            }
        }

        public override GeburahAction GetNextAction(List<UnitModel> near)
        {
            if (near.Count == 0)
            {
                if (UnityEngine.Random.value <= this.MoveProb)
                {
                    return new MoveNodeAction(geburah, GetRandomNode());
                }
                else
                {
                    return new GeburahIdle(geburah, UnityEngine.Random.Range(5f, 10f));
                }
            }
            else
            {
                if (currentTarget == null)
                {
                    // A unit attacked right away is not stored, so the next call picks a fresh
                    // random unit; only a unit that has to be chased is kept.
                    UnitModel chaseTarget = near[UnityEngine.Random.Range(0, near.Count)];
                    if (geburah.IsInRange(chaseTarget, attackDist))
                    {
                        geburah.LookTarget(chaseTarget);
                        return new DefaultAttack(geburah
                            , GeburahStaticInfo.P1_DefaultAttack.front
                            , GeburahStaticInfo.P1_DefaultAttack.rear
                            , attackProbList);
                    }
                    currentTarget = chaseTarget;
                    return new ChaseAction(geburah, chaseTarget.GetMovableNode(), attackDist);
                }
                else
                {
                    // If the target has left the boss's passage, it is dropped and the boss idles
                    // for 5 to 10 seconds instead of following.
                    if (geburah.currentPassage == currentTarget.GetMovableNode().currentPassage)
                    {
                        if (geburah.IsInRange(currentTarget, attackDist))
                        {
                            geburah.LookTarget(currentTarget);
                            currentTarget = null;
                            return new DefaultAttack(geburah
                                , GeburahStaticInfo.P1_DefaultAttack.front
                                , GeburahStaticInfo.P1_DefaultAttack.rear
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
                        return new GeburahIdle(geburah, UnityEngine.Random.Range(5f, 10f));
                    }
                }
            }
        }
    }
}
