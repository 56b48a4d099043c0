// The stand-in player's scene table, part 12: effect prefabs and animation events.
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
        /// parameter whose setting plays it (a trigger, a bool set true, "!name" a bool set false once true, an int set
        /// to non-zero); seconds is the clip's length. An event "time:Function(argument)" is sent to the components of
        /// the animator's object at that second of the clip; "time:Name=value" a curve of the clip that sets the animator's
        /// parameter Name to value from that second on (0 before); "+Type" is a state machine behaviour the state carries;
        /// "->State" the state the animator goes to when the clip ends. "owner Entry State" names the state a
        /// controller starts in.
        /// </summary>
        static readonly string[] Animations =
        {
            // The jacket's transform ends the escape's stand-still, its reverse the return.
            "StraitJacketAnim Transform 2 2:OnCalled(0)",
            "StraitJacketAnim Reverse 2 2:OnCalled(1)",
            // The lure's victim is eaten a second into the sacrifice; the tree's sacrifice then ends, its heal heals.
            "SakuraAgentDead Entry Sacrificed",
            "SakuraAgentDead Sacrificed 3 1:OnAnimCalled(100059)",
            "SakuraAnim Sacrifice 4 0:OnCalled(11) 3:OnCalled(2)",
            "SakuraAnim Healing 3 0:OnCalled(10) 1:OnCalled(0) 3:OnCalled(1)",
            // The roulette opens, its filter fading in, and closes, its filter fading out (then the day goes on).
            "RouletteWindow Open 0.5 0.5:OnCalled(0)",
            "RouletteWindow !Open 0.5 0.5:OnCalled(1)",
            // The roulette's chosen worker is seized, then walks to the creature (StartMove); picked up there (Arrived),
            // its face twists. The crying creature picks it up, bursts it, eats it and ends its cry; the censored one's
            // sacrifice eats it and ends.
            "NamelessFetusAgentDead Entry Seized",
            "NamelessFetusAgentDead Seized 1 1:StartMove=1",
            "NamelessFetusAgentDead Arrived 2 0:OnAnimCalled(1) 0.5:OnAnimCalled(2) 1:OnAnimCalled(0) 1.5:OnAnimCalled(3)",
            "NamelessFetusAnim Sacrifice 6 1:OnCalled(1) 3:OnCalled(3) 4:OnCalled(2) 6:OnCalled(4)",
            "CensoredAnim Sacrifice 4 1:OnCalled(10) 2:OnCalled(7) 4:OnCalled(6)",
            // A worker's death motion (its kind drawn as it starts); a panicking officer's shot at itself.
            "Agent Dead 2 +WorkerDeadBehavior",
            "Officer Dead 2 +WorkerDeadBehavior",
            "Officer Suicide 2 1:OnAnimCalled(100)",
            // The death scenes a creature plays on its victim: the scream, the burst and the fountain, then the
            // death of one eaten in the room; the big bird's bite.
            "PorccuAgentDead Entry DeadScene",
            "PorccuAgentDead DeadScene 3 0.3:OnAnimCalled(10) 1:OnAnimCalled(11) 1.2:OnAnimCalled(12) 2:OnAnimCalled(0)",
            "BigBirdAgentDead Entry DeadScene",
            "BigBirdAgentDead DeadScene 2 1:OnAnimCalled(100008)",
            // The big bird's own bite (its two sounds, then its end) and its successful lure, which ends its cast.
            "BigBirdAnim DeadScene 2 0.5:OnCalled(11) 1:OnCalled(12) 2:OnCalled(1)",
            "BigBirdAnim SuccessCast 1 1:OnCalled(0)",
            // The long bird's cast is stretched over its casting time; its lights flash, then the cast ends.
            "LongBirdAnim Casting 1 0.8:OnCalled(1) 1:AttackCalled(0)",
            // The great bird flies to a hurt egg through its portal and lands; its talons strike and end; its cast ends its pattern.
            "BossBirdAnim Teleport 2 1:OnCalled(100) 2:OnCalled(101)",
            "BossBirdAnim Attack 1.5 0.7:AttackDamageTimeCalled 1.5:OnCalled(10)",
            "BossBirdAnim Casting 3 3:OnCalled(11)",
            // The infested worker's body opens, then strikes at whoever is near.
            "ViscusSnakeAgentCTRL Entry Infest",
            "ViscusSnakeAgentCTRL Infest 3 ->Default",
            "ViscusSnakeAgentCTRL Attack 1.5 0.7:Damage 1.5:AttackEnd",
            // The machine's possessed worker swings at its target, and puts the body it dragged into the machine.
            "SingingMachineAttackerAgentCTRL Attack 1 0.5:OnAnimCalled(0)",
            "SingingMachineAttackerAgentCTRL Insert 1 1:OnAnimCalled(1)",
            // The witch's spell sends its heart.
            "LittleWitchAnim Skill 2 1:OnCalled",
            // The clown appears in a puff once it has cast its teleport; its trick ends in the explosion its script times.
            "CircusMessageReciever Reset 0.5 0:MakeParticle 0.5:EndTeleport",
            // The dawn machine's strike, its kill and its end.
            "MachineDawnAnimEventHandler Attack 1 0.5:Damage 1:AttackEnd",
            "MachineDawnAnimEventHandler Kill 2 1:Blood 2:Finish",
            // The noon machine rolls cutting, strikes with sparks, cools down and bursts when it dies.
            "MachineNoonAnim Move 1 0.5:OnCalled(1)",
            "MachineNoonAnim Attack 1 0:OnCalled(10) 0.2:OnCalled(4) 0.5:AttackDamageTimeCalled 0.8:OnCalled(5) 1:OnCalled(0)",
            "MachineNoonAnim CoolDown 1 0:OnCalled(11) 0.5:OnCalled(2)",
            "MachineNoonAnim Dead 2 0:OnCalled(13) 1:OnCalled(3) 1:OnCalled(12)",
            // The scavenger strikes and then pauses; it eats a corpse, healing, and cries as it dies.
            "ScavengerNoonAnim Attack 1 0.5:AttackCalled(0) 1:OnCalled(0)",
            "ScavengerNoonAnim Eat 3 1:OnCalled(1) 2:OnCalled(2) 3:OnCalled(3)",
            "ScavengerNoonAnim Dead 2 0.5:OnCalled(10)",
            // The falling god's gate opens and lets it fall; it lands striking all of its corridor, and casts.
            "OutterGodNoonGateAnimEventHandler Open 1 1:Falling",
            "OutterGodNoonAnimEventHandler Down 1 0.3:DownAttack",
            "OutterGodNoonAnimEventHandler Casting 3 3:Cast",
            // The butterflies' coffin strikes and ends its attack; its skill lets the swarm out, then ends.
            "ButterflyAnim Attack 1 0.5:AttackDamageTimeCalled 1:OnCalled(0)",
            "ButterflyAnim Skill 2 0.8:OnCalled(1) 2:OnCalled(2)",
            // The midnight portal opens its hit window, closes it and shuts.
            "OutterGodMidnightAttack Attack 3 1:OnCalled(0) 2:OnCalled(1) 2.5:OnCalled(14) 3:OnCalled(2)",
            // The claw strikes (its strong kind twice) and ends; a capsule (CapsuleType: 1 orange, 2 blue, 3 green, 4 all)
            // starts its skill: the orange run, the blue strikes, the heal, the ultimate's strikes; its last ends the skill (the
            // ultimate's goes on to the heal). Stunned, it stands up again.
            "FixerClawAnim Attack 1.2 0.6:AttackDamageTimeCalled 1.2:OnCalled(2)",
            "FixerClawAnim Attack@AttackType=2 2 0.3:OnCalled(5) 0.8:AttackCalled(40) 1.4:AttackCalled(41) 2:OnCalled(2)",
            "FixerClawAnim Skill@CapsuleType=1 1 1:AttackCalled(11)",
            "FixerClawAnim AttackLast@CapsuleType=1 1 0.5:AttackCalled(10) 1:OnCalled(0)",
            "FixerClawAnim Skill@CapsuleType=2 1.5 1.5:AttackCalled(1)",
            "FixerClawAnim AttackNext@CapsuleType=2 0.3 0.3:AttackCalled(0)",
            "FixerClawAnim AttackLast@CapsuleType=2 1 1:OnCalled(0)",
            "FixerClawAnim Skill@CapsuleType=3 1 1:OnCalled(10)",
            "FixerClawAnim AttackLast@CapsuleType=3 1 1:OnCalled(0)",
            "FixerClawAnim AttackNext@CapsuleType=4 0.4 0:AttackCalled(31) 0.4:AttackCalled(30)",
            "FixerClawAnim AttackLast@CapsuleType=4 1 0.5:OnCalled(4) 1:OnCalled(1)",
            "FixerClawAnim Groggy 12.5 12.5:OnCalled(3)",
        };

        /// <summary>
        /// A creature's animated object (Unit/CreatureAnimator/name), here the ordeal creatures': its animation script, the
        /// Animator on the part that hears its animation's events (the script's own object when none is named) and the
        /// parts it reads.
        /// </summary>
        static void AnimatedView<T>(string name, Func<T, Component> eventPart, Action<T> parts) where T : AnimScript
        {
            Prefabs["Prefabs/Unit/CreatureAnimator/" + name] = typeof(T).FullName;
            RootParts[typeof(T)] = c =>
            {
                var anim = (T)c;
                UnityEngine.Object.DestroyImmediate(anim.animator.gameObject);
                anim.animator = (eventPart?.Invoke(anim) ?? anim).gameObject.AddComponent<Animator>();
                parts?.Invoke(anim);
            };
        }

        static readonly Dictionary<string, AnimatorClipData> clips = new Dictionary<string, AnimatorClipData>();

        static void RegisterEffects()
        {
            foreach (var line in Animations.Concat(EventAnimations).Concat(CoreAnimations))
            {
                var f = line.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                if (f[1] == "Entry") { clips[f[0] + " Entry"] = new AnimatorClipData { next = f[2] }; continue; }
                var clip = new AnimationClip { name = f[1], length = float.Parse(f[2], CultureInfo.InvariantCulture) };
                foreach (var e in f.Skip(3).Where(e => char.IsDigit(e[0]) && e.Contains('=')))
                {
                    int colon = e.IndexOf(':'), equals = e.IndexOf('=');
                    clip.SetCurve("", typeof(Animator), e.Substring(colon + 1, equals - colon - 1), new AnimationCurve(new Keyframe(0f, 0f, 0f, float.PositiveInfinity),
                        new Keyframe(float.Parse(e.Substring(0, colon), CultureInfo.InvariantCulture), float.Parse(e.Substring(equals + 1), CultureInfo.InvariantCulture))));
                }
                foreach (var e in f.Skip(3).Where(e => char.IsDigit(e[0]) && !e.Contains('=')))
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
                clips[f[0] + " " + f[1]] = new AnimatorClipData
                {
                    clip = clip,
                    behaviours = f.Skip(3).Where(e => e.StartsWith("+")).Select(e => ComponentType(e.Substring(1))).ToArray(),
                    next = f.Skip(3).Where(e => e.StartsWith("->")).Select(e => e.Substring(2)).FirstOrDefault(),
                };
            }
            // The hit sparks: a blank spark for each defence class (resistance to super weakness) of each damage type.
            Prefabs["Prefabs/Effect/Invoke/DamageParticle/DamageParticleParent"] = "DamageParticleEffect";
            RootParts[typeof(DamageParticleEffect)] = c =>
            {
                var effect = (DamageParticleEffect)c;
                foreach (var list in new[] { effect.RTypeParticle, effect.WTypeParticle, effect.BTypeParticle, effect.PTypeParticle })
                    for (int i = 0; i < 5; i++) list.Add(Runtime.NewAsset("Spark" + i));
            };
            // The encounter mark: an exclamation and a colour for each damage level.
            Prefabs["Prefabs/Effect/Invoke/EncounterEffect"] = "EncounterEffect";
            RootParts[typeof(EncounterEffect)] = c =>
            {
                var effect = (EncounterEffect)c;
                int levels = Enum.GetValues(typeof(EncounterDamageLevel)).Length;
                effect.level_Exclams = new Sprite[levels];
                effect.level_Color = Enumerable.Repeat(Color.white, levels).ToArray();
            };
            Prefabs["Prefabs/Effect/Invoke/ShockwaveEffect"] = "ShockwaveEffect";
            RootParts[typeof(ShockwaveEffect)] = c =>   // its mesh's distortion material, of which each wave draws a copy
            {
                ((ShockwaveEffect)c).effectTransform = Part<RectTransform>(c.transform, "effectTransform");
                ((ShockwaveEffect)c).referenceMat = new Material((Shader)null) { name = "Shockwave" };
            };
            // Any other timed effect at a unit (the slow bullet's, the ordeals' casts).
            Prefabs["Prefabs/Effect/Invoke/"] = "EffectInvoker";
            // The manager bullets' effects, each a particle system the resist bullets tint.
            Prefabs["Prefabs/Effect/Bullet/"] = "GlobalBullet.GlobalBulletEffect";
            // The curtain the flower closes where it leaves and where it comes out.
            Prefabs["Prefabs/Effect/Creature/Alriune/AlriuneCurtain"] = "Animator";
            // The infestation's gas.
            Prefabs["Prefabs/Effect/Creature/ViscusSnake/ViscusGas"] = "ParticleSystem";
            // The gut pool: effects of up to ten pieces, each a particle trail with its sprite on a spinning child,
            // and the pieces' data; a stopped piece leaves its sprite on the effect layer.
            RootParts[typeof(ExplodeGutManager)] = c =>
            {
                var manager = (ExplodeGutManager)c;
                manager.data.AddRange(Enumerable.Range(0, 4).Select(i => new ExplodeGutManager.ExplodeGutData()));
                manager.effects.AddRange(Parts<ExplodeGutEffect>(manager.transform, "ExplodeGutEffect", 8));
                foreach (var effect in manager.effects)
                {
                    effect.particleController = Part<RectTransform>(effect.transform, "particleController");
                    effect.particles.AddRange(Enumerable.Range(0, 10).Select(i =>
                    {
                        var piece = Part<ParticleSystem>(effect.particleController, "Gut" + i).gameObject;
                        Part<SpriteRenderer>(piece.transform, "Sprite");
                        return new ExplodeGutEffect.GutElements { spriteParent = piece };
                    }));
                }
            };
            Prefabs["Prefabs/Effect/GutObject"] = "SpriteRenderer";
            // An executed worker shrinks from its full size to nothing.
            RootParts[typeof(EffectLayer)] = c => ((EffectLayer)c).ExecutionCurve = AnimationCurve.Linear(0f, 1f, 1f, 0f);
            // The ordeal creatures' views. The bugs dig through a Spine skeleton.
            AnimatedView<BugDawnAnim>("BugDawn", null, anim => anim.anim_skeleton.gameObject.AddComponent<Spine.Unity.SkeletonGraphic>());
            // The clown's skeleton, which shrinks as it casts, takes its animation's events.
            AnimatedView<CircusDawnAnim>("CircusDawn", anim => anim.messageReciever, null);
            AnimatedView<MachineDawnAnim>("MachineDawn", anim => anim.animEventHandler, null);
            // The machine's cool-down and attack sparks are particle systems.
            AnimatedView<MachineNoonAnim>("MachineNoon", null, anim =>
            {
                anim.coolDownEffect.AddComponent<ParticleSystem>();
                anim.attackEffect.AddComponent<ParticleSystem>();
            });
            // The noon clown bleeds by a particle system.
            RootParts[typeof(CircusNoonAnim)] = c => { AnimParts(c); ((CircusNoonAnim)c).bleed.AddComponent<ParticleSystem>(); };
            // The scavengers wear one of three faces, shown as one is chosen.
            AnimatedView<ScavengerNoonAnim>("ScavengerNoon", null, anim =>
                anim.faces = Enumerable.Range(0, 3).Select(i => { var face = Part<SpriteRenderer>(anim.transform, "Face" + i).gameObject; face.SetActive(false); return face; }).ToArray());
            // The falling god's gate opens by its own animator, whose events it hears.
            AnimatedView<OutterGodNoonAnim>("OutterGodNoon", anim => anim._animEventHandler, anim =>
            {
                anim.Gate.AddComponent<Animator>();
                anim.Gate.AddComponent<OutterGodNoonGateAnimEventHandler>();
            });
            Animator.ClipData = (animator, key) =>
            {
                var owners = animator.GetComponents<MonoBehaviour>().Select(c => c.GetType().Name);
                if (animator.runtimeAnimatorController != null) owners = owners.Concat(new[] { animator.runtimeAnimatorController.name });
                foreach (var owner in owners)
                {
                    // A clip may be that of one value of an int parameter: "Skill@CapsuleType=1".
                    var byValue = clips.Keys.FirstOrDefault(k => k.StartsWith(owner + " " + key + "@") && animator.GetInteger(k.Split('@')[1].Split('=')[0]) == int.Parse(k.Split('=')[1]));
                    if (byValue != null) return clips[byValue];
                    if (clips.TryGetValue(owner + " " + key, out var clip)) return clip;
                }
                return null;
            };
        }
    }
}
