// The player's scene table, part 16: missions, core suppressions, endings, ordeals, events, rabbits.
using System;
using System.Linq;
using UnityEngine;

namespace Player
{
    public static partial class Scenes
    {
        static void RegisterEvents()
        {
        }
    }
}
