// The player's scene table, part 14: gear.
using System;
using System.Linq;
using UnityEngine;

namespace Player
{
    public static partial class Scenes
    {
        static void RegisterGear()
        {
        }
    }
}
