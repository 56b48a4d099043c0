/*
 * The white night: what the plague doctor becomes with its twelfth blessing. It stands loose in
 * its corridor, and its blessed come as its apostles: each living one dies and an apostle of its
 * kind (ApostleStaticInfo) rises in its place, the twelfth becoming the betrayer instead
 * (DeathAngelBetrayerBuf); the clock shows the advent (AdventClockUI) and then the apostles set
 * out (OnAdventEnd). Every pulseTime its light strikes every unit of its department but its own
 * (GiveGlobalDamage). Nothing harms it; only a confession beats it (OnSuppressedByConfess), and
 * then the apostles fall with it and the creature is the plague doctor again (ChangeScript).
 */
using System.Collections.Generic;
using UnityEngine;

namespace WhiteNightSpace
{
    public class DeathAngel : CreatureBase
    {
        public const string scriptName = "WhiteNightSpace.DeathAngel";
        private const float pulseTime = 15f;
        private static DamageInfo lightDamage = new DamageInfo(RwbpType.P, 10, 15);

        private List<ApostleData> apostleData = new List<ApostleData>();
        private List<ApostleGenData> genList = new List<ApostleGenData>();
        private List<DeathAngelApostle> apostles = new List<DeathAngelApostle>();
        private List<AgentModel> betrayers = new List<AgentModel>();
        private bool killedByConfess;
        private CreatureCameraUtil.CreatureCameraUtil escapeSense;
        private Timer pulseTimer = new Timer();

        public DeathAngelAnim AnimScript
        {
            get { return Unit == null ? null : Unit.animTarget as DeathAngelAnim; }
        }

        /// <summary>
        /// The department the white night stands in.
        /// </summary>
        public Sefira CurrentSefira
        {
            get
            {
                PassageObjectModel passage = currentPassage;
                return passage != null && passage.GetSefira() != null ? passage.GetSefira() : model.sefira;
            }
        }

        /// <summary>
        /// Gives model the script (its OnInit runs), and its view the look named animName (the
        /// script's OnViewInit runs).
        /// </summary>
        public static void ChangeScript(CreatureModel model, CreatureBase script, string animName)
        {
            model.script = script;
            script.SetModel(model);
            script.OnInit();
            CreatureUnit unit = model.Unit;
            if (unit == null)
            {
                return;
            }
            if (unit.animTarget != null)
            {
                Object.Destroy(unit.animTarget.gameObject);
                unit.animTarget = null;
            }
            unit.Init(model, animName);
            model.SetUnit(unit);
        }

        public void SetApostles(List<ApostleData> data)
        {
            apostleData = new List<ApostleData>(data);
        }

        public List<string> GetApostleNames()
        {
            List<string> names = new List<string>();
            foreach (ApostleData data in apostleData)
            {
                names.Add(data.Name);
            }
            return names;
        }

        public override void OnViewInit(CreatureUnit unit)
        {
            base.OnViewInit(unit);
            if (AnimScript != null)
            {
                AnimScript.SetScript(this);
            }
        }

        public void SetCameraUtil(CreatureCameraUtil.CreatureCameraUtil_Inspector inspector)
        {
            escapeSense = new CreatureCameraUtil.CreatureCameraUtil(model, inspector);
        }

        /// <summary>
        /// Each frame, from the view: out of the camera's sight the white night moves less.
        /// </summary>
        public void Update()
        {
            if (escapeSense != null && AnimScript != null && model.IsEscapedOnlyEscape())
            {
                AnimScript.SetLessMovement(!escapeSense.CheckCamera());
            }
        }

        #region advent

        /// <summary>
        /// The white night comes: it is loose, and its blessed rise as apostles.
        /// </summary>
        public void Advent()
        {
            killedByConfess = false;
            model.Escape();
            if (AnimScript != null)
            {
                AnimScript.OnEscape();
            }
            MakeApostles();
            AdventClockUI clock = AnimScript == null ? null : AnimScript.AdventClockUI;
            if (clock == null)
            {
                foreach (ApostleGenData gen in genList)
                {
                    Convert(gen);
                }
                OnAdventEnd();
                return;
            }
            clock.SetAdventEffectEndEvent(OnAdventEnd);
            clock.StartAdventEvent();
            clock.AdventTimerStart(genList);
        }

        private void MakeApostles()
        {
            genList.Clear();
            apostles.Clear();
            betrayers.Clear();
            for (int i = 0; i < apostleData.Count; i++)
            {
                ApostleData data = apostleData[i];
                AgentModel agent = AgentManager.instance.GetAgent(data.instId);
                if (agent == null || agent.IsDead())
                {
                    continue;
                }
                ApostleGenData gen = new ApostleGenData(agent, data, i);
                ApostleType type = ApostleStaticInfo.GetApostleType(i);
                if (type == ApostleType.BETRAYER)
                {
                    betrayers.Add(agent);
                    agent.AddUnitBuf(new DeathAngelBetrayerBuf(this, data));
                    continue;
                }
                string script;
                string prefab;
                ApostleStaticInfo.GetApostleGenInfo(type, out script, out prefab);
                // The apostle knows its agent, angel and place before its view is bound, which reads them.
                ChildCreatureModel child = new ChildCreatureModel(CreatureManager.instance.NextInstanceId(), model, script, prefab);
                DeathAngelApostle apostle = child.script as DeathAngelApostle;
                if (apostle == null)
                {
                    continue;
                }
                apostle.SetAngel(this);
                apostle.data = data;
                apostle.Index = i;
                apostle.apostleType = type;
                apostle.statType = System.Array.IndexOf(ApostleStaticInfo.GuardApostleAry, i) >= 0 ? ApostleStatType.GUARDIAN : ApostleStatType.NORMAL;
                model.AddChild(child);
                child.GetMovableNode().Assign(agent.GetMovableNode());
                if (child.Unit != null)
                {
                    child.Unit.gameObject.SetActive(false);
                }
                gen.AposlteModel = child;
                apostles.Add(apostle);
                genList.Add(gen);
            }
        }

        /// <summary>
        /// With no clock to show it: the agent dies and its apostle rises.
        /// </summary>
        private void Convert(ApostleGenData gen)
        {
            if (gen.target.HasUnitBuf(UnitBufType.OTHER_WORLD_PORTRAIT_VICTIM))
            {
                CreatureModel portrait = CreatureManager.instance.FindCreature(300104L);
                if (portrait != null && portrait.script is OtherWorldPortrait)
                {
                    (portrait.script as OtherWorldPortrait).ReleaseVictim(gen.target as AgentModel);
                }
            }
            gen.target.invincible = false;
            gen.target.Die();
            if (gen.AposlteModel != null && gen.AposlteModel.Unit != null)
            {
                gen.AposlteModel.Unit.gameObject.SetActive(true);
            }
            (gen.AposlteModel.script as DeathAngelApostle).Escape();
        }

        public void OnAdventEnd()
        {
            foreach (DeathAngelApostle apostle in apostles)
            {
                apostle.OnAdventEnd();
            }
            pulseTimer.StartTimer(pulseTime);
        }

        #endregion

        #region loose

        public override void UniqueEscape()
        {
            base.UniqueEscape();
            if (pulseTimer.RunTimer())
            {
                pulseTimer.StartTimer(pulseTime);
                Pulse();
            }
        }

        /// <summary>
        /// Its light reaches every unit of the department it stands in.
        /// </summary>
        private void Pulse()
        {
            Sefira sefira = CurrentSefira;
            if (sefira == null)
            {
                return;
            }
            List<UnitModel> targets = new List<UnitModel>();
            foreach (PassageObjectModel passage in sefira.passageList)
            {
                foreach (MovableObjectNode node in passage.GetEnteredTargets())
                {
                    UnitModel unit = node.GetUnit();
                    if (unit != null && !targets.Contains(unit))
                    {
                        targets.Add(unit);
                    }
                }
            }
            foreach (UnitModel unit in targets)
            {
                GiveGlobalDamage(unit);
            }
        }

        /// <summary>
        /// The light strikes target, unless it is the white night's own: itself, an apostle or
        /// the betrayer.
        /// </summary>
        public void GiveGlobalDamage(UnitModel target)
        {
            if (target == null || target == model || target.hp <= 0f || !target.IsAttackTargetable())
            {
                return;
            }
            CreatureModel creature = target as CreatureModel;
            if (creature != null && (creature.script is DeathAngel || creature.script is DeathAngelApostle))
            {
                return;
            }
            if (target.HasUnitBuf(UnitBufType.DEATH_ANGEL_BETRAYER))
            {
                return;
            }
            target.TakeDamage(model, lightDamage.Copy());
            DamageParticleEffect.Invoker(target, lightDamage.type, model);
        }

        public override bool CanTakeDamage(UnitModel attacker, DamageInfo dmg)
        {
            return false;
        }

        public override bool IsAttackTargetable()
        {
            return false;
        }

        public override bool IsSuppressable()
        {
            return false;
        }

        public override bool IsAutoSuppressable()
        {
            return false;
        }

        public override bool IsIndirectSuppressable()
        {
            return false;
        }

        #endregion

        #region end

        /// <summary>
        /// Confessed to: the white night falls.
        /// </summary>
        public void OnSuppressedByConfess(OneBadManyGood confessor)
        {
            if (!model.IsEscapedOnlyEscape())
            {
                return;
            }
            killedByConfess = true;
            model.hp = 0f;
            model.Suppressed();
        }

        public bool IsKilledByConfess()
        {
            return killedByConfess;
        }

        public override void OnSuppressed()
        {
            base.OnSuppressed();
            pulseTimer.StopTimer();
            foreach (DeathAngelApostle apostle in apostles)
            {
                apostle.OnDeathAngelSuppressed();
                apostle.model.Suppressed();
            }
            apostles.Clear();
            foreach (AgentModel betrayer in betrayers)
            {
                DeathAngelBetrayerBuf buf = betrayer.GetUnitBufByType(UnitBufType.DEATH_ANGEL_BETRAYER) as DeathAngelBetrayerBuf;
                if (buf != null)
                {
                    buf.OnDeathAngelSuppressed();
                }
            }
            betrayers.Clear();
            if (AnimScript != null)
            {
                AnimScript.PlayDeadMotion();
            }
        }

        /// <summary>
        /// Back in the room, the creature is the plague doctor again.
        /// </summary>
        public override void OnReturn()
        {
            base.OnReturn();
            ChangeScript(model, new PlagueDoctor(), PlagueDoctor.scriptName);
        }

        /// <summary>
        /// The day ends with the white night loose: the next day begins with the doctor.
        /// </summary>
        public override void OnStageRelease()
        {
            base.OnStageRelease();
            pulseTimer.StopTimer();
            apostles.Clear();
            betrayers.Clear();
            ChangeScript(model, new PlagueDoctor(), PlagueDoctor.scriptName);
        }

        #endregion
    }
}
