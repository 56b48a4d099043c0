/*
 * Keeps spoken lines in two dictionary levels: creature id to a CreatureLyricList, then situation
 * key to a CreatureLyric holding the lines. GetRandomLyricByKey walks both levels and returns one
 * random line. When either lookup misses, it logs the miss and returns an empty string. Init
 * clears and refills the whole table. The shared instance is created on first access, and isLoaded
 * reports AgentLyrics.instance.IsLoaded() rather than anything about this table.
 */
using System.Collections.Generic;
using UnityEngine;

public class CreatureLyrics
{
    public class CreatureLyric
    {
        public string key; // 그 크리처이 대사 묶음의 이름
        public List<string> list; // 대사 리스트

        // 리스트 이름과 스트링 배열로 
        public CreatureLyric(string key, string[] descs)
        {
            this.key = key;
            list = new List<string>(descs);
        }


        public int Count
        {
            get { return list.Count; }
        }

        // 리스트 랜덤해서 하나 리턴
        public string GetDesc()
        {
            // Integer Random.Range excludes its upper bound, so with Count 3 idx is 0, 1 or 2; the
            // list must hold at least one line.
            int idx = Random.Range(0, Count);
            return list[idx];
        }
    }
    //위의 클래스들 리스트로 가져후 
    public class CreatureLyricList
    {
        public long creatureId;
        public Dictionary<string, CreatureLyric> lib = new Dictionary<string, CreatureLyric>();

        public CreatureLyricList(long id, CreatureLyric[] ary)
        {
            creatureId = id;
            foreach (CreatureLyric lry in ary)
            {
                // Dictionary.Add throws on a duplicate key, so each situation key may appear only
                // once in the array.
                lib.Add(lry.key, lry);
            }
        }

        public CreatureLyric GetCreatureLyric(string key)
        {
            CreatureLyric ret = null;
            if (lib.TryGetValue(key, out ret))
            {
                return ret;
            }
            Debug.Log(creatureId + " has no CreatureLyric about " + key);
            return null;
        }

        public string GetRandomDescByKey(string key)
        {
            string result = string.Empty;
            var lyr = GetCreatureLyric(key);
            // A missing key has already been logged, and callers get an empty string instead of
            // null.
            if (lyr == null)
            {
                return string.Empty;
            }
            result = lyr.GetDesc();
            return result;
        }
    }

    private static CreatureLyrics _instance;
    public static CreatureLyrics instnace
    {
        get
        {
            if (_instance == null)
            {
                _instance = new CreatureLyrics();
            }

            return _instance;
        }

    }

    public CreatureLyrics()
    {

    }

    private Dictionary<long, CreatureLyricList> lib = new Dictionary<long, CreatureLyricList>();
    public bool isLoaded
    {
        get
        {
            return AgentLyrics.instance.IsLoaded();
        }
    }

    // 어느 캐릭터가 들고 있을 건지 
    public void AddCreatureLyricList(CreatureLyricList list)
    {
        // Add throws on a repeated creature id; Init clears the table first, so calling it again
        // with the same ids still works.
        lib.Add(list.creatureId, list);
    }

    public CreatureLyricList GetCreatureLyricList(long id)
    {
        CreatureLyricList result = null;
        if (lib.TryGetValue(id, out result))
        {
            return result;
        }
        Debug.LogError("Finding Error in Lib " + id);
        return null;
    }

    public void Init(CreatureLyricList[] ary)
    {
        lib.Clear();

        foreach (var list in ary)
        {
            AddCreatureLyricList(list);
        }
    }

    //어느 크리처 / 무슨 상황에서 메소드
    public string GetRandomLyricByKey(long creatureId, string key)
    {
        string result = string.Empty;
        CreatureLyricList list = GetCreatureLyricList(creatureId);

        // A missing creature is reported through LogError, and the caller still gets an empty
        // string.
        if (list == null) return string.Empty;
        result = list.GetRandomDescByKey(key);

        return result;
    }
}
