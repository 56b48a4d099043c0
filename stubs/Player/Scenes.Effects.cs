// The player's scene table, part 12: effect prefabs and animation events.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;

namespace Player
{
    public static partial class Scenes
    {
        /// <summary>
        /// The animation data, one clip a line: "owner key seconds event...". owner is a component on the animator's
        /// object (an animation script) or the name of its controller; key is the state whose clip plays, or the
        /// parameter whose setting plays it (a trigger, a bool set true, an int set to non-zero); seconds is the
        /// clip's length. An event "time:Function(argument)" is sent to the components of the animator's object at
        /// that second of the clip; "+Type" is a state machine behaviour the state carries.
        /// </summary>
        static readonly string[] Animations =
        {
            // The jacket's transform ends the escape's stand-still, its reverse the return.
            "StraitJacketAnim Transform 2 2:OnCalled(0)",
            "StraitJacketAnim Reverse 2 2:OnCalled(1)",
        };

        static readonly Dictionary<string, KeyValuePair<AnimationClip, Type[]>> clips = new Dictionary<string, KeyValuePair<AnimationClip, Type[]>>();

        static void RegisterEffects()
        {
            foreach (var line in Animations)
            {
                var f = line.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                var clip = new AnimationClip { name = f[1], length = float.Parse(f[2], CultureInfo.InvariantCulture) };
                foreach (var e in f.Skip(3).Where(e => !e.StartsWith("+")))
                {
                    int colon = e.IndexOf(':'), open = e.IndexOf('(');
                    string arg = open < 0 ? "" : e.Substring(open + 1, e.Length - open - 2);
                    clip.AddEvent(new AnimationEvent
                    {
                        time = float.Parse(e.Substring(0, colon), CultureInfo.InvariantCulture),
                        functionName = open < 0 ? e.Substring(colon + 1) : e.Substring(colon + 1, open - colon - 1),
                        stringParameter = arg,
                        intParameter = int.TryParse(arg, out var i) ? i : 0,
                        floatParameter = float.TryParse(arg, NumberStyles.Float, CultureInfo.InvariantCulture, out var x) ? x : 0f,
                    });
                }
                clips[f[0] + " " + f[1]] = new KeyValuePair<AnimationClip, Type[]>(clip, f.Skip(3).Where(e => e.StartsWith("+")).Select(e => ComponentType(e.Substring(1))).ToArray());
            }
            Animator.ClipData = (animator, key) =>
            {
                var owners = animator.GetComponents<MonoBehaviour>().Select(c => c.GetType().Name);
                if (animator.runtimeAnimatorController != null) owners = owners.Concat(new[] { animator.runtimeAnimatorController.name });
                foreach (var owner in owners)
                    if (clips.TryGetValue(owner + " " + key, out var clip)) return clip;
                return null;
            };
        }
    }
}
