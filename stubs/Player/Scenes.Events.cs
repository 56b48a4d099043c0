// The stand-in player's scene table, part 16: missions, core suppressions, endings, ordeals, events, rabbits.
using System;
using System.Linq;
using UnityEngine;

namespace Player
{
    public static partial class Scenes
    {
        /// <summary>The animation data of the events' parts, read with Animations.</summary>
        static readonly string[] EventAnimations =
        {
            // A falling leg's gate opens while a click may cancel it (slowed by the gate's speed until the
            // window closes), it moves down and strikes, and goes up again, which ends its attack; a cancelled one goes up at once.
            "ChopLegAnim Shoot 0.5 0.15:AttackCalled(-1) 0.5:StartMovement",
            "ChopLegAnim Up 1 1:OnCalled(1)",
            "ChopLegAnim Cancel 1 1:OnCalled(1)",
        };

        /// <summary>A bug's click area, which each copy of the bug's prefab keeps: its button shoots that copy's bug.</summary>
        sealed class TastyBugClick : MonoBehaviour
        {
            void Awake() => GetComponent<UnityEngine.UI.Button>().onClick.AddListener(GetComponentInParent<TastyBugAnim>().OnClick);
        }

        static void RegisterEvents()
        {
            // The event banner's texts and its top line (with the line's text), and the time banner's texts, stand in
            // their banners, which show only while a session plays.
            RootParts[typeof(RandomEventLayer)] = c =>
            {
                var layer = (RandomEventLayer)c;
                StandIn(layer.typoRoot.transform, layer.typoType, layer.typoName, layer.typoDesc, layer.typoTopRoot.transform);
                StandIn(layer.typoTopRoot.transform, layer.typoTopText);
                StandIn(layer.timeRoot.transform, layer.timeName, layer.timeDesc);
            };
            // A standing item's animator, where its animation hears its events, is on the animation's object.
            RootParts[typeof(ChopLegAnim)] = c =>
            {
                var unit = c.GetComponent<StandingItemUnit>();
                UnityEngine.Object.DestroyImmediate(unit.animTargetAnim.gameObject);
                unit.animTargetAnim = c.gameObject.AddComponent<Animator>();
                // The leg's way down and up again (its curve over the move's time), hitting halfway.
                ((ChopLegAnim)c).data.Add(new ChopLegAnim.AnimData { curve = new AnimationCurve(new Keyframe(0, 0), new Keyframe(0.5f, 1), new Keyframe(1, 0)), damageRange = 0.5f });
            };
            // A tasty bug's canvas holds its text second; a click on its click area shoots it.
            RootParts[typeof(TastyBugAnim)] = c =>
            {
                Parts<UnityEngine.UI.Text>(c.GetComponent<StandingItemUnit>().canvas.transform, "Text", 2);
                ((TastyBugAnim)c).click.name = "TastyBug";
                ((TastyBugAnim)c).click.AddComponent<UnityEngine.UI.Button>();
                ((TastyBugAnim)c).click.AddComponent<TastyBugClick>();
            };
            // The story screen's leader button opens the leader list (its window shows and hides
            // through its UIController); a click on a leader's row starts or closes its mission.
            AddParts("StoryV2", () =>
            {
                var options = UnityEngine.Object.FindObjectOfType<StoryUI>().optionUI;
                var leaders = UnityEngine.Object.FindObjectOfType<StoryUI>().sefiraInfoUI;
                if (leaders.GetComponent<UIController>() == null) leaders.gameObject.AddComponent<UIController>();
                options.SefiraButton = options.SefiraButton ?? Part<UnityEngine.UI.Button>(options.transform, "SefiraButton");
                options.SefiraButton.onClick.AddListener(() =>
                {
                    options.OnClickSefira();
                    foreach (var row in leaders.targetLayout.GetComponentsInChildren<StorySefiraInfoItemUI>(true))
                        if (row.GetComponent<UnityEngine.UI.Button>() == null)
                            row.gameObject.AddComponent<UnityEngine.UI.Button>().onClick.AddListener(row.OnClick);
                });
            });
            // The great bird's narration panel: a blank portrait for each of its lines, and its fades.
            RootParts[typeof(BossBirdAnim)] = c =>
            {
                AnimParts(c);   // its animator is on its own object, whose clips' events it hears
                var narration = ((BossBirdAnim)c).narration;
                foreach (BossBird.NarrationState state in Enum.GetValues(typeof(BossBird.NarrationState)))
                    narration.narrationImages.Add(new BossBirdAnim.NarrationUI.NarrationImage { state = state, Rendererd = Resources.Load<Sprite>("Sprites/BossBird/Narration" + state) });
                narration.FadeInGrad = narration.FadeInGrad ?? new Gradient();
                narration.FadeOutGrad = narration.FadeOutGrad ?? new Gradient();
                // Its gut shot: the object that shows it, where it starts and ends.
                var gut = ((BossBirdAnim)c).gutScript;
                gut.rootObject = gut.rootObject ?? Part<Transform>(gut.transform, "Root").gameObject;
                gut.startPos = gut.startPos ?? Part<Transform>(gut.transform, "Start");
                gut.endPos = gut.endPos ?? Part<Transform>(gut.transform, "End");
                gut.gut = gut.gut ?? Part<Transform>(gut.rootObject.transform, "Gut");
                // The portal it opens as it flies to a hurt egg has an animator of its own; its cast is the Casting clip.
                if (((BossBirdAnim)c).portalEffect.GetComponent<Animator>() == null) ((BossBirdAnim)c).portalEffect.AddComponent<Animator>();
                ((BossBirdAnim)c).castingAnim = ((BossBirdAnim)c).castingAnim ?? new AnimationClip { name = "Casting", length = 3f };
            };
            // The scale its cast raises: the first child hands the scale's animation events on to the bird.
            Prefabs["Prefabs/Effect/Creature/BossBird/Particle/ScaleEffect"] = "AnimatorEventScript";
            RootParts[typeof(AnimatorEventScript)] = c => { if (c.transform.parent == null) Part<AnimatorEventScript>(c.transform, "Scale"); };
            // The frame Kether's last suppression puts around the facility: a background part first.
            RootParts[typeof(BackgroundLayer)] = c =>
            {
                var layer = (BackgroundLayer)c;
                if (layer.KetherFrame != null) UnityEngine.Object.DestroyImmediate(layer.KetherFrame);
                layer.KetherFrame = Runtime.NewAsset("KetherFrame");
                Part<BackgroundPart>(layer.KetherFrame.transform, "Frame");
            };
            Prefabs["Prefabs/EndingBackground"] = "EndingBackground";
            // A department leader's line shown over the day while its core suppression runs.
            Prefabs["Prefabs/" + SefiraBossDescUI.Src] = "SefiraBossDescUI";
            RootParts[typeof(SefiraBossDescUI)] = c =>   // its glyph, a text with an outline that each letter copies
            {
                var glyph = ((SefiraBossDescUI)c).refText;
                if (glyph.GetComponent<UnityEngine.UI.Outline>() == null) glyph.gameObject.AddComponent<UnityEngine.UI.Outline>();
            };
            // Yesod's boss camera, with its camera and the image that shows the pixelated UI.
            Prefabs["Prefabs/" + YesodBossBase.cameraSrc] = "YesodBossCameraScript";
            // The mover Kether's last stage turns on from its sixth level, and the dust its shakes let fall.
            Prefabs["Prefabs/Effect/SefiraBoss/Kether/KetherBackgroundMover"] = "KetherBoss.KetherBackgroundMover";
            Prefabs["Prefabs/Effect/SefiraBoss/Kether/CameraDust"] = "KetherBoss.KetherBossDust";
            Prefabs["Prefabs/Effect/SefiraBoss/Kether/EnergyConcentration"] = "ParticleSystem";
            Prefabs["Prefabs/Effect/SefiraBoss/Kether/CameraConcentration"] = "KetherBoss.KetherBossDust";
            RootParts[typeof(KetherBoss.KetherBackgroundMover)] = c =>
            {
                var mover = (KetherBoss.KetherBackgroundMover)c;   // its sprite (blank art) and the renderer it copies
                mover.RenderedSprite = mover.RenderedSprite ?? Resources.Load<Sprite>("Sprites/SefiraBoss/Kether/Background");
                if (c.GetComponent<SpriteRenderer>() == null) c.gameObject.AddComponent<SpriteRenderer>();
            };
            // The credits' camera, where the names' bursts are placed.
            AddRoots("Credit", "Camera");
            // The credits' line prefab (its text, with an outline) that the roll copies, and the band the names rise in.
            RootParts[typeof(Credit.CreditController)] = c =>
            {
                var credits = (Credit.CreditController)c;
                credits.CreditTextUnit = PrefabOf<Credit.CreditTextUnit>(credits.CreditTextUnit, typeof(RectTransform), typeof(UnityEngine.UI.Text)).gameObject;
                credits.TextVerticalAppearList.Add(new MinMax(-300f, 300f));
            };
            RootParts[typeof(Credit.CreditTextUnit)] = c =>
            {
                var line = (Credit.CreditTextUnit)c;
                if (c.GetComponent<UnityEngine.UI.Text>() != null && line.creditTextUi != c.GetComponent<UnityEngine.UI.Text>())
                {
                    UnityEngine.Object.DestroyImmediate(line.creditTextUi.gameObject);
                    line.creditTextUi = c.GetComponent<UnityEngine.UI.Text>();
                }
                line.creditTextUi.gameObject.AddComponent<UnityEngine.UI.Outline>();
            };
            // The day's HUD button that opens the rabbit protocol's window.
            AddParts("Main", () => Part<UnityEngine.UI.Button>(UnityEngine.Object.FindObjectOfType<GameStatusUI.GameStatusUI>().transform, "RabbitButton")
                .onClick.AddListener(Rabbit.RabbitProtocolWindow.Window.OpenWindow));
            // The small bird's two anger effects, each turned by its first child; the long bird's casting clip,
            // the one its animator plays for Casting, which the casting's time stretches.
            RootParts[typeof(SmallBirdAnim)] = c =>
            {
                var bird = (SmallBirdAnim)c;
                foreach (var effect in new[] { bird.angryEffect1, bird.angryEffect2 })
                    if (effect.transform.childCount == 0) Part<Transform>(effect.transform, "Effect");
            };
            RootParts[typeof(LongBirdAnim)] = c => ((LongBirdAnim)c).castingAnimation = ((LongBirdAnim)c).castingAnimation ?? new AnimationClip { name = "Casting", length = 1f };
            // A flood tentacle's canvas: its gauge, then the text of its count.
            RootParts[typeof(FloodRestTentacleAnim)] = c =>
            {
                var canvas = c.GetComponent<StandingItemUnit>().canvas.transform;
                Part<RectTransform>(canvas, "Gauge");
                Part<UnityEngine.UI.Text>(canvas, "Text");
            };
        }
    }
}
