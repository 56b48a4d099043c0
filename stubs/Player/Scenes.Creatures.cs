// The player's scene table, part 12: creature data's prefabs (animators, rooms, ordeal creatures).
using System;
using System.Linq;
using UnityEngine;

namespace Player
{
    public static partial class Scenes
    {
        const string Animators = "Prefabs/Unit/CreatureAnimator/";

        static void RegisterCreatures()
        {
            // A creature's animator prefab is named after its script and holds the script's view
            // (<script>Anim), unless it is one of those below.
            foreach (var anim in Game.GetTypes().Where(t => typeof(CreatureAnimScript).IsAssignableFrom(t) && t.Name.EndsWith("Anim")))
            {
                Prefabs[Animators + anim.FullName.Substring(0, anim.FullName.Length - 4)] = anim.FullName;
                Prefabs[Animators + anim.Name.Substring(0, anim.Name.Length - 4)] = anim.FullName;
            }
            Prefabs[Animators + "Bald"] = "AprilBaldAnim";
            Prefabs[Animators + "HappyTeddy"] = "TeddyAnim";
            Prefabs[Animators + "SingingMachine"] = "MachineAnim";
            Prefabs[Animators + "OneBadManyGood"] = "OneBadAnim";
            Prefabs[Animators + "BossEggBase"] = "BossEggAnim";
            // The tools an agent wears.
            foreach (var kit in new[] { "BigTreeSap", "DesireHeart", "ResearcherNote" })
                Prefabs[Animators + kit] = "KitEquipCreatureAnim";
        }
    }
}
