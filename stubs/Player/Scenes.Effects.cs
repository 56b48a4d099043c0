// The player's scene table, part 12: effect prefabs and animation events.
using System;
using System.Linq;
using UnityEngine;

namespace Player
{
    public static partial class Scenes
    {
        static void RegisterEffects()
        {
        }
    }
}
