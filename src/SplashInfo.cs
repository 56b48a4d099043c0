/*
 * Serializable settings for one area effect: a flag, its type and a range that starts at zero.
 */
using UnityEngine;
using System;

[System.Serializable]
public class SplashInfo
{
    public bool iff = true;
    public SplashType type;
    public float range = 0;
}
