using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// The map's view layer in the Main scene. LoadLayerAsync makes one passage view for each passage
/// of MapGraph from its prefab (a hallway's, a PassageWayObject, shows the alarm frame of an escaped
/// creature inside it), a few each frame, and nowLoading stays true until all are made.
/// GetSefiraObject makes a department's view from its prefab when first asked.
/// </summary>
public class SefiraMapLayer : MonoBehaviour
{
    public const string passagePrefabSrc = "Map/Passage";
    public const string hallwayPrefabSrc = "Map/Hallway";
    public const string sefiraPrefabSrc = "Map/Sefira";

    private static SefiraMapLayer _instance;

    public int passagesPerFrame = 8;

    private bool _nowLoading = false;
    private Dictionary<PassageObjectModel, PassageObject> passageObjects = new Dictionary<PassageObjectModel, PassageObject>();

    public static SefiraMapLayer instance
    {
        get { return _instance; }
    }

    public bool nowLoading
    {
        get { return _nowLoading; }
    }

    void Awake()
    {
        _instance = this;
    }

    public void LoadLayerAsync()
    {
        if (_nowLoading)
        {
            return;
        }
        _nowLoading = true;
        StartCoroutine(LoadLayer());
    }

    IEnumerator LoadLayer()
    {
        int made = 0;
        foreach (PassageObjectModel model in MapGraph.instance.GetPassageObjectList())
        {
            if (passageObjects.ContainsKey(model))
            {
                continue;
            }
            GameObject obj = Prefab.LoadPrefab(model.GetPassageType() == PassageType.HORIZONTAL ? hallwayPrefabSrc : passagePrefabSrc);
            obj.name = "Passage " + model.GetId();
            obj.transform.SetParent(transform, false);
            PassageObject passage = obj.GetComponent<PassageObject>();
            passage.Init(model);
            obj.SetActive(model.isActivate);
            passageObjects.Add(model, passage);
            if (++made % passagesPerFrame == 0)
            {
                yield return null;
            }
        }
        Debug.Log("[MapLayer] passages: " + passageObjects.Count + ", in use: " + passageObjects.Keys.Count(p => p.isActivate));
        _nowLoading = false;
    }

    public PassageObject GetPassageObject(PassageObjectModel model)
    {
        PassageObject passage;
        if (model != null && passageObjects.TryGetValue(model, out passage))
        {
            return passage;
        }
        return null;
    }
    private Dictionary<string, SefiraObject> sefiraObjects = new Dictionary<string, SefiraObject>();

    /// <summary>
    /// The view of the department with that index string, made on first request; null for an
    /// unknown department.
    /// </summary>
    public SefiraObject GetSefiraObject(string indexString)
    {
        SefiraObject sefiraObject;
        if (indexString == null)
        {
            return null;
        }
        if (sefiraObjects.TryGetValue(indexString, out sefiraObject))
        {
            return sefiraObject;
        }
        Sefira sefira = SefiraManager.instance.sefiraList.Find(x => x.indexString == indexString);
        if (sefira == null)
        {
            return null;
        }
        GameObject obj = Prefab.LoadPrefab(sefiraPrefabSrc);
        obj.name = "Sefira " + sefira.name;
        obj.transform.SetParent(transform, false);
        sefiraObject = obj.GetComponent<SefiraObject>();
        sefiraObject.Init(sefira);
        sefiraObjects.Add(indexString, sefiraObject);
        return sefiraObject;
    }
}
