/*
 * The player's progress in one lazily created instance: the current day (zero-based; the screens
 * show GetDay() + 1), the departments opened so far (held as SefiraManager's open levels) and the
 * player's spot on the title map. A new game starts at day 0 with Malkut open. The emergency
 * controller is shared by the whole game.
 */
using System.Collections.Generic;
using UnityEngine;

public class PlayerModel
{
    private static PlayerModel _instance;

    public static EmergencyController emergencyController = new EmergencyController();

    public static PlayerModel instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new PlayerModel();
            }
            return _instance;
        }
    }

    private int day = 0;

    public Vector3 playerSpot;

    private PlayerModel()
    {
        ResetData();
    }

    /// <summary>
    /// A new game: day 0, only Malkut open.
    /// </summary>
    public void ResetData()
    {
        day = 0;
        foreach (Sefira sefira in SefiraManager.instance.sefiraList)
        {
            sefira.openLevel = 0;
        }
        SetAreaLevel(SefiraEnum.MALKUT, 1);
    }

    public int GetDay()
    {
        return day;
    }

    public void SetDay(int day)
    {
        this.day = day;
    }

    /// <summary>
    /// Opens a department one level further (level 1 when it was closed).
    /// </summary>
    public void OpenArea(SefiraEnum sefira)
    {
        SetAreaLevel(sefira, SefiraManager.instance.GetSefiraOpenLevel(sefira) + 1);
    }

    public void SetAreaLevel(SefiraEnum sefira, int level)
    {
        Sefira model = SefiraManager.instance.GetSefira(sefira);
        if (model != null)
        {
            model.openLevel = level;
            if (level > 0) SefiraCharacterManager.instance.OnOpenSefira(sefira);   // its leader with it
        }
    }

    /// <summary>
    /// The opened departments, in SefiraManager's order.
    /// </summary>
    public Sefira[] GetOpenedAreaList()
    {
        return SefiraManager.instance.GetOpendSefiraList();
    }

    public Dictionary<string, object> GetSaveData()
    {
        Dictionary<string, object> dic = new Dictionary<string, object>();
        Dictionary<string, int> areas = new Dictionary<string, int>();
        foreach (Sefira sefira in SefiraManager.instance.sefiraList)
        {
            areas.Add(sefira.sefiraEnum.ToString(), sefira.openLevel);
        }
        dic.Add("day", day);
        dic.Add("openedAreas", areas);
        return dic;
    }

    public void LoadData(Dictionary<string, object> dic)
    {
        GameUtil.TryGetValue<int>(dic, "day", ref day);
        Dictionary<string, int> areas = null;
        if (GameUtil.TryGetValue<Dictionary<string, int>>(dic, "openedAreas", ref areas))
        {
            foreach (Sefira sefira in SefiraManager.instance.sefiraList)
            {
                int level;
                areas.TryGetValue(sefira.sefiraEnum.ToString(), out level);
                sefira.openLevel = level;
                if (level > 0) SefiraCharacterManager.instance.OnOpenSefira(sefira.sefiraEnum);
            }
        }
    }
}
