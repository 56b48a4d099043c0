// The player's scene table, part 12: creature data's prefabs (animators, rooms, ordeal creatures).
using System;
using System.Linq;
using UnityEngine;

namespace Player
{
    public static partial class Scenes
    {
        static void RegisterCreatures()
        {
        }
    }
}
