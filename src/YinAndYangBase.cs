/*
 * Shared base for Yin and Yang. It holds the units currently colliding with the creature, a
 * destination node and a union flag. AddCollisionUnit appends to the list and calls the
 * ProcessCollision hook. MoveToNode attaches the Arrive hook to the end of each move, and
 * ResetFields clears the shared state on stage start and end.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class YinAndYangBase : CreatureBase
{
    public readonly string _SOUND_SRC = "creature/YinAndYang/YinYang_";

    /// <summary>
    /// Allocated on the first ResetFields call and only cleared after that. The same object may be
    /// added more than once.
    /// </summary>
    protected List<object> UnitList { get; private set; }
    protected MapNode DstNode { get; set; }
    protected bool IsUnion { get; set; }

    public void AddCollisionUnit(object unit)
    {
        UnitList.Add(unit);
        ProcessCollision();
    }

    public void DelCollisionUnit(object unit)
    {
        UnitList.Remove(unit);
    }

    public void EnableMoving(bool state)
    {
        // Movement is either full speed or stopped; no other scale is set here.
        model.movementScale = state ? 1 : 0;
    }

    public virtual void Revive()
    {
        model.state = CreatureState.ESCAPE;
        model.baseMaxHp = model.metaInfo.maxHp;
        model.hp = model.metaInfo.maxHp;
        // Moves back to DstNode without attaching Arrive, unlike the MoveToNode helper.
        model.MoveToNode(DstNode);
    }

    public virtual void Unite()
    {
        Unit.gameObject.SetActive(false);
        model.Suppressed();
        model.suppressReturnTimer = 0.0f;
        IsUnion = true;
        
    }

    /// <summary>
    /// Returns the first creature whose script type equals t exactly, so subclasses do not match.
    /// Returns null if none is found.
    /// </summary>
    protected CreatureBase GetCreatureBase(Type t)
    {
        foreach (var cm in CreatureManager.instance.GetCreatureList())
        {
            if(cm.script.GetType().Equals(t)) 
                return cm.script;
        }
        return null;
    }

    protected void MoveToNode(MapNode node)
    {
        model.MoveToNode(node);
        var command = model.GetCurrentCommand();
        // Hooks Arrive onto the command that model.MoveToNode has just issued, so Arrive runs when
        // that move ends.
        command.SetEndCommand(new CreatureCommand.OnCommandEnd(Arrive));
    }

    protected virtual void ProcessCollision() { }
    protected virtual void Arrive() { }

    protected virtual void ResetFields()
    {
        if (UnitList == null) UnitList = new List<object>();
        UnitList.Clear();
        DstNode = null;
        IsUnion = false;
    }

    public override void OnStageStart()
    {
        base.OnStageStart();
        ResetFields();
    }

    public override void OnStageEnd()
    {
        base.OnStageEnd();
        ResetFields();
    }

    public override void OnReturn()
    {
        base.OnReturn();
        IsUnion = false;
        if(!Unit.gameObject.activeSelf) Unit.gameObject.SetActive(true);
    }
}
