/*
 * Chooses third-phase actions and handles its damage thresholds; each of the first three fills
 * clears the queue and queues a teleport run of 5 to 7 jumps. OnPrevSuppressed makes the boss
 * invincible and queues the phase-shift DangoAttackAction without clearing the queue first. With
 * units near on a passage, decisions alternate with attack-delay idles, and each decision turns
 * the boss to a random side before choosing.
 */
using System.Collections.Generic;

namespace GeburahBoss
{
    public class ThirdPhase : GeburahPhaseExectuion
    {
        private int fillCount = 0;

        private float teleportProb; // 순간이동 확률
        private float moveProb = 0.2f;
        private float hammerProb = 0.3f;
        private float spearProb = 0.3f;

        private bool _prevIsChase = false;

        public ThirdPhase(GeburahCoreScript geburah) : base(geburah)
        {
            geburah.SetPhase(GeburahPhase.P3);
            geburah.SetDamageFillEvent(OnDamageFilled);
        }

        public override void OnPrevSuppressed()
        {
            // A count of 10 means later fills match no case.
            fillCount = 10; // 중복 10
            geburah.IsInvincible = true;
            geburah.EnqeueAction(new DangoAttackAction(geburah, true)); // 4페이즈 변신
        }

        public void OnDamageFilled()
        {
            fillCount++;
            geburah.ClearActionQueue(); // 강제 종료
            switch (fillCount)
            {
                case 1:
                    geburah.EnqeueAction(new GreedyTelepeort(geburah, UnityEngine.Random.Range(5, 8)));
                    break;
                case 2:
                    geburah.EnqeueAction(new GreedyTelepeort(geburah, UnityEngine.Random.Range(5, 8)));
                    break;
                case 3:
                    geburah.EnqeueAction(new GreedyTelepeort(geburah, UnityEngine.Random.Range(5, 8)));
                    break;
            }
        }

        public override void Update() { }
        public override void FixedUpdate() { }

        public override GeburahAction GetNextAction(List<UnitModel> near)
        {
            if (near.Count == 0 || geburah.currentPassage == null)
            {
                // Off a passage, the boss always walks to a random node, whoever is near.
                if (geburah.currentPassage == null)
                {
                    return new MoveNodeAction(geburah, GetRandomNode());
                }
                if (UnityEngine.Random.value <= this.moveProb)
                {
                    return new MoveNodeAction(geburah, GetRandomNode());
                }
                else
                {
                    return new GeburahIdle(geburah, UnityEngine.Random.Range(3f, 5f));
                }
            }
            else
            {
                if (isPrevAttack)
                {
                    isPrevAttack = false;
                    return new GeburahIdle(geburah, false, GeburahStaticInfo.AttackDelay.GetRandomFloat());
                }
                else
                {
                    isPrevAttack = true;
                    float val = UnityEngine.Random.value;
                    UnitDirection dir = UnitDirection.RIGHT;
                    // The side is chosen 50/50 before the action, so whichever action follows
                    // starts out facing that way.
                    if (UnityEngine.Random.value > 0.5f)
                    {
                        dir = UnitDirection.LEFT;
                    }
                    geburah.movable.SetDirection(dir);
                    bool canSpearThrow = geburah.CanStartBloodyTree();
                    // spearThrow is the upper bound of the DangoAttackAction band. When
                    // BloodyTreeThrow is allowed, values above teleportProb and up to teleportProb
                    // + 0.3 throw, and the next 0.3 runs the Dango attack. When it is not allowed,
                    // the Dango band is the 0.3 just above teleportProb. Values beyond spearThrow
                    // fall through to the LongBird default attack.
                    float spearThrow = teleportProb + spearProb + (!canSpearThrow ? 0 : spearProb);
                    if (val <= teleportProb)
                    {
                        return new GreedyTelepeort(geburah, UnityEngine.Random.Range(5, 8));
                    }
                    else if (canSpearThrow && val <= teleportProb + spearProb)
                    {
                        return new BloodyTreeThrow(geburah, false);
                    }
                    else if (val <= spearThrow)
                    {
                        return new DangoAttackAction(geburah, false);
                    }
                    else
                    {
                        return new DefaultAttack(geburah
                           , GeburahStaticInfo.P3_LongBirdAttack.front
                           , GeburahStaticInfo.P3_LongBirdAttack.rear
                           , 1);
                    }
                }
            }
        }
    }
}
