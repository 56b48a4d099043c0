/*
 * A creature of an ordeal. It has no containment room: it appears on a node of the map already
 * escaped and hostile, strikes with the attack of its data, and is updated by OrdealManager. When
 * it is beaten it does not go back anywhere: it tells its ordeal it is gone, and OrdealManager
 * takes its body off the map a little later.
 */
using UnityEngine;

public class OrdealCreatureModel : CreatureModel
{
    private OrdealBase _ordealBase;

    /// <summary>
    /// Seconds the body of a beaten creature stays on the map.
    /// </summary>
    public const float deadRemoveTime = 5f;
    public float deadTimer;

    public OrdealCreatureModel(long instanceId, OrdealBase ordeal, CreatureTypeInfo info, MapNode node) : base(instanceId)
    {
        _ordealBase = ordeal;
        observeInfo = new CreatureObserveInfoModel(info.id);
        SetCurrentNode(node);
        movableNode.SetActive(true);
        PassageObjectModel passage = node.GetAttachedPassage();
        sefiraOrigin = passage == null ? null : passage.GetSefira();
        sefira = sefiraOrigin;
        sefiraNum = sefira == null ? string.Empty : sefira.indexString;
        SetFaction(FactionTypeList.StandardFaction.EscapedCreature);
        SetMetaInfo(info);
        state = CreatureState.ESCAPE;
    }

    public OrdealBase OrdealBase
    {
        get { return _ordealBase; }
    }

    public bool IsDead()
    {
        return hp <= 0f || state == CreatureState.SUPPRESSED;
    }

    protected override DamageInfo GetAttackDamage()
    {
        if (metaInfo.workDamage != null)
        {
            return metaInfo.workDamage.Copy();
        }
        return base.GetAttackDamage();
    }

    /// <summary>
    /// Beaten: it stops where it is and its ordeal hears it is gone (a script that told it already
    /// changes nothing).
    /// </summary>
    public override void Suppressed()
    {
        if (state == CreatureState.SUPPRESSED)
        {
            return;
        }
        base.Suppressed();
        suppressReturnTimer = 0f;
        _ordealBase.OnDie(this);
    }

    /// <summary>
    /// An ordeal creature has no room to go back to.
    /// </summary>
    public override void ReturnToRoom()
    {
    }

    public override void OnStageStart()
    {
    }

    /// <summary>
    /// The nearest unit of its passage within range that it is hostile to and may strike; null for
    /// none.
    /// </summary>
    public UnitModel GetNearestHostile(float range)
    {
        PassageObjectModel passage = movableNode.GetPassage();
        if (passage == null)
        {
            return null;
        }
        UnitModel result = null;
        float best = range;
        foreach (MovableObjectNode node in passage.GetEnteredTargets(movableNode))
        {
            UnitModel unit = node.GetUnit();
            if (unit == null || !unit.IsAttackTargetable() || !IsHostile(unit))
            {
                continue;
            }
            float dist = MovableObjectNode.GetDistance(movableNode, node);
            if (dist <= best)
            {
                best = dist;
                result = unit;
            }
        }
        return result;
    }

    /// <summary>
    /// Goes for the nearest hostile of its passage within range; with none, walks to a random node
    /// of its department.
    /// </summary>
    public void Hunt(float range)
    {
        if (GetCurrentCommand() is AttackCommand_creature)
        {
            return;
        }
        UnitModel target = GetNearestHostile(range);
        if (target != null)
        {
            AttackTarget(new AttackCommand_creature(target));
            return;
        }
        if (GetCurrentCommand() == null && !movableNode.IsMoving() && sefira != null)
        {
            MapNode node = MapGraph.instance.GetSepiraNodeByRandom(sefira.indexString);
            if (node != null)
            {
                MoveToNode(node);
            }
        }
    }
}
