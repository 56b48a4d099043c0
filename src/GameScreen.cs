/*
 * Exposes a static instance property backed by a field that this class never assigns, and Awake
 * does nothing.
 */
using UnityEngine;
using UnityEngine.Video;
using UnityEngine.UI;

public class GameScreen : MonoBehaviour
{
    private static GameScreen _instance;
    public static GameScreen instance
    {
        get {
            return _instance;
        }
    }

    void Awake()
    {
    }
}
