/*
 * On start, moves this object to the local position listed for the current game language, or to
 * the first entry's position when no language matches. The list must hold at least one entry,
 * because list[0] is read before the search.
 */
using System.Collections.Generic;
using UnityEngine;

public class LanguagePositionSet : MonoBehaviour
{
    [System.Serializable]
    public class LanguageData
    {
        public string language;
        public Vector3 pos;
    }

    private Transform positionTarget;

    public List<LanguageData> list;
    private LanguageData current;

    // Use this for initialization
    void Start()
    {
        positionTarget = GetComponent<Transform>();
        string currentLanguage = GlobalGameManager.instance.GetCurrentLanguage();
        current = list[0];
        foreach (var item in list)
        {
            if (item.language == currentLanguage)
            {
                current = item;
                break;
            }
        }
        positionTarget.localPosition = current.pos;
    }

    // Update is called once per frame
    void Update()
    {

    }
}
