// The player's scene table, part 13: the day's play (units, HUD, end of day, sound, camera, map).
using System;
using System.Linq;
using UnityEngine;

namespace Player
{
    public static partial class Scenes
    {
        static void RegisterDay()
        {
        }
    }
}
