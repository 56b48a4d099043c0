// The player's scene table, part 11: the management day's windows (deployment, hiring, research, inventory).
using System;
using System.Linq;
using UnityEngine;

namespace Player
{
    public static partial class Scenes
    {
        static void RegisterWindows()
        {
        }
    }
}
