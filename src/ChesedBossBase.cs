/*
 * Chesed's core suppression: the Chesed core stands in the department's centre, out of reach.
 * Agents take damageFactor times the damage of the damage types the boss has turned against them:
 * one at the start, one more with each rise of the qliphoth overload level until all four are. A
 * ChesedBossUI in the scene shows those types.
 */
using System.Collections.Generic;
using UnityEngine;

public class ChesedBossBase : SefiraBossBase
{
    public const float damageFactor = 2f;

    private List<RwbpType> _damageTypes = new List<RwbpType>();
    private List<ChesedDamageBuf> _bufs = new List<ChesedDamageBuf>();
    private ChesedCoreScript _core;

    public ChesedBossBase() : base(SefiraEnum.CHESED)
    {
    }

    public List<RwbpType> DamageTypes
    {
        get { return _damageTypes; }
    }

    public override void OnStageStart()
    {
        base.OnStageStart();
        Dictionary<string, DefenseInfo> defense = new Dictionary<string, DefenseInfo>();
        defense.Add("1", MakeDefense(0f));
        _core = MakeCore("ChesedCoreScript", "ChesedCore", 1000, 0f, defense, Sefira.sefiraPassage.centerNode).script as ChesedCoreScript;
        _core.bossBase = this;
        _core.OnStageStart();
        foreach (AgentModel agent in AgentManager.instance.GetAgentList())
        {
            if (!agent.IsDead())
            {
                ChesedDamageBuf buf = new ChesedDamageBuf(this);
                agent.AddUnitBuf(buf);
                _bufs.Add(buf);
            }
        }
        AddDamageType();
    }

    public override void OnOverloadActivated(int currentLevel)
    {
        AddDamageType();
    }

    /// <summary>
    /// Turns one more damage type, drawn from those not turned yet, against the agents.
    /// </summary>
    private void AddDamageType()
    {
        List<RwbpType> left = new List<RwbpType>();
        foreach (RwbpType type in new RwbpType[] { RwbpType.R, RwbpType.W, RwbpType.B, RwbpType.P })
        {
            if (!_damageTypes.Contains(type))
            {
                left.Add(type);
            }
        }
        if (left.Count == 0)
        {
            return;
        }
        _damageTypes.Add(left[Random.Range(0, left.Count)]);
        ChesedBossUI ui = Object.FindObjectOfType<ChesedBossUI>();
        if (ui != null)
        {
            ui.UpdateDamageType(_damageTypes);
        }
    }

    public override void OnStageRelease()
    {
        foreach (ChesedDamageBuf buf in _bufs)
        {
            if (buf.model != null)
            {
                buf.model.RemoveUnitBuf(buf);
            }
        }
        _bufs.Clear();
        _damageTypes.Clear();
        base.OnStageRelease();
    }

    /// <summary>
    /// Multiplies a hit of a turned damage type by damageFactor, for as long as the suppression
    /// lasts.
    /// </summary>
    private class ChesedDamageBuf : UnitBuf
    {
        private ChesedBossBase _boss;

        public ChesedDamageBuf(ChesedBossBase boss)
        {
            _boss = boss;
        }

        public override void FixedUpdate()
        {
        }

        public override float OnTakeDamage(UnitModel attacker, DamageInfo damageInfo)
        {
            return _boss.DamageTypes.Contains(damageInfo.type) ? damageFactor : 1f;
        }
    }
}
