/*
 * Four overload variants for the boss. Each constructor sets a time limit, isolate percent and
 * probability reduction, and each variant ends through OnSuccess or OnFail before handing off to
 * the base overload. Golden strips the boss's recovery buff when it starts; success stuns the boss
 * with an emptied action queue, and failure restores the healing buff. Black fog keeps one fog
 * buff on the boss; success removes it and opens a timed FATAL defence window. Wave spawns one
 * projectile per overloaded creature, cancels a creature's projectile when that creature is
 * reduced, and hands the rest to the boss on failure. Column cancels or fires the EightColumn it
 * was given.
 */
using System.Collections.Generic;
using UnityEngine;

namespace BinahBoss
{
    public class GoldenOverload : BinahOverload
    {
        /// <summary>
        /// The phase switch gives every phase the same 0.15, and a phase outside the three cases
        /// leaves IsolatePercent untouched here.
        /// </summary>
        public GoldenOverload(BinahCoreScript binah) : base(binah, OverloadType.GOLDEN)
        {
            switch (binah.Phase)
            {
                case BinahPhase.P1:
                    IsolatePercent = 0.15f;
                    break;
                case BinahPhase.P2:
                    IsolatePercent = 0.15f;
                    break;
                case BinahPhase.P3:
                    IsolatePercent = 0.15f;
                    break;
            }
            ProbReductionValue = 0;
            TimeLimit = 60f;

            // Removing any BINAH_RECOVER buff here stops the healing left by an earlier failed
            // golden overload as soon as a new one begins; OnFail adds it back.
            UnitBuf buf = binah.model.GetUnitBufByType(UnitBufType.BINAH_RECOVER);
            if(buf != null)
            {
                binah.model.RemoveUnitBuf(buf);
            }
        }
        /// <summary>
        /// The description is posted before base.OnSuccess. The current action is then interrupted
        /// and the queue emptied, so the idle, lasting a random BinahGroggyTime, becomes the boss's
        /// only queued action.
        /// </summary>
        public override void OnSuccess()
        {
            binah.MakeBattleDesc(BinahStaticData.ID_GoldenOverload_Success);
            base.OnSuccess();

            binah.InterruptCurrentAction();
            binah.ClearActionQueue();
            binah.EnqueueAction(new BinahIdle(binah, BinahStaticData.BinahGroggyTime.GetRandomFloat(), true));
            
        }
        public override void OnFail()
        {
            binah.MakeBattleDesc(BinahStaticData.ID_GoldenOverload_Failure);
            // Failure gives the boss the one-hp-per-tick heal of BinahRecoverBuf, which a later
            // golden overload's constructor removes.
            binah.model.AddUnitBuf(new BinahRecoverBuf(binah));
            base.OnFail();
        }
    }
    public class BlackFogOverload : BinahOverload
    {
        /// <summary>
        /// Either the fog buff the boss already carries or a new one added in the constructor; this
        /// same instance is removed on success.
        /// </summary>
        private BinahBlackFogBuf blackFogBuf;
        public BlackFogOverload(BinahCoreScript binah) : base(binah, OverloadType.BLACKFOG)
        {
            ProbReductionValue = 10;
            TimeLimit = 45f;
            switch(binah.Phase)
            {
                case BinahPhase.P1:
                    IsolatePercent = 0.15f;
                    break;
                case BinahPhase.P2:
                    IsolatePercent = 0.15f;
                    break;
                case BinahPhase.P3:
                    IsolatePercent = 0.15f;
                    break;
            }



            // Reusing an existing BINAH_BLACKFOG buff keeps a single fog source on the boss when
            // black fog overloads repeat.
            if (binah.model.HasUnitBuf(UnitBufType.BINAH_BLACKFOG))
            {
                blackFogBuf = binah.model.GetUnitBufByType(UnitBufType.BINAH_BLACKFOG) as BinahBlackFogBuf;
            }
            else
            {
                blackFogBuf = new BinahBlackFogBuf(binah);
                binah.model.AddUnitBuf(blackFogBuf);
            }
        }

        /// <summary>
        /// The boss switches to RESIST defence only once the overload is cast, after the base cast.
        /// </summary>
        public override void CastOverload()
        {
            base.CastOverload();
            binah.SetDefenseType(BinahDefenseType.RESIST);
        }
        public override void OnSuccess()
        {
            binah.MakeBattleDesc(BinahStaticData.ID_BlackOverload_Success);
            base.OnSuccess();
            // Success turns defence to FATAL and calls SetDefenseReturnTimer with 30 seconds;
            // OnFail does not touch the defence or the fog buff here.
            binah.SetDefenseType(BinahDefenseType.FATAL);
            binah.model.RemoveUnitBuf(blackFogBuf);

            binah.SetDefenseReturnTimer(30f);
        }
        public override void OnFail()
        {
            binah.MakeBattleDesc(BinahStaticData.ID_BlackOverload_Failure);
            base.OnFail();
        }
    }

    public class WaveOverload : BinahOverload
    {
        /// <summary>
        /// Maps a creature's instanceId to the wave projectile spawned for it, so a reduced
        /// creature can cancel its own wave and a failure can pass the remaining waves to the boss.
        /// </summary>
        private Dictionary<long, ProjectileModel> dictionary = new Dictionary<long, ProjectileModel>();

        /// <summary>
        /// There is no P1 case and TimeLimit is not set here. ClearWave runs first so waves from
        /// earlier overloads are gone before new ones spawn.
        /// </summary>
        public WaveOverload(BinahCoreScript binah) : base(binah, OverloadType.WAVE)
        {
            ProbReductionValue = 5;
            switch (binah.Phase)
            {
                case BinahPhase.P2:
                    IsolatePercent = 0.15f;
                    break;
                case BinahPhase.P3:
                    IsolatePercent = 0.15f;
                    break;
            }

            binah.ClearWave();
        }

        public override void CastOverload()
        {
            base.CastOverload();

            if (overloadedCreatures.Count == 0) return;
            foreach (var creature in overloadedCreatures)
            {
                // One projectile per overloaded creature: the model is bound to a freshly loaded
                // BinahWave prefab parented to the current effect layer, and both its
                // ProjectileUnit and BinahWave components are initialised with it.
                var model = new ProjectileModel(binah.model, 4f);

                var prefab = Prefab.LoadPrefab("Effect/SefiraBoss/BinahBoss/BinahWave").GetComponent<ProjectileUnit>();
                var unit = prefab.GetComponent<BinahWave>();
                prefab.transform.SetParent(EffectLayer.currentLayer.transform);
                model.SetUnit(prefab);
                prefab.Init(model);
                unit.Init(binah, model, prefab);
                // Dictionary.Add throws ArgumentException on a repeated key, so each instanceId in
                // overloadedCreatures must be distinct.
                dictionary.Add(creature.instanceId, model);
            }
        }
        public override void OnReducedCreature(CreatureModel creature)
        {
            ProjectileModel model = null;

            // Creatures without a spawned wave go straight to the base handling.
            if(dictionary.TryGetValue(creature.instanceId, out model))
            {
                BinahWave wave = model.unit.gameObject.GetComponent<BinahWave>();
                wave.OnDestroied();
                dictionary.Remove(creature.instanceId);
            }
            base.OnReducedCreature(creature);
        }
        public override void OnSuccess()
        {
            binah.MakeBattleDesc(BinahStaticData.ID_WaveOverload_Success);
            base.OnSuccess();
        }
        public override void OnFail()
        {
            binah.MakeBattleDesc(BinahStaticData.ID_WaveOverload_Failure);

            // Only waves whose creatures were never reduced are left in the dictionary, and these
            // are the ones handed to the boss.
            foreach (var wave in dictionary.Values)
            {
                binah.AddWave(wave);
            }

            base.OnFail();
        }
    }

    public class ColumnOverload : BinahOverload
    {
        /// <summary>
        /// The EightColumn action this overload belongs to; success cancels it and failure makes it
        /// shoot.
        /// </summary>
        private EightColumn action;

        public ColumnOverload(BinahCoreScript binah, EightColumn column) : base(binah, OverloadType.COLUMN)
        {
            action = column;
            TimeLimit = 45f;
            IsolatePercent = 0.2f;
            ProbReductionValue = 20;
        }
        public override void OnExecute()
        {
            base.OnExecute();
        }
        public override void OnSuccess()
        {
            binah.MakeBattleDesc(BinahStaticData.ID_ColumnOverload_Success);
            // Both outcomes reset defence to DEFAULT after resolving the column and before the
            // base handling.
            action.OnCancel();
            binah.SetDefenseType(BinahDefenseType.DEFAULT);
            base.OnSuccess();
        }
        public override void OnFail()
        {
            binah.MakeBattleDesc(BinahStaticData.ID_ColumnOverload_Failure);
            action.OnShoot();
            binah.SetDefenseType(BinahDefenseType.DEFAULT);
            base.OnFail();
        }
    }
}
