/*
 * Spawns a damage-hit particle over a unit, picked by damage colour and by how a defense rates
 * that colour. Each spawning overload loads the shared parent prefab through LoadDefaultPrefab,
 * picks one of the four colour lists, instantiates one entry as ParticleSlot and parents it to the
 * root at a fixed offset. The entry index comes from a defense rating, a float or an explicit
 * level, depending on the overload. The actor-based overloads work out a facing from the two
 * units' x positions and pass it to the overload that filters immunity and rotates the root for a
 * rightward facing.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class DamageParticleEffect : EffectInvoker{

    /// <summary>
    /// Appended to EffectInvoker.PrefabSrc, so the prefab is loaded from
    /// Effect/Invoke/DamageParticle/DamageParticleParent.
    /// </summary>
    public const string src = "DamageParticle/DamageParticleParent";
    /// <summary>
    /// Each colour list is indexed by intensity: the defense-based overload expects RESISTANCE at
    /// index 0 up to SUPER_WEAKNESS at index 4, so with fewer than five entries the stronger
    /// ratings log an error and return null.
    /// </summary>
    public List<GameObject> RTypeParticle;
    public List<GameObject> WTypeParticle;
    public List<GameObject> BTypeParticle;
    public List<GameObject> PTypeParticle;

    /// <summary>
    /// ParticleSlot holds the particle instance created by the spawning overloads, parented under
    /// this effect's root.
    /// </summary>
    [Header("Traits")]
    public GameObject ParticleSlot;
    [Serializable]
    public class LeftInfo{
        
    }
    public  float time = 1.0f;

    /// <summary>
    /// Registers the parent prefab on the target's movable node with a one-second scaled lifetime;
    /// the cast yields null if the prefab's component is not a DamageParticleEffect.
    /// </summary>
    public static DamageParticleEffect LoadDefaultPrefab(UnitModel target){
        EffectInvoker shot = EffectInvoker.Invoker(src, target.GetMovableNode(), 1.0f, false);
        return shot as DamageParticleEffect;
    }

    public static DamageParticleEffect Invoker_Weak(UnitModel target,RwbpType type, UnitModel actor){
        // Uses a fresh DefenseInfo with 1.5 on all four colours instead of the target's own
        // defense, so the tier depends only on how GetDefenseType rates that value, not on the
        // target.
        DefenseInfo defense = new DefenseInfo();
        float reduce = 1.5f;
        defense.R = reduce;
        defense.W = reduce;
        defense.B = reduce;
        defense.P = reduce;
        // Facing defaults to RIGHT and becomes LEFT when the target is left of the actor, or when
        // both share an x and the actor faces RIGHT; example: target at x 2 and actor at x 5 give
        // LEFT, so the root is not rotated.
        UnitDirection dir = UnitDirection.RIGHT;
        Vector3 tPos = target.GetCurrentViewPosition();
        if(tPos.x < actor.GetCurrentViewPosition().x)
            dir = UnitDirection.LEFT;
        else
        {
            if (tPos.x == actor.GetCurrentViewPosition().x && actor.GetMovableNode().GetDirection() == UnitDirection.RIGHT)
                dir = UnitDirection.LEFT;
        }
        return Invoker(target, type, defense, dir);
    }

    public static DamageParticleEffect Invoker(UnitModel target, RwbpType type, UnitModel actor){
        // Same facing rule as Invoker_Weak, but the tier comes from the target's real defense.
        DefenseInfo defense = target.defense;
        UnitDirection dir = UnitDirection.RIGHT;
        Vector3 tPos = target.GetCurrentViewPosition();
        if(tPos.x < actor.GetCurrentViewPosition().x)
            dir = UnitDirection.LEFT;
        else
        {
            if (tPos.x == actor.GetCurrentViewPosition().x && actor.GetMovableNode().GetDirection() == UnitDirection.RIGHT)
                dir = UnitDirection.LEFT;
        }
        
        return Invoker(target, type, defense, dir);
    }

    public static DamageParticleEffect Invoker(UnitModel target, RwbpType type, DefenseInfo defense, UnitDirection dir){
        // Immune targets, and creatures whose script is WhiteNightSpace.DeathAngel, get no
        // particle; both checks run before any prefab is loaded.
        if (defense.GetDefenseType(type) == DefenseInfo.Type.IMMUNE)
        {
            return null;
        }
        if (target is CreatureModel && (target as CreatureModel).script is WhiteNightSpace.DeathAngel)
        {
            return null;
        }
        var result = Invoker(target, type, defense);
        if(result == null)
            return null;
        // A RIGHT facing turns the whole root, and with it the particle child, 180 degrees about
        // Y.
        if (dir == UnitDirection.RIGHT){
            Transform parent = result.transform;
            parent.transform.localRotation = Quaternion.Euler(new Vector3(0,180,0));
        }
        return result;
    }

    public static DamageParticleEffect Invoker(UnitModel target, RwbpType type, DefenseInfo defense)
    {
        DamageParticleEffect script = LoadDefaultPrefab(target);
        List<GameObject> particleInfo = null;
        switch (type)
        {
            case RwbpType.R:
                particleInfo = script.RTypeParticle;
                break;
            case RwbpType.W:
                particleInfo = script.WTypeParticle;
                break;
            case RwbpType.B:
                particleInfo = script.BTypeParticle;
                break;
            case RwbpType.P:
                particleInfo = script.PTypeParticle;
                break;
            default:    // Undefined Type
                return null;
        }

        try
        {
            DefenseInfo.Type getType = defense.GetDefenseType(type);
            int convValue = 0;
            // Maps the rating to a list index, strongest hit highest: SUPER_WEAKNESS 4, WEAKNESS
            // 3, NONE 2, ENDURE 1, RESISTANCE 0; any other rating, IMMUNE included, returns null.
            switch(getType)
            {
                case DefenseInfo.Type.SUPER_WEAKNESS:
                    convValue = 4;
                    break;
                case DefenseInfo.Type.WEAKNESS:
                    convValue = 3;
                    break;
                case DefenseInfo.Type.NONE:
                    convValue = 2;
                    break;
                case DefenseInfo.Type.ENDURE:
                    convValue = 1;
                    break;
                case DefenseInfo.Type.RESISTANCE:
                    convValue = 0;
                    break;
                default:
                    return null;
            }
            script.ParticleSlot = MonoBehaviour.Instantiate(particleInfo[convValue]);

        }catch(ArgumentOutOfRangeException e){
            // An index past the end of the chosen list lands here because List indexing throws
            // ArgumentOutOfRangeException; the error is logged and no effect is returned.
            Debug.LogError(e);
            return null;
        }

        Transform root = script.transform;
        Transform particle = script.ParticleSlot.transform;
        particle.transform.SetParent(root);
        // The particle sits 1.5 units above the root with unit local scale, so its size follows
        // the root, which SetMovableSetting scales to the node's currentScale.
        particle.transform.localPosition = new Vector3(0, 1.5f, 0);
        particle.transform.localScale = Vector3.one;

        return script;
    }

    public static DamageParticleEffect Invoker(UnitModel target, RwbpType type, float defense, UnitDirection dir){
        DamageParticleEffect script = LoadDefaultPrefab(target);
        List<GameObject> particleInfo = null;
        switch (type)
        {
            case RwbpType.R:
                particleInfo = script.RTypeParticle;
                break;
            case RwbpType.W:
                particleInfo = script.WTypeParticle;
                break;
            case RwbpType.B:
                particleInfo = script.BTypeParticle;
                break;
            case RwbpType.P:
                particleInfo = script.PTypeParticle;
                break;
            default:    // Undefined Type
                return null;
        }

        try{
            // The float is cast to int, truncating toward zero, so 2.9 selects index 2; values of
            // -1 or less, or past the list end, are caught below.
            script.ParticleSlot = MonoBehaviour.Instantiate(particleInfo[(int)defense]);
        }catch(ArgumentOutOfRangeException e){
            Debug.LogError(e);
            return null;
        }

        Transform root = script.transform;
        Transform particle = script.ParticleSlot.transform;
        particle.transform.SetParent(root);
        particle.transform.localPosition = new Vector3(0,1.5f,0);
        particle.transform.localScale = Vector3.one;

        // Unlike the defense-based path, this overload applies the facing itself and performs no
        // immunity or DeathAngel check.
        if(dir == UnitDirection.RIGHT){
            Transform parent = root.transform;
            parent.transform.localRotation = Quaternion.Euler(new Vector3(0,180,0));
        }
        return script;
    }

    public static DamageParticleEffect Invoker(UnitModel target, RwbpType type, int level)
    {
        DamageParticleEffect script = LoadDefaultPrefab(target);
        List<GameObject> particleInfo = null;
        switch (type)
        {
            case RwbpType.R:
                particleInfo = script.RTypeParticle;
                break;
            case RwbpType.W:
                particleInfo = script.WTypeParticle;
                break;
            case RwbpType.B:
                particleInfo = script.BTypeParticle;
                break;
            case RwbpType.P:
                particleInfo = script.PTypeParticle;
                break;
            default:    // Undefined Type
                return null;
        }

        try
        {
            // The caller's level is used directly as the list index, with no facing or immunity
            // handling.
            script.ParticleSlot = MonoBehaviour.Instantiate(particleInfo[level]);
        }
        catch (ArgumentOutOfRangeException e)
        {
            Debug.LogError(e);
            return null;
        }
        
        Transform root = script.transform;
        Transform particle = script.ParticleSlot.transform;
        particle.transform.SetParent(root);
        particle.transform.localPosition = new Vector3(0, 1.5f, 0);
        particle.transform.localScale = Vector3.one;

        return script;
    }
}
