/*
 * One ordeal of the day: a wave of hostile creatures of one kind (machine, circus, bug...) at one
 * level (dawn to midnight). OrdealManager starts it at its time (OnOrdealStart), where the subclass
 * places its creatures through its family's MakeOrdealCreature; it then runs each fixed step
 * (FixedUpdate) until the last of its creatures is gone (OnDie), when it ends (OnOrdealEnd).
 * The family bases keep the creature data of each level (GetCreatureTypeInfo).
 */
using System.Collections.Generic;
using UnityEngine;

public class OrdealBase
{
    protected string _ordealName = string.Empty;
    public OrdealLevel level;
    protected RiskLevel _riskLevel = RiskLevel.TETH;

    /// <summary>
    /// The colour of the family; the constructors hand it to OrdealColor (SetColor does so too).
    /// </summary>
    protected Color _color = Color.white;
    public Color OrdealColor = Color.white;

    /// <summary>
    /// The creatures of the ordeal still standing.
    /// </summary>
    protected List<OrdealCreatureModel> _curOrdealCreatureList = new List<OrdealCreatureModel>();

    private bool _isStarted;
    private bool _isEnded;

    public string OrdealName
    {
        get { return _ordealName; }
    }

    public bool IsStarted
    {
        get { return _isStarted; }
    }

    public bool IsEnded
    {
        get { return _isEnded; }
    }

    /// <summary>
    /// The ordeal's title, e.g. the text of "Ordeal_machine_dawn".
    /// </summary>
    public string OrdealTypeText
    {
        get { return LocalizeTextDataModel.instance.GetText("Ordeal_" + _ordealName); }
    }

    public List<OrdealCreatureModel> GetOrdealCreatureList()
    {
        return new List<OrdealCreatureModel>(_curOrdealCreatureList);
    }

    protected void SetRiskLevel(RiskLevel risk)
    {
        _riskLevel = risk;
    }

    protected void SetColor()
    {
        OrdealColor = _color;
    }

    public virtual RiskLevel GetRiskLevel(OrdealCreatureModel creature)
    {
        return _riskLevel;
    }

    public virtual string OrdealNameText(OrdealCreatureModel creature)
    {
        return LocalizeTextDataModel.instance.GetText(creature.metaInfo.name);
    }

    public virtual void OnGameInit()
    {
        _isStarted = false;
        _isEnded = false;
        _curOrdealCreatureList.Clear();
    }

    /// <summary>
    /// The ordeal begins: the alert rises by its risk. Subclasses place their creatures after this.
    /// </summary>
    public virtual void OnOrdealStart()
    {
        _isStarted = true;
        PlayerModel.emergencyController.AddScore(PlayerModel.emergencyController.GetLevelScore(_riskLevel));
        Debug.Log("[Ordeal] " + _ordealName + " started");
    }

    public virtual void FixedUpdate()
    {
    }

    /// <summary>
    /// A creature of the ordeal is gone; with the last one the ordeal ends. A second report of the
    /// same creature is ignored.
    /// </summary>
    public virtual void OnDie(OrdealCreatureModel creature)
    {
        if (creature == null || !_curOrdealCreatureList.Remove(creature))
        {
            return;
        }
        OrdealManager.instance.OnOrdealCreatureDie(creature);
        if (_curOrdealCreatureList.Count == 0 && _isStarted && !_isEnded)
        {
            OnOrdealEnd();
        }
    }

    public virtual void OnOrdealEnd()
    {
        _isEnded = true;
        Debug.Log("[Ordeal] " + _ordealName + " ended");
        OrdealManager.instance.OnOrdealEnd(this);
    }

    /// <summary>
    /// The data of the creature of this family at level; the family bases fill it in.
    /// </summary>
    protected virtual CreatureTypeInfo GetCreatureTypeInfo(OrdealLevel level)
    {
        return null;
    }

    /// <summary>
    /// A creature of the family at level on node, its script not yet told its ordeal nor given a
    /// view; AddOrdealCreature puts it on the map.
    /// </summary>
    protected OrdealCreatureModel CreateOrdealCreature(OrdealLevel level, MapNode node)
    {
        return new OrdealCreatureModel(CreatureManager.instance.NextInstanceId(), this, GetCreatureTypeInfo(level), node);
    }

    protected void AddOrdealCreature(OrdealCreatureModel creature)
    {
        _curOrdealCreatureList.Add(creature);
        OrdealManager.instance.AddOrdealCreature(creature);
    }

    /// <summary>
    /// Creature data made in code: its script (the view's animation follows it), name key, risk,
    /// hp, speed and attack.
    /// </summary>
    protected static CreatureTypeInfo MakeTypeInfo(string script, RiskLevel risk, int hp, float speed, RwbpType dmgType, int dmgMin, int dmgMax)
    {
        CreatureTypeInfo info = new CreatureTypeInfo();
        info.script = script;
        info.name = "Ordeal_" + script + "_name";
        info.codeId = script;
        info.riskLevelText = risk.ToString();
        info.maxHp = hp;
        info.speed = speed;
        info.isEscapeAble = true;
        info.workDamage = new DamageInfo(dmgType, dmgMin, dmgMax);
        info.defenseTable.Init(new Dictionary<string, DefenseInfo> { { "1", new DefenseInfo() } });
        return info;
    }

    /// <summary>
    /// The active passages of sefira of one of the types.
    /// </summary>
    protected static List<PassageObjectModel> GetPassages(Sefira sefira, params PassageType[] types)
    {
        List<PassageObjectModel> list = new List<PassageObjectModel>();
        foreach (PassageObjectModel passage in sefira.passageList)
        {
            if (passage.isActivate && System.Array.IndexOf(types, passage.type) >= 0)
            {
                list.Add(passage);
            }
        }
        return list;
    }

    /// <summary>
    /// A random node of a random active passage of sefira of one of the types; null for none.
    /// </summary>
    protected static MapNode GetRandomNode(Sefira sefira, params PassageType[] types)
    {
        List<PassageObjectModel> passages = GetPassages(sefira, types);
        if (passages.Count == 0)
        {
            return null;
        }
        MapNode[] nodes = passages[Random.Range(0, passages.Count)].GetNodeList();
        return nodes.Length == 0 ? null : nodes[Random.Range(0, nodes.Length)];
    }
}
