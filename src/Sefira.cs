/*
 * One department of the facility: its enum, its internal name (SefiraName), its index string (the
 * numeric code SefiraName.GetSefiraEnum reads back) and the map passages MapGraph.LoadMap gives it.
 * sefiraPassage is its main room; departPassageList holds the main room first, then its work
 * rooms; passageList holds every passage of the department. openLevel is 0 while closed.
 */
using System.Collections.Generic;

public class Sefira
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
}
