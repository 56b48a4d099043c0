// The player's scene table, part 15: title, story between days, expansion, tutorials, archive, credits.
using System;
using System.Linq;
using UnityEngine;

namespace Player
{
    public static partial class Scenes
    {
        static void RegisterTitle()
        {
        }
    }
}
