// The stand-in player's scene table, part 17: the prefabs of the upper departments' core suppressions (Binah, Geburah).
using System;
using System.Linq;
using UnityEngine;

namespace Player
{
    public static partial class Scenes
    {
        /// <summary>The cores' animation data, as Animations.</summary>
        static readonly string[] CoreAnimations =
        {
            // Binah's wave rises (its sound, then it moves and hurts), sinks at the end of a leg and rises again on the next.
            "BinahWave Entry Start",
            "BinahWave Start 1 0:OnAnimCalled(200) 1:OnAnimCalled(1)",
            "BinahWave End 1 1:OnAnimCalled(0)",
            "BinahWave Restart 1 1:OnAnimCalled(1)",
            // A black thorn rises under its target and pins whoever stands in it.
            "BinahThorn Entry Rise",
            "BinahThorn Rise 3 1.5:Damage",
            // Geburah's core strikes (its damage, then the attack's end), throws its spear, and runs through its portals:
            // the run starts a second into the teleport, and its end strikes where it lands.
            "GeburahCoreAnim Attack 1.5 0.7:Damage 1.5:AttackEnd",
            "GeburahCoreAnim Spear 1.5 0.7:Damage 1.5:AttackEnd",
            // Its shift into the third or fourth phase throws or strikes, and the next phase begins at its end.
            "GeburahCoreAnim PhaseShift 3 1.5:Damage 3:AttackEnd",
            "GeburahCoreAnim TeleportStart 1 0.5:OnAnimCalled(10) 1:OnAnimCalled(11)",
            "GeburahCoreAnim TeleportEnd 1 0.5:Damage 1:OnAnimCalled(12)",
        };

        static void RegisterCores()
        {
            const string binah = "Prefabs/" + BinahCoreScript.PrefabFolder;
            // Binah's core: its animator's events reach the core through the handler beside it; it holds the points its
            // effects start from (heart, hand, and the eight column pivots in a ring around it), the effects it copies,
            // a glow for each overload cast on its body and the canvas of its lines.
            RootParts[typeof(BinahCoreAnim)] = c =>
            {
                var anim = (BinahCoreAnim)c;
                UnityEngine.Object.DestroyImmediate(anim._eventHandler.gameObject);
                anim._eventHandler = anim.gameObject.AddComponent<AnimatorEventHandler>();
                foreach (var effect in new[] { "BinahCastDefaultOverload", "BinahArrived", "BinahOverloadClearExplode", "BinahBladeAttackParticle" })
                {
                    var field = typeof(BinahCoreAnim).GetField(effect);
                    UnityEngine.Object.DestroyImmediate((GameObject)field.GetValue(anim));
                    field.SetValue(anim, Runtime.NewAsset(effect));
                }
                anim.BinahBladeAttackParticle.AddComponent<ParticleSystem>();
                AnimParts(c);
                anim.ColumnPivots = Enumerable.Range(0, 8).Select(i =>
                {
                    var pivot = Part<Transform>(anim.transform, "ColumnPivot" + i);
                    pivot.localPosition = Quaternion.Euler(0f, 0f, 45f * i) * Vector3.right * 3f;
                    pivot.localRotation = Quaternion.Euler(0f, 0f, 45f * i);
                    return pivot;
                }).ToArray();
                anim.ColumnCurve = AnimationCurve.Linear(0f, 1f, 1f, 1f);
                anim.attackTypeEffect.AddComponent<SpriteRenderer>();
                anim.bodyEffects = Enum.GetValues(typeof(OverloadType)).Cast<OverloadType>().Select(type =>
                {
                    var glow = Part<SpriteRenderer>(anim.transform, "BodyEffect" + type);
                    glow.color = anim.GetOverloadTypeColor(type);
                    glow.gameObject.SetActive(false);
                    return glow.gameObject;
                }).ToArray();
                anim.BinahCanvas.renderMode = RenderMode.WorldSpace;
            };
            // The checkers at each creature's room and entry, and the thorns and columns the core throws: triggers that
            // meet the units they cross; a thrown one's look plays on its own animator.
            Prefabs[binah + "BinahCollision"] = "BinahBoss.BinahCollision";
            Prefabs[binah + "BinahProjectile"] = "BinahBoss.BinahProjectile";
            RootParts[typeof(BinahBoss.BinahCollision)] = c => ((BinahBoss.BinahCollision)c).collider = Trigger(c, ((BinahBoss.BinahCollision)c).collider);
            RootParts[typeof(BinahBoss.BinahProjectile)] = c => ((BinahBoss.BinahProjectile)c).collider = Trigger(c, ((BinahBoss.BinahProjectile)c).collider);
            Prefabs[binah + "BinahThorn"] = "Animator,AnimatorEventHandler";
            Prefabs[binah + "BinahColumn"] = "Animator,ParticleSystem,AnimatorEventHandler";
            // A look whose animation data names its first state plays it from the start, its events heard by its handler.
            // The column's look is a particle system with a second one as its second part (its trail).
            RootParts[typeof(AnimatorEventHandler)] = c =>
            {
                if (c.GetComponent<Animator>() != null && clips.ContainsKey(c.name + " Entry"))
                    c.GetComponent<Animator>().runtimeAnimatorController = Resources.Load<RuntimeAnimatorController>("Animators/" + c.name);
                if (c.name == "BinahColumn") Parts<ParticleSystem>(c.transform, "Particle", 2);
            };
            // The waves that roam the halls: a projectile unit whose look ends and starts each leg by its events.
            Prefabs[binah + "BinahWave"] = "ProjectileUnit,BinahBoss.BinahProjectile,BinahWave";
            RootParts[typeof(BinahWave)] = c =>
            {
                var wave = (BinahWave)c;
                UnityEngine.Object.DestroyImmediate(wave.unit.gameObject);
                wave.unit = c.GetComponent<ProjectileUnit>();
                UnityEngine.Object.DestroyImmediate(wave.binahProjectile.gameObject);
                wave.binahProjectile = c.GetComponent<BinahBoss.BinahProjectile>();
                UnityEngine.Object.DestroyImmediate(wave.eventHandler.gameObject);
                UnityEngine.Object.DestroyImmediate(wave.unit.animTargetAnim.gameObject);
                wave.unit.animTargetAnim = wave.unit.animTarget.AddComponent<Animator>();
                wave.unit.animTargetAnim.runtimeAnimatorController = Resources.Load<RuntimeAnimatorController>("Animators/BinahWave");
                wave.eventHandler = wave.unit.animTarget.AddComponent<AnimatorEventHandler>();
            };
            // The light a reduced creature sends back to the core's heart.
            Prefabs[binah + "BinahOverloadClearParticle"] = "BinahBoss.BinahOverloadClearParticle";
            RootParts[typeof(BinahBoss.BinahOverloadClearParticle)] = c => ((BinahBoss.BinahOverloadClearParticle)c).curve = AnimationCurve.Linear(0f, 0f, 1f, 1f);
            RegisterGeburah();
        }

        static void RegisterGeburah()
        {
            const string geburah = "Prefabs/" + GeburahCoreScript.PrefabFolder;
            // Geburah's thrown weapons and its teleport: triggers that meet the units they cross; a weapon's look (one for
            // each kind) plays on its own animator.
            Prefabs[geburah + "GeburahProjectile"] = "GeburahProjectile";
            Prefabs[geburah + "GeburahTeleport"] = "GeburahTeleport";
            RootParts[typeof(GeburahProjectile)] = c => ((GeburahProjectile)c).collider = Trigger(c, ((GeburahProjectile)c).collider);
            RootParts[typeof(GeburahTeleport)] = c => ((GeburahTeleport)c).collider = Trigger(c, ((GeburahTeleport)c).collider);
            foreach (var type in Enum.GetNames(typeof(GeburahBoss.ProjectileType))) Prefabs[geburah + "Geburah" + type] = "Animator";
            Prefabs[geburah + "Portal"] = "Animator";
            // Its core's animator's events reach the core through the handler beside it.
            RootParts[typeof(GeburahCoreAnim)] = c =>
            {
                var anim = (GeburahCoreAnim)c;
                UnityEngine.Object.DestroyImmediate(anim._eventHandler.gameObject);
                anim._eventHandler = anim.gameObject.AddComponent<AnimatorEventHandler>();
                AnimParts(c);
            };
        }

        /// <summary>A kinematic trigger on the component's own object, in the place of the child the wiring gave its field.</summary>
        static BoxCollider2D Trigger(Component c, BoxCollider2D wired)
        {
            if (wired != null) UnityEngine.Object.DestroyImmediate(wired.gameObject);
            c.gameObject.AddComponent<Rigidbody2D>().bodyType = RigidbodyType2D.Kinematic;
            var box = c.gameObject.AddComponent<BoxCollider2D>();
            box.isTrigger = true;
            return box;
        }
    }
}
