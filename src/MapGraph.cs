/*
 * The facility map, read once at boot by LoadMap from xml/MapGraph: nodes with ids and positions,
 * edges between them, and passages (rooms, hallways, shafts) grouped by department. Each passage
 * is handed to its Sefira, and the random picks below draw from the loaded nodes.
 *
 * Format: <map> holds <sefira name="Malkut"> elements (a SefiraName name or index string), each
 * with <passage id type x y width height [scale] [group] [activate]> elements that hold
 * <node id x y/> elements; <edge node1 node2 [type] [distance]/> elements may stand anywhere.
 * type is sefira, department, horizontal, vertical or isolate; group names the passages a rabbit
 * team clears (GetPassageListByRabbitGroup).
 */
using System.Collections.Generic;
using System.Globalization;
using System.Xml;
using UnityEngine;

public class MapGraph
{
    private static MapGraph _instance;

    public static MapGraph instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new MapGraph();
            }
            return _instance;
        }
    }

    private Dictionary<string, MapNode> nodeDic = new Dictionary<string, MapNode>();
    private List<MapNode> nodeList = new List<MapNode>();
    private List<MapEdge> edgeList = new List<MapEdge>();
    private List<PassageObjectModel> passageList = new List<PassageObjectModel>();
    private Dictionary<string, List<PassageObjectModel>> rabbitGroupDic = new Dictionary<string, List<PassageObjectModel>>();

    public void LoadMap()
    {
        nodeDic.Clear();
        nodeList.Clear();
        edgeList.Clear();
        passageList.Clear();
        rabbitGroupDic.Clear();
        foreach (Sefira sefira in SefiraManager.instance.sefiraList)
        {
            sefira.ClearPassages();
        }

        XmlDocument doc = AssetLoader.LoadExternalXML("MapGraph");
        if (doc == null || doc.SelectSingleNode("map") == null)
        {
            Debug.LogError("[Map] MapGraph.xml not found");
            return;
        }
        XmlNode root = doc.SelectSingleNode("map");

        foreach (XmlNode sefiraNode in root.SelectNodes("sefira"))
        {
            Sefira sefira = SefiraManager.instance.GetSefira(GetAttr(sefiraNode, "name", string.Empty));
            if (sefira == null)
            {
                Debug.LogError("[Map] unknown sefira " + GetAttr(sefiraNode, "name", string.Empty));
                continue;
            }
            foreach (XmlNode passageNode in sefiraNode.SelectNodes("passage"))
            {
                LoadPassage(passageNode, sefira);
            }
            sefira.specialActionList = new OfficerSpecialActionList();
            sefira.specialActionList.sefira = sefira.index;
            foreach (XmlNode actionNode in sefiraNode.SelectNodes("officerAction"))
            {
                sefira.specialActionList.AddList(LoadOfficerAction(actionNode));
            }
        }

        foreach (XmlNode edgeNode in root.SelectNodes("//edge"))
        {
            LoadEdge(edgeNode);
        }

        Debug.Log(string.Format("[Map] nodes: {0}, edges: {1}, passages: {2}", nodeList.Count, edgeList.Count, passageList.Count));
    }

    private void LoadPassage(XmlNode passageNode, Sefira sefira)
    {
        string id = GetAttr(passageNode, "id", string.Empty);
        Vector3 position = new Vector3(GetFloat(passageNode, "x", 0f), GetFloat(passageNode, "y", 0f), 0f);
        PassageObjectModel passage = new PassageObjectModel(id, sefira.indexString, GetPassageType(GetAttr(passageNode, "type", string.Empty)), position);
        passage.width = GetFloat(passageNode, "width", 0f);
        passage.height = GetFloat(passageNode, "height", 0f);
        passage.scaleFactor = GetFloat(passageNode, "scale", 1f);
        passage.isActivate = GetAttr(passageNode, "activate", "true") != "false";

        foreach (XmlNode node in passageNode.SelectNodes("node"))
        {
            string nodeId = GetAttr(node, "id", string.Empty);
            if (nodeDic.ContainsKey(nodeId))
            {
                Debug.LogError("[Map] duplicate node id " + nodeId);
                continue;
            }
            MapNode mapNode = new MapNode(nodeId, new Vector3(GetFloat(node, "x", 0f), GetFloat(node, "y", 0f), 0f), passage);
            passage.AddNode(mapNode);
            nodeDic.Add(nodeId, mapNode);
            nodeList.Add(mapNode);
        }
        passage.OnNodesLoaded();

        passageList.Add(passage);
        sefira.AddPassage(passage);

        string group = GetAttr(passageNode, "group", null);
        if (group != null)
        {
            List<PassageObjectModel> list;
            if (!rabbitGroupDic.TryGetValue(group, out list))
            {
                list = new List<PassageObjectModel>();
                rabbitGroupDic.Add(group, list);
            }
            list.Add(passage);
        }
    }

    /// <summary>
    /// An idle gesture of the department's officers: the node it is done at and the spots beside
    /// it the officer slides onto, each with the way it faces. Without spots it is done on the node.
    /// </summary>
    private OfficerSpecialAction LoadOfficerAction(XmlNode actionNode)
    {
        OfficerSpecialAction action = new OfficerSpecialAction((int)GetFloat(actionNode, "id", 0f), GetAttr(actionNode, "node", string.Empty), (int)GetFloat(actionNode, "animVal", 0f), GetAttr(actionNode, "animParam", string.Empty));
        foreach (XmlNode posNode in actionNode.SelectNodes("pos"))
        {
            OfficerSpecialAction.PosData pos = new OfficerSpecialAction.PosData();
            pos.pos = new Vector3(GetFloat(posNode, "x", 0f), GetFloat(posNode, "y", 0f), 0f);
            pos.dir = (LOOKINGDIR)System.Enum.Parse(typeof(LOOKINGDIR), GetAttr(posNode, "dir", "NOCARE"));
            action.posData.Add(pos);
        }
        action.shouldMove = action.posData.Count > 1;
        return action;
    }

    private void LoadEdge(XmlNode edgeNode)
    {
        MapNode node1 = GetNodeById(GetAttr(edgeNode, "node1", string.Empty));
        MapNode node2 = GetNodeById(GetAttr(edgeNode, "node2", string.Empty));
        if (node1 == null || node2 == null)
        {
            Debug.LogError("[Map] edge with unknown node " + GetAttr(edgeNode, "node1", string.Empty) + " - " + GetAttr(edgeNode, "node2", string.Empty));
            return;
        }
        float distance = GetFloat(edgeNode, "distance", Vector3.Distance(node1.GetPosition(), node2.GetPosition()));
        MapEdge edge = new MapEdge(node1, node2, GetAttr(edgeNode, "type", "road"), distance);
        node1.AddEdge(edge);
        node2.AddEdge(edge);
        edgeList.Add(edge);
    }

    private static PassageType GetPassageType(string type)
    {
        switch (type)
        {
            case "sefira": return PassageType.SEFIRA;
            case "department": return PassageType.DEPARTMENT;
            case "vertical": return PassageType.VERTICAL;
            case "horizontal": return PassageType.HORIZONTAL;
            case "isolate": return PassageType.ISOLATEROOM;
        }
        return PassageType.NONE;
    }

    private static string GetAttr(XmlNode node, string name, string defaultValue)
    {
        XmlNode attr = node.Attributes.GetNamedItem(name);
        return attr == null ? defaultValue : attr.InnerText;
    }

    private static float GetFloat(XmlNode node, string name, float defaultValue)
    {
        XmlNode attr = node.Attributes.GetNamedItem(name);
        return attr == null ? defaultValue : float.Parse(attr.InnerText, CultureInfo.InvariantCulture);
    }

    /// <summary>
    /// Passages that random walks may end in: active rooms and hallways, not shafts or
    /// containment rooms.
    /// </summary>
    private static bool IsRoamingPassage(PassageObjectModel passage)
    {
        return passage != null && passage.isActivate && !passage.IsIsolate() && passage.type != PassageType.VERTICAL;
    }

    private static MapNode PickRandom(List<MapNode> nodes)
    {
        if (nodes.Count == 0)
        {
            return null;
        }
        return nodes[Random.Range(0, nodes.Count)];
    }

    public MapNode GetNodeById(string id)
    {
        MapNode node;
        if (id != null && nodeDic.TryGetValue(id, out node))
        {
            return node;
        }
        return null;
    }

    public PassageObjectModel[] GetPassageObjectList()
    {
        return passageList.ToArray();
    }

    /// <summary>
    /// The passages of a rabbit team group, a new list each call; empty for an unknown group.
    /// </summary>
    public List<PassageObjectModel> GetPassageListByRabbitGroup(string group)
    {
        List<PassageObjectModel> list;
        if (group != null && rabbitGroupDic.TryGetValue(group, out list))
        {
            return new List<PassageObjectModel>(list);
        }
        return new List<PassageObjectModel>();
    }

    /// <summary>
    /// The main room of a department, by name or index string.
    /// </summary>
    public PassageObjectModel GetSefiraPassage(string sefira)
    {
        Sefira result = SefiraManager.instance.GetSefira(sefira);
        return result == null ? null : result.sefiraPassage;
    }

    /// <summary>
    /// The nodes of a department's main room from left to right, so the middle one is its centre;
    /// empty for an unknown department.
    /// </summary>
    public MapNode[] GetSefiraNodes(Sefira sefira)
    {
        if (sefira == null || sefira.sefiraPassage == null)
        {
            return new MapNode[0];
        }
        return sefira.sefiraPassage.GetNodeList();
    }

    public MapNode[] GetSefiraNodes(string sefira)
    {
        return GetSefiraNodes(SefiraManager.instance.GetSefira(sefira));
    }

    /// <summary>
    /// The nodes of a department's active work rooms (its DEPARTMENT passages), left to right in
    /// each room.
    /// </summary>
    public MapNode[] GetAdditionalSefira(Sefira sefira)
    {
        List<MapNode> nodes = new List<MapNode>();
        if (sefira != null)
        {
            foreach (PassageObjectModel passage in sefira.departPassageList)
            {
                if (passage.type == PassageType.DEPARTMENT && passage.isActivate)
                {
                    nodes.AddRange(passage.GetNodeList());
                }
            }
        }
        return nodes.ToArray();
    }

    /// <summary>
    /// A random node of a department's main room, or null when it has none.
    /// </summary>
    public MapNode GetSepiraNodeByRandom(string sefira)
    {
        return PickRandom(new List<MapNode>(GetSefiraNodes(sefira)));
    }

    /// <summary>
    /// A random node of any roaming passage (see IsRoamingPassage), or null when there is none.
    /// </summary>
    public MapNode GetRoamingNodeByRandom()
    {
        List<MapNode> nodes = new List<MapNode>();
        foreach (MapNode node in nodeList)
        {
            if (node.activate && IsRoamingPassage(node.GetAttachedPassage()))
            {
                nodes.Add(node);
            }
        }
        return PickRandom(nodes);
    }

    /// <summary>
    /// A random node of one department's roaming passages, or null when it has none.
    /// </summary>
    public MapNode GetRoamingNodeByRandom(string sefira)
    {
        Sefira result = SefiraManager.instance.GetSefira(sefira);
        if (result == null)
        {
            return null;
        }
        List<MapNode> nodes = new List<MapNode>();
        foreach (PassageObjectModel passage in result.passageList)
        {
            if (IsRoamingPassage(passage))
            {
                foreach (MapNode node in passage.GetNodeList())
                {
                    if (node.activate)
                    {
                        nodes.Add(node);
                    }
                }
            }
        }
        return PickRandom(nodes);
    }

    /// <summary>
    /// Where a roaming creature heads next: any roaming node of the map.
    /// </summary>
    public MapNode GetCreatureRoamingPoint()
    {
        return GetRoamingNodeByRandom();
    }
}
