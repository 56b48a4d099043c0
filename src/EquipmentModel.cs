/*
 * One piece of E.G.O. gear: its static data, the unit wearing it and the script that gives it its
 * behaviour, made from the data's script name (a class deriving from EquipmentScriptBase; the base
 * itself when the name is empty or unknown).
 */
using System;
using UnityEngine;

public class EquipmentModel
{
    private static long _nextInstanceId = 1;

    public long instanceId;
    public EquipmentTypeInfo metaInfo;
    public UnitModel owner;
    public EquipmentScriptBase script;

    /// <summary>
    /// Fills in the data, a new instance id and the script.
    /// </summary>
    protected void Init(EquipmentTypeInfo info)
    {
        metaInfo = info;
        instanceId = _nextInstanceId++;
        script = MakeScript(info.script);
        script.SetModel(this);
    }

    private static EquipmentScriptBase MakeScript(string name)
    {
        if (!string.IsNullOrEmpty(name))
        {
            Type type = typeof(EquipmentScriptBase).Assembly.GetType(name);
            if (type != null && typeof(EquipmentScriptBase).IsAssignableFrom(type) && !type.IsAbstract)
            {
                return (EquipmentScriptBase)Activator.CreateInstance(type);
            }
            Debug.LogError("[Equipment] no script class " + name);
        }
        return new EquipmentScriptBase();
    }

    /// <summary>
    /// Puts the gear on unit and tells the script.
    /// </summary>
    public void OnEquip(UnitModel unit)
    {
        owner = unit;
        script.OnEquip(unit);
    }

    /// <summary>
    /// Takes the gear off its wearer and tells the script.
    /// </summary>
    public void OnRelease()
    {
        script.OnRelease();
        owner = null;
    }

    public virtual void OnFixedUpdate()
    {
        script.OnFixedUpdate();
    }

    /// <summary>
    /// Whether agent meets every requirement of the data: its level, or its level in a stat.
    /// </summary>
    public bool CheckRequire(AgentModel agent)
    {
        if (agent == null)
        {
            return false;
        }
        foreach (EgoRequire require in metaInfo.requires)
        {
            int level;
            switch (require.type)
            {
                case EgoRequireType.R:
                    level = agent.fortitudeLevel;
                    break;
                case EgoRequireType.W:
                    level = agent.prudenceLevel;
                    break;
                case EgoRequireType.B:
                    level = agent.temperanceLevel;
                    break;
                case EgoRequireType.P:
                    level = agent.justiceLevel;
                    break;
                default:
                    level = agent.level;
                    break;
            }
            if (level < require.value)
            {
                return false;
            }
        }
        return true;
    }
}
