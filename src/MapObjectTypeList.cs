/*
 * Holds map object types in one shared instance that is searched by id. The constructor seeds a
 * single entry and marks the list loaded, so lookups work before Init. Init then replaces the
 * whole list with a copy of the given array.
 */
using System.Collections.Generic;

public class MapObjectTypeInfo
{
    public long id;
    public int horrorPoint;
    public string src;
}

public class MapObjectTypeList
{
    static MapObjectTypeList _instance;
    List<MapObjectTypeInfo> _list;

    bool _loaded;

    MapObjectTypeList()
    {
        _list = new List<MapObjectTypeInfo>();

        MapObjectTypeInfo temp = new MapObjectTypeInfo
        {
            id = 1L,
            horrorPoint = 10,
            src = "Map/MapObject"
        };
        _list.Add(temp);

        _loaded = true;
    }

    public static MapObjectTypeList instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new MapObjectTypeList();
            }
            return _instance;
        }
    }

    public bool loaded
    {
        get { return _loaded; }
    }

    public void Init(MapObjectTypeInfo[] list)
    {
        _list = new List<MapObjectTypeInfo>(list);
        _loaded = true;
    }

    public MapObjectTypeInfo[] GetList()
    {
        // Returns a new array, so changing it does not alter the stored list.
        return _list.ToArray();
    }

    public MapObjectTypeInfo GetData(long id)
    {
        // This is a linear search: the first entry with the id wins, and an unknown id gives null.
        foreach (MapObjectTypeInfo data in _list)
        {
            if (data.id == id) return data;
        }
        return null;
    }
}
