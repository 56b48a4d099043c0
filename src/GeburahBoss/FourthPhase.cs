/*
 * Chooses actions for the fourth phase and raises the boss model's speed to 10 on entry. Through
 * isPrevAttack, each decision is followed on the next call by an attack-delay idle. The one
 * exception is a walk taken when the boss is off any passage, which resets the alternation.
 */
using System.Collections.Generic;

namespace GeburahBoss
{
    public class FourthPhase : GeburahPhaseExectuion
    {
        private float moveProb = 0.3f;
        private float idleChase = 0.4f;
        private float greedy = 0.5f;
        private float defaultAttackProb = 0.3f;

        private float p4Speed = 10f; // 속도

        public FourthPhase(GeburahCoreScript geburah) : base(geburah)
        {
            geburah.SetPhase(GeburahPhase.P4);
            (geburah.model as SefiraBossCreatureModel).speed = p4Speed;
        }
        public override void Update() { }
        public override void FixedUpdate() { }

        public override GeburahAction GetNextAction(List<UnitModel> near)
        {
            if (isPrevAttack)
            {
                isPrevAttack = false;
                return new GeburahIdle(geburah, false, GeburahStaticInfo.AttackDelay.GetRandomFloat());
            }
            else
            {
                isPrevAttack = true;
                if (near.Count == 0 || geburah.currentPassage == null)
                {
                    if (geburah.currentPassage == null)
                    {
                        // Resetting here means the walk is not followed by a delay idle.
                        isPrevAttack = false;
                        return new MoveNodeAction(geburah, GetRandomNode());
                    }
                    // With nobody near, one random value falls into bands: up to 0.4 chases, up to
                    // 0.7 (0.3 + 0.4) runs a GreedyThrow, and anything higher idles for 3 to 5
                    // seconds; for example, 0.55 gives a GreedyThrow.
                    float val = UnityEngine.Random.value;
                    if (val <= idleChase)
                    {
                        return new ChaseAction(geburah, 3f);
                    }
                    else if (val <= moveProb + idleChase)
                    {
                        return new GreedyThrow(geburah, UnityEngine.Random.Range(6, 9));
                    }
                    else
                    {
                        return new GeburahIdle(geburah, UnityEngine.Random.Range(3f, 5f));
                    }
                }
                else
                {
                    // Only units inside 3 by 3 can be attacked, and one of them is picked at
                    // random; with none, the attack band is skipped.
                    var rangedTarget = geburah.GetRangedTargets(near, 3f, 3f);

                    UnitModel target = null;
                    if (rangedTarget.Count > 0) target = rangedTarget[UnityEngine.Random.Range(0, rangedTarget.Count)];

                    float val = UnityEngine.Random.value;
                    if (val <= this.defaultAttackProb && target != null)
                    {
                        geburah.LookTarget(target);
                        return new DefaultAttack(geburah, 5f, 2f, 1);
                    }
                    else
                    {
                        // A fresh value is drawn here, so with a target in range the odds are 0.3
                        // attack, 0.35 GreedyThrow (0.7 × 0.5) and 0.35 chase.
                        val = UnityEngine.Random.value;
                        if (val <= greedy)
                        {
                            // Range(6, 9) gives 6, 7 or 8.
                            return new GreedyThrow(geburah, UnityEngine.Random.Range(6, 9));
                        }
                        else
                        {
                            // Chase
                            return new ChaseAction(geburah, 3f);
                        }
                    }
                }
            }
        }
    }
}
