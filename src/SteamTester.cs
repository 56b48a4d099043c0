/*
 * Calls the native Steam API on start, first the restart-if-necessary check with AppId and then
 * initialisation, and logs each boolean result.
 */
using UnityEngine;
using System.Runtime.InteropServices; //for call Dllimport

public class SteamTester : MonoBehaviour
{
    private const uint AppId = 0;

    [DllImport("steam_api")]
    private static extern bool SteamAPI_Init();

    [DllImport("steam_api")]
    private static extern bool SteamAPI_RestartAppIfNecessary(uint unOwnAppID);

    void Start()
    {
        Debug.Log(SteamAPI_RestartAppIfNecessary(AppId));
        Debug.Log(SteamAPI_Init());
    }

    void Update()
    {

    }
}
