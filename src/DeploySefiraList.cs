/*
 * Holds the deploy screen's department panels and passes setup and management start on to each of
 * them. Init gives each panel its configured department and hides the DAAT panel, and
 * GetSefiraPanel finds a panel by its department's indexString.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class DeploySefiraList : MonoBehaviour
{
    public ScrollRect scrollRect;
    public List<SefiraPanelData> sefiraPanels;

    public void ResearchInit()
    {
        foreach(var sefiraPanel in sefiraPanels)
        {
            sefiraPanel.script.InitResearch();
        }
    }

    public void Init()
    {
        foreach (var data in sefiraPanels)
        {
            data.script.Init(data.targetSefira);
            if (data.targetSefira == SefiraEnum.DAAT)
            {
                data.script.gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Linear search that returns the first panel whose department indexString matches, or null if
    /// none does.
    /// </summary>
    public SefiraPanel GetSefiraPanel(string areaName)
    {
        SefiraPanel result = null;
        foreach (var data in sefiraPanels)
        {
            if (data.script.Sefira.indexString == areaName)
            {
                result = data.script;
                break;
            }
        }
        return result;
    }

    public void OnManageStart()
    {
        foreach (var data in sefiraPanels)
        {
            data.script.OnManageStart();
        }
    }
    
    /// <summary>
    /// Pairs a panel with the department it shows; the list is serialized so Unity can fill it in
    /// the inspector.
    /// </summary>
    [System.Serializable]
    public class SefiraPanelData
    {
        public SefiraPanel script;
        public SefiraEnum targetSefira;
    }
}
