// The player's scene table, part 11: the day's other windows (info windows, roulette, bullets, escape menu, options, manual).
using System;
using System.Linq;
using UnityEngine;

namespace Player
{
    public static partial class Scenes
    {
        static void RegisterDayWindows()
        {
        }
    }
}
