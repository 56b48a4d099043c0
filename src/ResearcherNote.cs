/*
 * Lets an agent equip a kit that adds a work-stat buff, then watches how the kit is used and, in
 * certain cases, blows the agent up. The kit listener tracks three things: time equipped, whether
 * the agent entered a room whose creature has the ORDEAL work type, and total damage taken.
 * Breaking a release or damage rule attaches an explosion buff. That buff makes the agent panic,
 * and when it ends it kills them with gore effects. If the explosion came from damage, it also
 * deals red damage to nearby targets in the same passage.
 */
using System;
using UnityEngine;
public class ResearcherNote : CreatureBase
{
    public ResearcherNote()
    {
    }

    public override void OnInit()
    {
        base.OnInit();
        // kitEvent is created here, and OnViewInit below calls into it, so OnInit must run before
        // OnViewInit.
        kitEvent = new ResearcherNoteKit(this);
    }

    public override void OnViewInit(CreatureUnit unit)
    {
        base.OnViewInit(unit);
        kitEvent.OnViewInit(unit);
    }

    public class ResearcherNoteExplosionBuf : UnitBuf
    {
        private ResearcherNote _note;
        private const string explosionSound = "creature/deathangel/Lucifer_yaduafinish_poof";
        private const string explosionBigSound = "creature/match_girl/explosion_large_01";
        private const string sefiraEffect = "Effect/Creature/MatchGirl/MatchGirl_Sefira";
        private const float effectLength = 5.5f;
        private const int recoil = 3;
        private const float _explodeDamage = 30f;
        private const float _range = 10f;

        private bool _splash;

        /// <summary>
        /// The damage path passes splash as true and the release path passes false, so only
        /// damage-triggered explosions hurt other units and play the large effect and sound.
        /// </summary>
        public ResearcherNoteExplosionBuf(ResearcherNote note, bool splash)
        {
            _note = note;
            _splash = splash;
            type = UnitBufType.RESEARCHER_NOTE_EXPLOSION;
            // OnDestroy explodes only once remainTime has reached zero, so the agent panics for
            // about one second first.
            remainTime = 1f;
        }

        public override void Init(UnitModel model)
        {
            base.Init(model);
            var actor = model as AgentModel;
            // Non-agent units get neither the panic state nor, later, an explosion.
            if (actor == null) return;
            actor.LoseControl();
            actor.SetWorkerFaceType(WorkerSprite.WorkerFaceType.PANIC);
            actor.workerAnimator.SetBool("Panic", true);
            actor.workerAnimator.SetTrigger("Suicide");
        }

        public override void OnUnitDie()
        {
            base.OnUnitDie();
            // If the unit dies while remainTime is still positive, OnDestroy returns early and no
            // explosion happens.
            Destroy();
        }

        public override void OnDestroy()
        {
            if (remainTime > 0f) return;
            var actor = model as AgentModel;
            if (actor == null) return;
            Explode(actor, _splash);
        }

        private void Explode(AgentModel actor, bool splash)
        {
            var passageObjectModel = actor.GetMovableNode().GetPassage();
            if (passageObjectModel != null)
            {
                if (splash)
                {
                    // Only targets that have entered the actor's passage are checked, so units in
                    // other passages are never hit.
                    foreach (var node in passageObjectModel.GetEnteredTargetsAsArray())
                    {
                        var unit = node.GetUnit();
                        if (unit == null) continue;
                        if (!unit.IsAttackTargetable()) continue;
                        if (MovableObjectNode.GetDistance(actor.GetMovableNode(), node) < _range)
                        {
                            // Each qualifying unit closer than 10 takes a flat 30 red damage.
                            unit.TakeDamage(new DamageInfo(RwbpType.R, _explodeDamage));
                        }
                    }
                }
            }
            actor.Die();
            // MakeExplodeEffect hides the worker's game object, so this runs after Die on the
            // model.
            MakeExplodeEffect(actor, 2.0f);
            if (splash)
            {
                _note.MakingEffect(sefiraEffect, effectLength, string.Empty, actor.GetMovableNode().GetCurrentViewPosition(), recoil);
            }
            SoundEffectPlayer.PlayOnce(explosionSound, actor.GetCurrentViewPosition());
            if (splash) SoundEffectPlayer.PlayOnce(explosionBigSound, actor.GetCurrentViewPosition());
        }

        public void MakeExplodeEffect(WorkerModel target, float size)
        {
            ExplodeGutEffect exGutEffect = null;
            WorkerUnit workerUnit = target.GetWorkerUnit();

            if (workerUnit == null) return;

            // MakeEffects fills exGutEffect through ref; if it returns false, no particles are set
            // up, but the worker is still hidden below.
            if (ExplodeGutManager.instance.MakeEffects(workerUnit.gameObject.transform.position, ref exGutEffect))
            {
                // Random.Range with integer bounds excludes the maximum, so this gives 3 to 8
                // particles.
                exGutEffect.particleCount = UnityEngine.Random.Range(3, 9);
                exGutEffect.ground = target.GetMovableNode().GetCurrentViewPosition().y;
                exGutEffect.SetEffectSize(size);
                exGutEffect.Shoot(ExplodeGutEffect.Directional.CENTRAL, null);

                if (target.GetMovableNode().GetPassage() != null)
                {
                    exGutEffect.SetCurrentPassage(target.GetMovableNode().GetPassage());
                }
            }

            workerUnit.gameObject.SetActive(false);
        }
    }
    public class ResearcherNoteEquipBuf : UnitStatBuf
    {
        public ResearcherNoteEquipBuf() : base(0f, UnitBufType.RESEARCHER_NOTE)
        {
        }

        public override void Init(UnitModel model)
        {
            base.Init(model);
            // Adds 20 to the work stat while this buff is on the unit; OnReleaseKitEquip removes
            // it.
            primaryStat.work = 20;
            if (model is WorkerModel)
            {
                WorkerModel workerModel = model as WorkerModel;
                WorkerUnit workerUnit = workerModel.GetWorkerUnit();
                if (workerUnit != null)
                {
                    StatAdditionEffect.MakeEffect(RwbpType.B, workerUnit.animRoot);
                }
            }
        }

        /// <summary>
        /// The empty override means the base class's per-frame logic never runs for this buff.
        /// </summary>
        public override void FixedUpdate()
        {
        }
    }

    public class ResearcherNoteKit : CreatureBase.KitEquipEventListener
    {
        private ResearcherNote model;
        /// <summary>
        /// The limit is exceeded only strictly, and physical and mental damage share one counter:
        /// for example, 40 physical plus 25 mental is 65, which triggers an explosion, while a
        /// total of exactly 60 does not.
        /// </summary>
        private const float damageLimit = 60f;
        private float _gainedDamage;
        private bool _creatureManaged;
        private float _equipElapsedTime;
        private KitEquipCreatureAnim anim;

        public ResearcherNoteKit(ResearcherNote m)
        {
            model = m;
        }

        public override void OnViewInit(CreatureUnit unit)
        {
            base.OnViewInit(unit);
            anim = (KitEquipCreatureAnim)unit.animTarget;
        }
        /// <summary>
        /// Resets all tracking so each equip is judged on its own; anim must already be set by
        /// OnViewInit.
        /// </summary>
        public override void OnUseKit(AgentModel actor)
        {
            _equipElapsedTime = 0f;
            _gainedDamage = 0f;
            _creatureManaged = false;
            anim.OnEquip();
            actor.AddUnitBuf(new ResearcherNoteEquipBuf());
        }
        public override void OnEnterRoom(AgentModel actor, UseSkill skill)
        {
            // One entry into ORDEAL work sets the flag for the rest of this equip, and only
            // OnUseKit clears it.
            if (skill.targetCreature.metaInfo.creatureWorkType == CreatureWorkType.ORDEAL)
            {
                _creatureManaged = true;
            }
        }
        public override void OnFixedUpdateInKitEquip(AgentModel actor)
        {
            // This is called from a fixed update, where Unity's Time.deltaTime returns the fixed
            // step, so the total is seconds of equip time.
            _equipElapsedTime += Time.deltaTime;
        }

        public override void OnCommandReleaseKitEquip(AgentModel actor)
        {
            // These guards stop a second explosion buff from stacking and spare invincible agents.
            if (actor.HasUnitBuf(UnitBufType.RESEARCHER_NOTE_EXPLOSION)) return;
            if (actor.invincible) return;
            // Releasing at 25 seconds always explodes; releasing at 30 seconds or later explodes
            // only if no ORDEAL work was entered. Neither case splashes.
            if (_equipElapsedTime < 30f)
            {
                actor.AddUnitBuf(new ResearcherNoteExplosionBuf(model, false));
                return;
            }
            if (!_creatureManaged)
            {
                actor.AddUnitBuf(new ResearcherNoteExplosionBuf(model, false));
                return;
            }
        }

        public override void OnTakeDamagePhysical(WorkerModel actor, float damage)
        {
            _gainedDamage += damage;
            if (_gainedDamage > damageLimit)
            {
                // The counter is not reset after the limit is passed, so every later hit reaches
                // these checks again; the buff check prevents duplicates.
                if (actor.HasUnitBuf(UnitBufType.RESEARCHER_NOTE_EXPLOSION)) return;
                if (actor.invincible) return;
                actor.AddUnitBuf(new ResearcherNoteExplosionBuf(model, true));
            }
        }
        public override void OnTakeDamageMental(WorkerModel actor, float damage)
        {
            _gainedDamage += damage;
            if (_gainedDamage > damageLimit)
            {
                if (actor.HasUnitBuf(UnitBufType.RESEARCHER_NOTE_EXPLOSION)) return;
                if (actor.invincible) return;
                actor.AddUnitBuf(new ResearcherNoteExplosionBuf(model, true));
            }
        }
        public override void OnReleaseKitEquip(AgentModel actor, bool stageEnd)
        {
            anim.OnReturn();
            // Removing the equip buff ends the +20 work bonus; an explosion buff already attached
            // is left in place.
            actor.RemoveUnitBuf(actor.GetUnitBufByType(UnitBufType.RESEARCHER_NOTE));
        }
    }

}
