/*
 * Models a projectile that starts where its owner stands and moves, through its own
 * MovableObjectNode, toward a fixed map node or a moving target. Each OnFixedUpdate call checks
 * for arrival, advances movement, then runs the per-tick callback and counts down repeat-damage
 * cooldowns. Arrival sets isMoveEnd and fires the completion callback once; from then on the
 * callback and cooldown steps are skipped. GiveDamage hits each unit once, or, in duplicatable
 * mode, again once its cooldown expires. The duplicatable flag, frequency and range all live on
 * the attached ProjectileUnit, so SetUnit must come before any of them is read.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ProjectileModel : UnitModel {
    public UnitModel owner;
    public ProjectileUnit unit;
    bool isMoveEnd;
    float speed = 1f;

    public ProjectileModel(UnitModel owner) {
        this.owner = owner;
        CommonGenerator();
        SetPosToOwner(owner);
    }

    public ProjectileModel(UnitModel owner, float speed) {
        this.owner = owner;
        this.speed = speed;
        CommonGenerator();
        SetPosToOwner(owner);
    }

    /// <summary>
    /// Reads and writes go straight to unit, so this needs SetUnit to have been called first.
    /// </summary>
    public bool isDuplicatable {
        get {
            return unit.isDuplicatable;
        }
        set {
            unit.isDuplicatable = value;
        }
    }
    public float duplicateFreq {
        get {
            return unit.dupFreq;
        }
        set {
            unit.dupFreq = value;
        }
    }

    public float range {
        get {
            return unit.range;
        }
        set {
            unit.range = value;
        }
    }

    void CommonGenerator() {
        movableNode = new MovableObjectNode(this);
        movableNode.SetPassageChangedParam(this);
        movableNode.SetTeleportable(false);
    }

    /// <summary>
    /// Places the projectile on the owner's current node, or on the owner's edge position if the
    /// owner is between nodes; with neither, it only logs and stays unplaced.
    /// </summary>
    void SetPosToOwner(UnitModel owner) {
        var ownerNode = owner.GetMovableNode().currentNode;
        if (ownerNode != null) {
            movableNode.SetCurrentNode(ownerNode);
        }
        else {
            var ownerEdge = owner.GetMovableNode().currentEdge;
            if (ownerEdge == null) {
                Debug.Log("Error Projectile");
                return;
            }

            movableNode.SetCurrentEdge(owner.GetMovableNode());
        }
    }

    public void SetUnit(ProjectileUnit unit) {
        this.unit = unit;
    }

    public delegate void MoveCompeleteCommand(ProjectileModel proj);
    MoveCompeleteCommand moveCompeleteCmd;

    public delegate void FixedUpdateCommand(ProjectileModel proj);
    FixedUpdateCommand fixedUpdateCmd;

    public void SetMoveCompeleteCommand(MoveCompeleteCommand cmd) {
        moveCompeleteCmd = cmd;
    }

    public void SetFixedUpdateCommand(FixedUpdateCommand cmd) {
        fixedUpdateCmd = cmd;
    }

    MapNode destNode;
    MovableObjectNode destMovable;

    public void MoveToNode(MapNode mapNode) {
        destNode = mapNode;
        this.movableNode.MoveToNode(destNode, false);
    }

    public void MoveToMovable(MovableObjectNode movable) {
        destMovable = movable;
        this.movableNode.MoveToMovableNode(movable, false);
    }

    public void OnFixedUpdate() {
        if (destNode != null) {
            if (movableNode.GetCurrentNode() == destNode) {
                OnMoveCompelete();
                destNode = null;
            }
        }

        if (destMovable != null) {
            // A moving target counts as reached within distance 1; if movement has stopped short,
            // the path toward the target is issued again.
            if (MovableObjectNode.GetDistance(movableNode, destMovable) < 1f) {
                OnMoveCompelete();
                destMovable = null;
            }
            else {
                if (movableNode.GetState() == MovableState.STOP) {
                    MoveToMovable(destMovable);
                }
            }
        }

        // While remainMoveDelay is still positive after this tick's decrement, movement runs at
        // speed 0, so the projectile holds its place.
        if (remainMoveDelay > 0)
            remainMoveDelay -= Time.deltaTime;
        if (remainMoveDelay > 0) {
            movableNode.ProcessMoveNode(0);
        }
        else {
            movableNode.ProcessMoveNode(speed);
        }
        
        // Movement above keeps running after arrival, but the callback and cooldown steps below
        // stop.
        if (isMoveEnd)
            return;

        if (fixedUpdateCmd != null)
            fixedUpdateCmd(this);

        if(isDuplicatable) {
            float deltaTime = Time.deltaTime;
            // Expired entries are collected first and removed after the loop, because removing
            // from a list inside its own foreach throws.
            List<DuplicateDamage> removeList = new List<DuplicateDamage>();
            foreach(var prey in dups) {
                prey.reamin -= deltaTime;
                if (prey.reamin <= 0) {
                    if (removeList.Contains(prey))
                        continue;
                    removeList.Add(prey);
                }
            }

            foreach(var prey in removeList) {
                dups.Remove(prey);
            }
        }
    }

    List<DuplicateDamage> dups = new List<DuplicateDamage>();

    public class DuplicateDamage {
        public UnitModel target;
        public float reamin;
    }
    
    /// <summary>
    /// Units hit in non-duplicatable mode; this list is never cleared, so each unit is hit at most
    /// once per projectile.
    /// </summary>
    List<UnitModel> damaged = new List<UnitModel>();
    /// <summary>
    /// With duplicateFreq 0.5, a hit stores an entry with 0.5 left; the unit is skipped until ticks
    /// bring it to 0 or below and the entry is removed. Damage is truncated to int.
    /// </summary>
    public void GiveDamage(UnitModel actor, float damage) {
        if (isDuplicatable) {
            foreach (var prey in dups) {
                if (prey.target == actor)
                    return;
            }
        }

        else {
            if (damaged.Contains(actor))
                return;

            damaged.Add(actor);
        }

        actor.TakeDamage(new DamageInfo(RwbpType.R, (int)damage));

        if (isDuplicatable) {
            DuplicateDamage pew = new DuplicateDamage();
            pew.target = actor;
            pew.reamin = this.duplicateFreq;
            dups.Add(pew);
        }
    }

    /// <summary>
    /// Clearing the callback after it runs means a later arrival check cannot fire it twice.
    /// </summary>
    public void OnMoveCompelete() {
        isMoveEnd = true;
        if (moveCompeleteCmd!= null) {
            moveCompeleteCmd(this);
            moveCompeleteCmd = null;
        }
    }

    public void DestroyUnit() {
        unit.MannualDestroy();
    }
    

    /// <summary>
    /// dist is compared with range squared, e.g. range 3 accepts dist up to 9.
    /// </summary>
    public bool CheckRange(UnitModel target) {
        float dist = target.GetMovableNode().GetDistanceDouble(this.movableNode);
        return (dist <= range * range);
    }
}
