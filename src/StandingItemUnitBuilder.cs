/*
 * Builds the view of a standing item where its prefab brings none (the engine stand-in's prefabs
 * are blank objects): the StandingItemUnit with its parts, as the prefab would hold them, and the
 * animation component the item's script works with, the type of the script's field or property
 * that holds its animation (ChopLeg's ChopLegAnim...), else the plain StandingItemAnim.
 */
using System;
using System.Reflection;
using UnityEngine;

public static class StandingItemUnitBuilder
{
    public static StandingItemUnit Build(GameObject obj)
    {
        bool active = obj.activeSelf;
        obj.SetActive(false);
        StandingItemUnit unit = obj.AddComponent<StandingItemUnit>();
        WindowBuilder.Wire(unit, unit, 0);
        obj.SetActive(active);
        return unit;
    }

    /// <summary>
    /// The animation component script works with, added to the unit's animation object; null when
    /// the script asks for no more than the plain one.
    /// </summary>
    public static StandingItemAnim AddAnim(StandingItemUnit unit, StandingItemScriptBase script)
    {
        Type type = GetAnimType(script);
        if (type == null)
        {
            return null;
        }
        GameObject go = unit.animTarget != null ? unit.animTarget : unit.gameObject;
        bool active = go.activeSelf;
        go.SetActive(false);
        StandingItemAnim anim = (StandingItemAnim)go.AddComponent(type);
        WindowBuilder.Wire(anim, anim, 1);
        go.SetActive(active);
        return anim;
    }

    private static Type GetAnimType(StandingItemScriptBase script)
    {
        const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
        for (Type t = script.GetType(); t != null && t != typeof(StandingItemScriptBase); t = t.BaseType)
        {
            foreach (FieldInfo f in t.GetFields(flags | BindingFlags.DeclaredOnly))
            {
                if (IsAnim(f.FieldType))
                {
                    return f.FieldType;
                }
            }
            foreach (PropertyInfo p in t.GetProperties(flags | BindingFlags.DeclaredOnly))
            {
                if (IsAnim(p.PropertyType))
                {
                    return p.PropertyType;
                }
            }
        }
        return null;
    }

    private static bool IsAnim(Type type)
    {
        return typeof(StandingItemAnim).IsAssignableFrom(type) && type != typeof(StandingItemAnim) && !type.IsAbstract;
    }
}
