/*
 * The kinds of standing item (the objects random events put on the map), read on first use from
 * xml/ItemObjectList: <item id script [maxHp]/> elements.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Xml;
using UnityEngine;

public class ItemObjectManager
{
    private const string dataSrc = "ItemObjectList";

    private static ItemObjectManager _instance;

    public static ItemObjectManager instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new ItemObjectManager();
            }
            return _instance;
        }
    }

    private Dictionary<long, ItemObjectData> _data;

    /// <summary>
    /// The kind with that id; null when there is none.
    /// </summary>
    public ItemObjectData GetData(long id)
    {
        if (_data == null)
        {
            Load();
        }
        ItemObjectData data;
        if (!_data.TryGetValue(id, out data))
        {
            Debug.LogError("[ItemObject] no item " + id);
            return null;
        }
        return data;
    }

    private void Load()
    {
        _data = new Dictionary<long, ItemObjectData>();
        XmlDocument doc = AssetLoader.LoadExternalXML(dataSrc);
        if (doc == null)
        {
            Debug.LogError("[ItemObject] cannot load xml/" + dataSrc);
            return;
        }
        foreach (XmlNode node in doc.SelectNodes("item_list/item"))
        {
            ItemObjectData data = new ItemObjectData();
            data.id = long.Parse(node.Attributes["id"].Value, CultureInfo.InvariantCulture);
            data.script = node.Attributes["script"].Value;
            XmlAttribute hp = node.Attributes["maxHp"];
            data.maxHp = hp == null ? 0 : int.Parse(hp.Value, CultureInfo.InvariantCulture);
            _data[data.id] = data;
        }
    }
}
