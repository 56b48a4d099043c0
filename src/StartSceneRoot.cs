/*
 * Keeps one root object alive across scene loads. The first instance loads static game data and
 * the map graph once, and any later copy destroys itself before doing either.
 */
using UnityEngine;

public class StartSceneRoot : MonoBehaviour
{
    private static StartSceneRoot _instance;
    public static StartSceneRoot instance
    {
        get
        {
            return _instance;
        }
    }
    void Awake()
    {
        if (_instance != null)
        {
            Destroy(gameObject);
            return;
        }
        _instance = this;


        DontDestroyOnLoad(gameObject);
        GameStaticDataLoader.LoadStaticData();
        MapGraph.instance.LoadMap();
    }
}
