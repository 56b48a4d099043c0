/*
 * One department of the facility: its enum, its internal name (SefiraName), its index string (the
 * numeric code SefiraName.GetSefiraEnum reads back) and the map passages MapGraph.LoadMap gives it.
 * sefiraPassage is its main room; departPassageList holds the main room first, then its work
 * rooms; passageList holds every passage of the department. openLevel is 0 while closed.
 * agentList and officerList hold the department's staff.
 */
using System.Collections.Generic;

public class Sefira : SefiraBase
{
    public SefiraEnum sefiraEnum;
    public string name;
    public string indexString;

    public int openLevel;

    public PassageObjectModel sefiraPassage;
    public List<PassageObjectModel> passageList = new List<PassageObjectModel>();
    public List<PassageObjectModel> departPassageList = new List<PassageObjectModel>();

    public Sefira(SefiraEnum sefiraEnum, string name, string indexString)
    {
        this.sefiraEnum = sefiraEnum;
        this.name = name;
        this.indexString = indexString;
    }

    /// <summary>
    /// Forgets the passages before the map is read again.
    /// </summary>
    public void ClearPassages()
    {
        sefiraPassage = null;
        passageList.Clear();
        departPassageList.Clear();
    }

    /// <summary>
    /// Files a passage of this department: a SEFIRA passage becomes the main room (the first one
    /// read wins) and heads departPassageList, DEPARTMENT passages follow it there.
    /// </summary>
    public void AddPassage(PassageObjectModel passage)
    {
        passageList.Add(passage);
        if (passage.type == PassageType.SEFIRA)
        {
            if (sefiraPassage == null)
            {
                sefiraPassage = passage;
                departPassageList.Insert(0, passage);
            }
            else
            {
                departPassageList.Add(passage);
            }
        }
        else if (passage.type == PassageType.DEPARTMENT)
        {
            departPassageList.Add(passage);
        }
    }

    /// <summary>
    /// A random node of the department's active rooms and hallways (no shafts, no containment
    /// rooms), or null when it has none.
    /// </summary>
    public MapNode GetRandomWayPoint()
    {
        return MapGraph.instance.GetRoamingNodeByRandom(indexString);
    }

    #region Staff

    /// <summary>
    /// Seconds a department may stay without an agent in control before its officers panic.
    /// </summary>
    public const float agentEmptyPanicTime = 30f;

    public List<AgentModel> agentList = new List<AgentModel>();
    public List<OfficerModel> officerList = new List<OfficerModel>();

    /// <summary>
    /// True while the department is in use and has no agent in control; agentEmptyElapsedTime
    /// counts the seconds since (see UpdateAgentEmpty).
    /// </summary>
    public bool activatedEmptyCounter;
    public float agentEmptyElapsedTime;

    /// <summary>
    /// The department is in use (opened).
    /// </summary>
    public bool activated
    {
        get { return openLevel > 0; }
    }

    public int index
    {
        get { return (int)sefiraEnum; }
    }

    /// <summary>
    /// The department's opened work rooms.
    /// </summary>
    public List<PassageObjectModel> openedDepartmentList
    {
        get
        {
            List<PassageObjectModel> list = new List<PassageObjectModel>();
            foreach (PassageObjectModel passage in departPassageList)
            {
                if (passage.type == PassageType.DEPARTMENT && passage.isActivate)
                {
                    list.Add(passage);
                }
            }
            return list;
        }
    }

    public void AddAgent(AgentModel agent)
    {
        if (!agentList.Contains(agent))
        {
            agentList.Add(agent);
        }
    }

    /// <summary>
    /// A new list without the agent, so that a loop over the department's agents that kills one
    /// (an attack on all of them) goes on over the list it began with.
    /// </summary>
    public void RemoveAgent(AgentModel agent)
    {
        agentList = agentList.FindAll(a => a != agent);
    }

    /// <summary>
    /// Whether one of the department's agents is alive and in control.
    /// </summary>
    public bool CheckAgentControll()
    {
        foreach (AgentModel agent in agentList)
        {
            if (!agent.IsDead() && !agent.CannotControll())
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Whether one of the department's officers is alive and in control.
    /// </summary>
    public bool CheckOfficerControll()
    {
        foreach (OfficerModel officer in officerList)
        {
            if (!officer.IsDead() && !officer.CannotControll())
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// One of the department's agents was lost to a creature: the empty count starts at once if
    /// no agent is left in control.
    /// </summary>
    public void OnAgentCannotControll(AgentModel agent)
    {
        if (activated && !CheckAgentControll())
        {
            activatedEmptyCounter = true;
        }
    }

    /// <summary>
    /// One fixed step of the department's watch: while it is in use and no agent is in control
    /// the empty time runs, and after agentEmptyPanicTime seconds its officers panic and shoot
    /// themselves (Uncontrollable_OfficerSuicide).
    /// </summary>
    public void UpdateAgentEmpty()
    {
        if (!activated || CheckAgentControll())
        {
            activatedEmptyCounter = false;
            agentEmptyElapsedTime = 0f;
            return;
        }
        activatedEmptyCounter = true;
        agentEmptyElapsedTime += UnityEngine.Time.deltaTime;
        if (agentEmptyElapsedTime >= agentEmptyPanicTime)
        {
            foreach (OfficerModel officer in new List<OfficerModel>(officerList))
            {
                if (!officer.IsDead() && !officer.IsCrazy())
                {
                    officer.SetUncontrollableAction(new Uncontrollable_OfficerSuicide(officer));
                }
            }
            activatedEmptyCounter = false;
            agentEmptyElapsedTime = 0f;
        }
    }

    #endregion

    #region Creatures

    /// <summary>
    /// The creatures whose containment rooms are in this department.
    /// </summary>
    public List<CreatureModel> creatureList
    {
        get
        {
            List<CreatureModel> list = new List<CreatureModel>();
            foreach (CreatureModel creature in CreatureManager.instance.GetCreatureList())
            {
                if (creature.sefiraOrigin == this)
                {
                    list.Add(creature);
                }
            }
            return list;
        }
    }

    #endregion

    #region Officer special actions

    /// <summary>
    /// The idle gestures the department's officers may go and do (SpecialActionOfficerCommand);
    /// one taken stays out of the pool until it is reset.
    /// </summary>
    public OfficerSpecialActionList specialActionList = new OfficerSpecialActionList();

    /// <summary>
    /// A free idle gesture of the department at random, taken from the pool; null when none is.
    /// </summary>
    public OfficerSpecialAction GetSpecialAction()
    {
        return specialActionList.GetRandomAction();
    }

    /// <summary>
    /// The officer has done with action: it is free again.
    /// </summary>
    public void ResetSpecaialAction(OfficerSpecialAction action)
    {
        if (action != null && !specialActionList.currentAvaialbe.Contains(action))
        {
            specialActionList.ResetAction(action);
        }
    }

    #endregion

    /// <summary>
    /// The department's ability level: the highest that the departAbility of a done research gives it.
    /// </summary>
    public override int GetCurrentAbilityLevel()
    {
        int level = 0;
        foreach (ResearchItemTypeInfo info in ResearchItemTypeList.instance.GetList())
        {
            ResearchDepartability depart = info.upgradeInfo.departAbility;
            if (depart != null && depart.sephira == indexString && depart.level > level && ResearchDataModel.instance.IsUpgradedAbility(ResearchItemModel.GetKey(info)))
            {
                level = depart.level;
            }
        }
        return level;
    }
}
