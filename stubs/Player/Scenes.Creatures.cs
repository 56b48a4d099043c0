// The stand-in player's scene table, part 12: creature data's prefabs (animators, rooms, ordeal creatures).
using System;
using System.Linq;
using System.Reflection;
using Spine.Unity;
using UnityEngine;

namespace Player
{
    public static partial class Scenes
    {
        const string Animators = "Prefabs/Unit/CreatureAnimator/";
        /// <summary>The orchestra's captions and ranges: one for each SilentOrchestra.Movement.</summary>
        static readonly int Movements = Enum.GetValues(typeof(SilentOrchestra.Movement)).Length;

        static void RegisterCreatures()
        {
            // A creature's animator prefab is named after its script and holds the script's view
            // (<script>Anim), unless it is one of those below.
            foreach (var anim in Game.GetTypes().Where(t => typeof(CreatureAnimScript).IsAssignableFrom(t) && t.Name.EndsWith("Anim")))
            {
                Prefabs[Animators + anim.FullName.Substring(0, anim.FullName.Length - 4)] = anim.FullName;
                Prefabs[Animators + anim.Name.Substring(0, anim.Name.Length - 4)] = anim.FullName;
                RootParts[anim] = AnimParts;
            }
            Prefabs[Animators + "Bald"] = "AprilBaldAnim";
            Prefabs[Animators + "HappyTeddy"] = "TeddyAnim";
            Prefabs[Animators + "SingingMachine"] = "MachineAnim";
            Prefabs[Animators + "OneBadManyGood"] = "OneBadAnim";
            Prefabs[Animators + "BossEggBase"] = "BossEggAnim";
            // A camera inspector (a creature view's, the wearer's sensor of Look At Me's armour) measures its sprite to
            // tell whether the camera shows it.
            RootParts[typeof(CreatureCameraUtil.CreatureCameraUtil_Inspector)] = c =>
                (c.GetComponent<SpriteRenderer>() ?? c.gameObject.AddComponent<SpriteRenderer>()).sprite = Blank(c.name);
            // The midnight ordeal's four kinds share one view; each kind's portal holds its attack, the P one roaming.
            foreach (var kind in new[] { "R", "W", "B", "P" })
            {
                Prefabs[Animators + "OutterGodMidnight_" + kind] = "OutterGodMidnightAnim";
                Prefabs["Prefabs/Effect/Creature/OutterGodMidnight/OutterGodMidnightAttack_" + kind] = "OutterGodMidnightAttack";
            }
            RootParts[typeof(OutterGodMidnightAttack)] = c =>
            {
                var attack = (OutterGodMidnightAttack)c;
                attack.type_P = attack.name.EndsWith("_P");
                attack.animator = attack.gameObject.AddComponent<Animator>();
                // Its beam reaches out from the portal: a kinematic trigger that tells the attack whom it touches.
                var beamObject = Runtime.NewAsset("Collider");
                beamObject.transform.SetParent(attack.transform, false);
                var beam = beamObject.AddComponent<OutterGodMidnightAttackCollider>();
                beam.root = attack;
                beam.gameObject.AddComponent<Rigidbody2D>().bodyType = RigidbodyType2D.Kinematic;
                var box = beam.gameObject.AddComponent<BoxCollider2D>();
                box.isTrigger = true;
                box.size = new Vector2(16f, 2f);
                box.offset = new Vector2(8f, 0f);
            };
            // The apostles' own prefabs.
            Prefabs["Prefabs/" + WhiteNightSpace.ApostleStaticInfo.ScytheApostlePrefab] = "WhiteNightSpace.ScytheApostleAnim";
            Prefabs["Prefabs/" + WhiteNightSpace.ApostleStaticInfo.WandApostlePrefab] = "WhiteNightSpace.WandApostleAnim";
            Prefabs["Prefabs/" + WhiteNightSpace.ApostleStaticInfo.SpearApostlePrefab] = "WhiteNightSpace.SpearAposlteAnim";
            // The white night's masks, one for each apostle, and its advent clock's twelve names.
            RootParts[typeof(WhiteNightSpace.DeathAngelAnim)] = c =>
            {
                AnimParts(c);
                ((WhiteNightSpace.DeathAngelAnim)c).Masks = Parts<SpriteRenderer>(c.transform, "Mask", 12).Select(m => m.gameObject).ToArray();
            };
            Prefabs["Prefabs/UIComponent/AdventClockUI"] = "WhiteNightSpace.AdventClockUI";
            RootParts[typeof(WhiteNightSpace.AdventClockUI)] = c =>
                ((WhiteNightSpace.AdventClockUI)c).Names = Parts<UnityEngine.UI.Text>(c.transform, "Name", 12);
            // The tools an agent wears.
            foreach (var kit in new[] { "BigTreeSap", "DesireHeart", "ResearcherNote" })
                Prefabs[Animators + kit] = "KitEquipCreatureAnim";

            // The sparkle over a worker whose stat a tool raises.
            Prefabs["Prefabs/Effect/StatAddition"] = "StatAdditionEffect";

            // A containment room: its filters each play on an animator over a sprite.
            Prefabs["Prefabs/" + CreatureLayer.roomPrefabSrc] = "IsolateRoom";
            RootParts[typeof(IsolateRoom)] = c =>
            {
                var room = (IsolateRoom)c;
                foreach (var filter in new[] { room.StateFilter, room.SkillFilter, room.EscapeFilter })
                {
                    filter.gameObject.AddComponent<Animator>();
                    filter.gameObject.AddComponent<SpriteRenderer>();
                    // The count a filter shows over its sprite.
                    Part<UnityEngine.UI.Text>(Part<Canvas>(filter.transform, "Canvas").transform, "Count");
                }
            };
            // The play speed control that the piano and the clock pause their sounds with.
            AddRoots("Main", "PlaySpeedSettingUI");

            // The parts a creature view's prefab gives its script beyond its own fields.
            RootParts[typeof(FengYunAnim)] = c =>
            {
                AnimParts(c);
                var anim = (FengYunAnim)c;
                anim.monkAnim.gameObject.AddComponent<FengYunMonkAnimEventHandler>();
                anim.ghoulAnim.gameObject.AddComponent<FengYunGhoulAnimEventHandler>();
            };
            RootParts[typeof(ScytheClockAnim)] = c =>
            {
                AnimParts(c);
                var anim = (ScytheClockAnim)c;
                anim.needles.AddRange(Parts<Transform>(anim.transform, "Needle", 5));
            };
            // The train's four lamps (it leaves when the fourth is lit): a slot each and its lit attachment.
            RootParts[typeof(HellTrainAnim)] = c =>
            {
                AnimParts(c);
                var anim = (HellTrainAnim)c;
                anim.lamp = Enumerable.Range(1, 4).Select(i => "Lamp" + i).ToArray();
                anim.lampAttach = anim.lamp.Select(l => l + "On").ToArray();
            };
            // The train that leaves with the lamps' souls, and its trigger.
            Prefabs[Animators + "HellTrain/HellTrainAndGate"] = "HellTrainDeparture";
            RootParts[typeof(HellTrainDeparture)] = c =>
            {
                var train = (HellTrainDeparture)c;
                Fill(train, train.transform, 0);
                var hit = Part<Transform>(train.train, "Collision").gameObject.AddComponent<HellTrainDepartureCollision>();
                hit.root = train;
                hit.gameObject.AddComponent<Rigidbody2D>().bodyType = RigidbodyType2D.Kinematic;
                var box = hit.gameObject.AddComponent<BoxCollider2D>();
                box.isTrigger = true;
                box.size = new Vector2(16f, 4f);
            };

            // The moon's sphere and halo.
            RootParts[typeof(BigBadWolfAnim)] = c =>
            {
                AnimParts(c);
                var anim = (BigBadWolfAnim)c;
                Part<SpriteRenderer>(anim._moonObject.transform, "Sphere");
                Part<SpriteRenderer>(anim._moonObject.transform, "Halo");
                // The eaten workers it shows in its belly.
                anim.WorkerEatenSpriteRenderer = Parts<SpriteRenderer>(anim.transform, "WorkerEaten", 2);
            };

            // The witch's controller declares its triggers; the heart it puts on a worker beats by its own animator,
            // and flies to the worker as a projectile.
            RootParts[typeof(LittleWitchAnim)] = c =>
            {
                AnimParts(c);
                var anim = (LittleWitchAnim)c;
                foreach (var trigger in new[] { "Reset", "Work", "Skill" }) anim.animator.ResetTrigger(trigger);
                anim.bufRenderer.gameObject.AddComponent<Animator>().SetFloat("Speed", 0f);
                anim.bufRenderer.Render = anim.bufRenderer.gameObject.AddComponent<UnityEngine.UI.Image>();
            };
            Prefabs["Prefabs/Effect/Creature/LittleWitch/LittleWitch_Heart"] = "ProjectileUnit";

            // The sparks, shocks and blood it sheds.
            RootParts[typeof(LookAtMeAnim)] = c =>
            {
                AnimParts(c);
                var anim = (LookAtMeAnim)c;
                anim.sparks = Parts<ParticleSystem>(anim.transform, "Spark", 2).Select(p => p.gameObject).ToArray();
                anim.elecs = Parts<ParticleSystem>(anim.transform, "Elec", 2).Select(p => p.gameObject).ToArray();
                anim.bloods = Parts<ParticleSystem>(anim.transform, "Blood", 2).Select(p => p.gameObject).ToArray();
            };

            // The orchestra's caption screen and its range canvas, an image for each movement.
            RootParts[typeof(SilentOrchestraAnim)] = c =>
            {
                AnimParts(c);
                var anim = (SilentOrchestraAnim)c;
                var ui = anim.ui;
                ui.root = Part<RectTransform>(anim.transform, "UI").gameObject;
                ui.RootCanvas = Part<Canvas>(ui.root.transform, "Canvas");
                ui.CurtainAnim = Part<Animator>(ui.RootCanvas.transform, "Curtain");
                ui.TypoAnim = Part<Animator>(ui.RootCanvas.transform, "Typo");
                ui.TypoText = Part<UnityEngine.UI.Text>(ui.TypoAnim.transform, "Text");
                ui.TypoImage = Part<UnityEngine.UI.Image>(ui.TypoAnim.transform, "Image");
                ui.typoSprite = Enumerable.Range(0, Movements).Select(i => Blank("Typo" + i)).ToArray();
                ui.textCanvasGroup = Part<CanvasGroup>(ui.TypoAnim.transform, "Group");
                var effect = anim.effectCanvas;
                effect.root = Part<Canvas>(anim.transform, "EffectCanvas");
                effect.range = Part<UnityEngine.UI.Image>(effect.root.transform, "Range");
                effect.RangeImage = Parts<UnityEngine.UI.Image>(effect.root.transform, "RangeImage", Movements);
                effect.effects = Parts<UnityEngine.UI.Image>(effect.root.transform, "Effect", Movements)
                    .Select(image => new SilentOrchestraAnim.Effect.EffectImage { image = image }).ToArray();
            };

            // Each work button's icon and name, which a creature's script rewrites to offer its special work.
            AddParts("Main", () =>
            {
                foreach (var button in UnityEngine.Object.FindObjectOfType<CommandWindow.CommandWindow>().WorkButton)
                {
                    Part<UnityEngine.UI.Image>(button.transform, "Icon");
                    Part<UnityEngine.UI.Text>(button.transform, "WorkName");
                    Part<Assets.Scripts.UI.Utils.LocalizeTextLoadScript>(button.transform, "WorkName");
                }
            });

            // The player's prefabs are built when first loaded; the creature views' parts are put
            // on them as they are built.
            AddParts("Main", () =>
            {
                if (Runtime.PrefabBuilder == BuildPrefab) Runtime.PrefabBuilder = BuildPrefabWithParts;
            });
        }

        static GameObject BuildPrefabWithParts(string path)
        {
            var go = BuildPrefab(path);
            if (go != null)
                foreach (var c in go.GetComponents<Component>().ToArray())
                    if (RootParts.TryGetValue(c.GetType(), out var parts)) parts(c);
            return go;
        }

        /// <summary>
        /// A creature view as its prefab holds it: the animated skeleton on its object and on each
        /// form (an object or animator of its own), an object for each point it names, and the
        /// parts of the panels and parts it holds.
        /// </summary>
        static void AnimParts(Component anim)
        {
            Skeleton(anim.gameObject);
            // Its animator is the one on its own object, whose clips' events (OnCalled...) it hears.
            if (anim is AnimScript script && script.animator != null && script.animator.transform.parent == anim.transform && script.animator.name == "animator")
            {
                UnityEngine.Object.DestroyImmediate(script.animator.gameObject);
                script.animator = anim.GetComponent<Animator>();
            }
            Fill(anim, anim.transform, 0);
        }

        static void Fill(object target, Transform at, int depth)
        {
            for (var t = target.GetType(); t != null && t.Assembly == Game; t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly).Where(Runtime.IsSerialized))
                {
                    var value = f.GetValue(target);
                    var type = f.FieldType;
                    if (value == null || value is UnityEngine.Object o && o == null)
                    {
                        if (type == typeof(Transform) || type == typeof(GameObject))
                        {
                            var child = Part<Transform>(at, f.Name);
                            f.SetValue(target, type == typeof(Transform) ? (object)child : child.gameObject);
                        }
                        else if (type == typeof(Sprite))
                            f.SetValue(target, Blank(f.Name));
                        else if (type == typeof(Collider2D))
                            f.SetValue(target, Part<BoxCollider2D>(at, f.Name));
                        else if (typeof(Component).IsAssignableFrom(type) && !type.IsAbstract && type != typeof(Component) && type != typeof(MonoBehaviour))
                        {
                            var child = Part<Transform>(at, f.Name).gameObject;
                            f.SetValue(target, child.GetComponent(type) ?? child.AddComponent(type));
                        }
                    }
                    else if (value is GameObject form && form.transform.parent == at && form.GetComponents<Component>().Length == 1 && depth == 0)
                        Skeleton(form);
                    else if (value is Animator animator && animator.transform.parent == at && depth == 0)
                        Skeleton(animator.gameObject);
                    else if (depth < 1 && value is MonoBehaviour part && part.GetType().Assembly == Game && part.transform.parent == at)
                        Fill(part, part.transform, depth + 1);
                    else if (depth < 1 && !(value is UnityEngine.Object) && type.IsClass && type.IsSerializable && type.Assembly == Game)
                        Fill(value, at, depth + 1);
                }
        }

        /// <summary>A blank sprite of one pixel, for art there is none of.</summary>
        static Sprite Blank(string name)
        {
            var sprite = Sprite.Create(new Texture2D(1, 1), new Rect(0, 0, 1, 1), new Vector2(0.5f, 0.5f));
            sprite.name = name;
            return sprite;
        }

        static void Skeleton(GameObject go)
        {
            if (go.GetComponent<Animator>() == null) go.AddComponent<Animator>();
            if (go.GetComponent<SkeletonRenderer>() == null) go.AddComponent<SkeletonAnimator>();
        }
    }
}
