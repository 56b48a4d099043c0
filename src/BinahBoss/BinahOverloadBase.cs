/*
 * An overload the Binah core casts on the facility (the class BinahOverload; its kinds are in
 * BinahOverload.cs). CastOverload overloads IsolatePercent of the contained creatures that can be
 * worked (at least one) for TimeLimit seconds, each work on them ProbReductionValue percent less
 * likely to succeed. A work started on one of them reduces it (OnReducedCreature: it sends a light
 * back to the core); when all are reduced the overload succeeds, when the time runs out first it
 * fails. Either way the core drops it (BinahCoreScript.ClearOverload). Interrupt calls it off
 * without an outcome.
 */
using System.Collections.Generic;
using UnityEngine;

namespace BinahBoss
{
    public class BinahOverload : IObserver
    {
        public BinahCoreScript binah;
        public OverloadType overloadType;

        public float TimeLimit = 60f;
        public float IsolatePercent = 0.15f;
        public int ProbReductionValue;

        public List<CreatureModel> overloadedCreatures = new List<CreatureModel>();

        private Timer _timeLimitTimer = new Timer();
        private bool _ended;

        public BinahOverload(BinahCoreScript binah, OverloadType overloadType)
        {
            this.binah = binah;
            this.overloadType = overloadType;
        }

        public virtual void CastOverload()
        {
            List<CreatureModel> candidates = new List<CreatureModel>();
            foreach (CreatureModel creature in CreatureManager.instance.GetCreatureList())
            {
                if (!creature.IsEscaped() && !creature.isOverloaded && creature.GetMaxWorkCount() > 0 && !creature.IsWorkingState())
                {
                    candidates.Add(creature);
                }
            }
            int count = Mathf.Min(candidates.Count, Mathf.Max(1, Mathf.RoundToInt(CreatureManager.instance.GetCreatureList().Length * IsolatePercent)));
            for (int i = 0; i < count; i++)
            {
                CreatureModel target = candidates[Random.Range(0, candidates.Count)];
                candidates.Remove(target);
                target.ActivateOverload(binah.BossBase.QliphothOverloadLevel, TimeLimit, overloadType);
                target.probReduction = ProbReductionValue;
                overloadedCreatures.Add(target);
            }
            _ended = false;
            _timeLimitTimer.StartTimer(TimeLimit);
            Notice.instance.Observe(NoticeName.OnWorkStart, this);
            Notice.instance.Observe(NoticeName.FixedUpdate, this);
            BinahCoreScript.Log(overloadType + " overload cast on " + overloadedCreatures.Count + " creatures");
        }

        /// <summary>
        /// Each fixed step of the core while the overload lasts.
        /// </summary>
        public virtual void OnExecute()
        {
        }

        /// <summary>
        /// A work has started on creature, one of the overloaded: it is reduced.
        /// </summary>
        public virtual void OnReducedCreature(CreatureModel creature)
        {
            overloadedCreatures.Remove(creature);
            creature.ClearProbReduction();
            GameObject obj = Prefab.LoadPrefab(BinahCoreScript.PrefabFolder + "BinahOverloadClearParticle");
            BinahOverloadClearParticle particle = obj.GetComponent<BinahOverloadClearParticle>();
            particle.Init(binah, creature.GetEntryNode().GetPosition(), overloadType);
            if (overloadedCreatures.Count == 0)
            {
                OnSuccess();
            }
        }

        public virtual void OnSuccess()
        {
            binah.OnOverloadSuccessParticle(overloadType);
            End();
        }

        /// <summary>
        /// The time ran out: the overloaded creatures left are let go as they are.
        /// </summary>
        public virtual void OnFail()
        {
            End();
        }

        private void End()
        {
            if (_ended)
            {
                return;
            }
            _ended = true;
            ReleaseCreatures();
            binah.ClearOverload(overloadType);
        }

        /// <summary>
        /// Called off by the core: the creatures are no longer overloaded by it.
        /// </summary>
        public virtual void Interrupt()
        {
            _ended = true;
            foreach (CreatureModel creature in overloadedCreatures)
            {
                if (creature.isOverloaded && creature.overloadType == overloadType)
                {
                    creature.CancelOverload();
                }
            }
            ReleaseCreatures();
            OnDestroy();
        }

        private void ReleaseCreatures()
        {
            foreach (CreatureModel creature in overloadedCreatures)
            {
                creature.ClearProbReduction();
            }
            overloadedCreatures.Clear();
            _timeLimitTimer.StopTimer();
        }

        /// <summary>
        /// The core has dropped the overload.
        /// </summary>
        public virtual void OnDestroy()
        {
            Notice.instance.Remove(NoticeName.OnWorkStart, this);
            Notice.instance.Remove(NoticeName.FixedUpdate, this);
            if (binah.AnimScript != null)
            {
                binah.AnimScript.TurnOffBodyEffect(overloadType);
            }
        }

        public void OnNotice(string notice, params object[] param)
        {
            if (_ended)
            {
                return;
            }
            if (notice == NoticeName.OnWorkStart)
            {
                CreatureModel creature = param[0] as CreatureModel;
                if (creature != null && overloadedCreatures.Contains(creature))
                {
                    OnReducedCreature(creature);
                }
            }
            else if (notice == NoticeName.FixedUpdate && _timeLimitTimer.RunTimer())
            {
                OnFail();
            }
        }
    }
}
