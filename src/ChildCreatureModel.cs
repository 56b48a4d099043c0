/*
 * A creature made by another creature (a sister, a drone, a monster): it has the parent's child
 * data (childMetaInfo) and script, lives outside any room, and is updated by its parent. When it
 * is suppressed the parent's script hears OnChildSuppressed, and instead of going back to a room
 * it leaves the map.
 */
using UnityEngine;

public class ChildCreatureModel : CreatureModel
{
    public CreatureModel parent;
    public ChildCreatureTypeInfo childMetaInfo;

    /// <summary>
    /// The view prefab the creature layer makes for this child; empty for the one of its data.
    /// </summary>
    public string prefabName = string.Empty;

    private RiskLevel _riskLevel;

    public ChildCreatureModel(long instanceId, CreatureModel parent) : this(instanceId, parent, null, string.Empty)
    {
    }

    /// <summary>
    /// A child of parent; scriptName, when given, replaces the script named by the child data.
    /// </summary>
    public ChildCreatureModel(long instanceId, CreatureModel parent, string scriptName, string prefabName) : base(instanceId)
    {
        this.parent = parent;
        this.prefabName = prefabName;
        childMetaInfo = parent.metaInfo.childTypeInfo;
        CreatureTypeInfo info = childMetaInfo != null ? (CreatureTypeInfo)childMetaInfo : parent.metaInfo;
        metaInfo = info;
        metadataId = info.id;
        baseMovement = info.speed;
        _defense = info.defenseTable.GetDefenseInfo();
        _riskLevel = info.GetRiskLevel();
        observeInfo = parent.observeInfo;
        sefira = parent.sefira;
        sefiraNum = parent.sefiraNum;
        sefiraOrigin = parent.sefiraOrigin;
        roomNode = parent.roomNode;
        entryNode = parent.entryNode;
        workspaceNode = parent.workspaceNode;
        customNode = parent.customNode;
        SetFaction(FactionTypeList.StandardFaction.EscapedCreature);
        script = BuildScript(string.IsNullOrEmpty(scriptName) ? info.script : scriptName);
        script.SetModel(this);
        hp = maxHp;
        script.OnInit();
    }

    public new ChildCreatureUnit Unit
    {
        get { return pr as ChildCreatureUnit; }
    }

    /// <summary>
    /// The risk level shown for the child; scripts may set their own.
    /// </summary>
    public RiskLevel RiskLevel
    {
        get { return _riskLevel; }
        set { _riskLevel = value; }
    }

    /// <summary>
    /// The data of the creature that made this one.
    /// </summary>
    public CreatureTypeInfo GetBaseMetaInfo()
    {
        return parent.metaInfo;
    }

    /// <summary>
    /// Shows or hides the child on the map; a hidden child does not move.
    /// </summary>
    public void SetActivatedState(bool activated)
    {
        movableNode.SetActive(activated);
        if (pr != null)
        {
            pr.gameObject.SetActive(activated);
        }
    }

    public override void OnStageStart()
    {
        script.OnStageStart();
    }

    public override void Suppressed()
    {
        if (state == CreatureState.SUPPRESSED)
        {
            return;
        }
        base.Suppressed();
        parent.script.OnChildSuppressed(this);
    }

    /// <summary>
    /// A child has no room: once its return time is up it leaves the map.
    /// </summary>
    public override void ReturnToRoom()
    {
        ClearCommand();
        script.OnReturn();
        SetActivatedState(false);
        parent.RemoveChild(this);
    }
}
