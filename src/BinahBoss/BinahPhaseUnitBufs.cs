/*
 * Status effects for the boss fight, each a UnitBuf subclass whose constructor sets its type,
 * duration or duplicate rule and whose FixedUpdate or MovementScale does the work. The black fog
 * buff on the boss ticks once a second and gives every nearby agent that lacks one a ten-second
 * justice debuff. That debuff lowers the agent's battle stat without pushing it below 10 and
 * attaches a visual effect to the agent. The slow and wave debuffs scale movement, and the recover
 * buff heals the boss by one hp each second while spawning an effect.
 */
using System.Collections.Generic;
using UnityEngine;

namespace BinahBoss
{
    public class BinahNearSlowBuf : UnitBuf
    {
        float speedDownValue;
        /// <summary>
        /// Duration given at construction; Reset restores remainTime to it to extend the slow.
        /// </summary>
        float defaultMax;

        public BinahNearSlowBuf(float speedDownMult, float time) : base()
        {
            speedDownValue = speedDownMult;
            type = UnitBufType.BINAH_SLOWDOWN;
            remainTime = time;
            defaultMax = time;
        }

        public override void FixedUpdate()
        {
            base.FixedUpdate();
        }
        public void Reset()
        {
            remainTime = defaultMax;
        }
        public override float MovementScale()
        {
            // Speed is cut by speedDownValue but never below half: 0.3 gives 0.7, while 0.8 gives
            // 0.2, which is raised to 0.5.
            return Mathf.Max(1f - speedDownValue, 0.5f);
        }
    }

    public class BinahBlackFogBuf : UnitBuf
    {
        private BinahCoreScript binah;
        private Timer timer = new Timer();

        public BinahBlackFogBuf(BinahCoreScript binah) : base()
        {
            this.binah = binah;
            type = UnitBufType.BINAH_BLACKFOG;
            duplicateType = BufDuplicateType.ONLY_ONE;
            // The first round of debuffs comes one second after the buff is created.
            timer.StartTimer(1f);
        }

        public override void FixedUpdate()
        {
            // Each expiry restarts the one-second timer, so agents are scanned once per second.
            if(timer.RunTimer())
            {
                timer.StartTimer(1f);
                var list = binah.GetNear<AgentModel>(false, -1f);
                var newlist = new List<AgentModel>();
                // newlist skips agents already carrying a justice debuff and any agent listed
                // twice, so one pass adds at most one debuff per agent.
                foreach(AgentModel agent in list)
                {
                    if (agent.HasUnitBuf(UnitBufType.BINAH_JUSTICEDEBUF)) continue;
                    if (newlist.Contains(agent)) continue;
                    newlist.Add(agent);
                }
                foreach(var agent in newlist)
                {
                    agent.AddUnitBuf(new BinahJusticeDebuf(10f));
                }
            }
        }

    }

    public class BinahJusticeDebuf : UnitStatBuf
    {
        /// <summary>
        /// Battle stat floor that this debuff never pushes an agent below.
        /// </summary>
        const float P_min = 10f;

        bool lateInit = false;
        AgentModel agent;
        /// <summary>
        /// Maximum battle reduction; it starts at 10, and Init sets it to 15 through
        /// SetReduceValue.
        /// </summary>
        float _reduceVal = 10f;
        float P_buf
        {
            get
            {
                return _reduceVal;
            }
        }
        const string unitEffectSrc = "Effect/SefiraBoss/BinahBoss/Effect/BinahAgentSlow";
        GameObject attach;
        public BinahJusticeDebuf(float time) : base(time)
        {
            type = UnitBufType.BINAH_JUSTICEDEBUF;
        }

        public override void Init(UnitModel model)
        {
            // Only agents get the effect object, attached to their unit with a zeroed local
            // transform. SetReduceValue(15) also clears lateInit, so the stat is computed on the
            // next FixedUpdate.
            base.Init(model);
            if(model is AgentModel)
            {
                agent = model as AgentModel;
                attach = Prefab.LoadPrefab(unitEffectSrc);
                AgentUnit unit = agent.GetUnit();
                attach.transform.SetParent(unit.transform);
                attach.transform.localPosition = Vector3.zero;
                attach.transform.localRotation = Quaternion.Euler(Vector3.zero);
                attach.transform.localScale = Vector3.one;
            }
            SetReduceValue(15f);
        }

        public override void FixedUpdate()
        {
            // The stat change is computed on the first FixedUpdate after Init or SetReduceValue,
            // not in Init itself.
            if(!lateInit)
            {
                LateInit();
                lateInit = true;
            }
            base.FixedUpdate();
        }

        void LateInit()
        {
            if (agent == null) return;
            // All stat deltas are zeroed first, so only the battle reduction below applies.
            primaryStat.hp = 0;
            primaryStat.mental = 0;
            primaryStat.work = 0;
            primaryStat.battle = 0;
            var pri = agent.GetPrimaryStatBuf();
            // The current battle value is the base stat plus title bonus plus the agent's primary
            // stat buff total.
            var p_current = agent.primaryStat.battle + agent.titleBonus.battle + pri.battle;

            // The reduction is the smaller of P_buf and the amount above P_min. With battle 30 and
            // P_buf 15 it is -15; with battle 20 it is -(20 - 10) = -10; at 10 or below it stays
            // 0.
            if (p_current > P_min)
            {
                if ((p_current - P_min) > P_buf)
                {
                    primaryStat.battle = -(int)P_buf;
                }
                else
                {
                    primaryStat.battle = -(int)(p_current - P_min);
                }
            }
            // agentUI is re-initialised so the changed stat is shown.
            agent.GetUnit().agentUI.Init(agent);
        }

        /// <summary>
        /// Default : 15f
        /// </summary>
        public void SetReduceValue(float val)
        {
            _reduceVal = val;
            lateInit = false;
        }

        public override void OnDestroy()
        {
            // The effect object is destroyed both when the buff ends here and when the unit dies
            // in OnUnitDie.
            if(attach != null)
            {
                GameObject.Destroy(attach);
            }
            base.OnDestroy();
        }

        public override void OnUnitDie()
        {
            base.OnUnitDie();
            if (attach != null)
            {
                GameObject.Destroy(attach);
            }
        }
    }

    public class BinahWaveDebuf : UnitBuf
    {
        private float speedMult = 1f;
        public BinahWaveDebuf(float speedMult, float time)
        {
            type = UnitBufType.BINAH_WAVE_DEBUF;
            duplicateType = BufDuplicateType.ONLY_ONE;
            remainTime = time;
            this.speedMult = speedMult;
        }

        public override float MovementScale()
        {
            // speedMult is returned as the movement scale as is, with no lower bound, unlike the
            // near slow.
            return speedMult;
        }
    }

    public class BinahRecoverBuf : UnitBuf
    {
        private const float recoverValue = 1;
        /// <summary>
        /// The heal ticks every recoverFreq seconds.
        /// </summary>
        private const float recoverFreq = 1f;

        private BinahCoreScript binah;
        private Timer _recoverTimer = new Timer();

        public BinahRecoverBuf(BinahCoreScript binah) : base()
        {
            this.binah = binah;
            this.type = UnitBufType.BINAH_RECOVER;
            this.duplicateType = BufDuplicateType.ONLY_ONE;
            this._recoverTimer.StartTimer(recoverFreq);
        }

        public override void FixedUpdate()
        {
            if(_recoverTimer.RunTimer())
            {
                _recoverTimer.StartTimer(recoverFreq);
                Recover();
            }
        }

        void Recover()
        {
            // Each tick adds one hp and spawns a RecoverHP effect under the boss unit, placed at
            // the heart follower's position.
            binah.model.hp++;

            var obj = Prefab.LoadPrefab("Effect/RecoverHP");
            obj.transform.SetParent(binah.Unit.transform);
            obj.transform.position = binah.AnimScript.HeartFollower.transform.position;
            obj.transform.localScale = Vector3.one;
            obj.transform.localRotation = Quaternion.Euler(Vector3.zero);
        }
    }
}
