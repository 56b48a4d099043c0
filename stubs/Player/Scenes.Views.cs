// The player's scene table (stand-in for the engine's scenes and prefabs), the views as their prefabs hold
// them: agents, officers, creatures and the creatures they make, rabbits, workers' portraits; the map's passages,
// hallways and departments and a passage's filters; the core suppressions' screen layer and the play-speed
// control's boss panels; a random event's root item.
using Spine.Unity;
using UnityEngine;

namespace Player
{
    public static partial class Scenes
    {
        static void RegisterViews()
        {
            Prefabs["Prefabs/" + AgentLayer.prefabSrc] = "AgentUnit";
            Prefabs["Prefabs/" + OfficerLayer.prefabSrc] = "OfficerUnit";
            RootParts[typeof(AgentUnit)] = c => AgentParts((AgentUnit)c);
            RootParts[typeof(OfficerUnit)] = c => WorkerParts((WorkerUnit)c, OfficerUnit.defaultAnimator);
            Prefabs["Prefabs/" + CreatureLayer.creaturePrefabSrc] = "CreatureUnit";
            Prefabs["Prefabs/" + CreatureLayer.childPrefabSrc] = "ChildCreatureUnit";
            RootParts[typeof(CreatureUnit)] = c => CreatureParts((CreatureUnit)c);
            // A creature's animated object with no view script of its own (Scenes.Creatures) holds the plain one,
            // animated by its own animator.
            Prefabs["Prefabs/" + CreatureUnit.animPrefabSrc] = "CreatureAnimScript";
            RootParts[typeof(CreatureAnimScript)] = c =>
            {
                var anim = (CreatureAnimScript)c;
                if (anim.GetType() != typeof(CreatureAnimScript) || anim.animator != null && anim.animator.gameObject == anim.gameObject) return;
                if (anim.animator != null) Object.DestroyImmediate(anim.animator.gameObject);
                anim.animator = anim.gameObject.AddComponent<Animator>();
            };
            // A worker's portrait fades as a group.
            RootParts[typeof(WorkerPortraitSetter)] = c => c.gameObject.AddComponent<CanvasGroup>();
            // The map's views: a passage, with its tint (overlayShader), its mouse highlight (mouseFocus) and its lights
            // (LightObjects); a hallway, with its escape alarm frame beside them, hidden; a department; a passage's filter, a
            // sprite, and the rabbits' filter, with its tint control.
            Prefabs["Prefabs/" + SefiraMapLayer.passagePrefabSrc] = "PassageObject";
            Prefabs["Prefabs/" + SefiraMapLayer.hallwayPrefabSrc] = "PassageWayObject";
            Prefabs["Prefabs/" + SefiraMapLayer.sefiraPrefabSrc] = "SefiraObject";
            Prefabs["Prefabs/" + PassageObject.filterPrefabSrc] = "SpriteRenderer";
            Prefabs["Prefabs/" + PassageObject.rabbitFilterPrefabSrc] = "SpriteRenderer,SefiraFilterMgr";
            RootParts[typeof(PassageWayObject)] = c => ((PassageWayObject)c).EscapeFrame.gameObject.SetActive(false);
            // A rabbit's view: its animated object, its name label and its speech bubble (a text on a background).
            RootParts[typeof(RabbitUnit)] = c =>
            {
                var unit = (RabbitUnit)c;
                if (unit.transform.Find("Anim") != null) return;   // built once
                if (unit.animator != null) Object.DestroyImmediate(unit.animator.gameObject);
                GameObject anim = Child(unit.transform, "Anim");
                unit.animator = anim.AddComponent<RabbitAnimatorController>();
                unit.animator.anim = anim.AddComponent<Animator>();
                unit.ui.Name = Child(unit.transform, "Name", true).AddComponent<UnityEngine.UI.Text>();
                var speech = unit.speech;
                speech.rootActiveControl = Child(unit.transform, "Speech", true);
                speech.speechBg = speech.rootActiveControl.AddComponent<UnityEngine.UI.Image>();
                speech.layout = speech.rootActiveControl.AddComponent<UnityEngine.UI.VerticalLayoutGroup>();
                speech.speechText = Child(speech.rootActiveControl.transform, "Text", true).AddComponent<UnityEngine.UI.Text>();
            };
            // The core suppressions' screen layer in the day: the bosses' lines and a suppression's end lines each on a
            // canvas of the screen's size.
            AddRoots("Main", "SefiraBossUI");
            RootParts[typeof(SefiraBossUI)] = c =>
            {
                var ui = (SefiraBossUI)c;
                foreach (var wired in new Component[] { ui.canvas, ui.finishCanvas, ui.uiCamera })
                    if (wired != null) Object.DestroyImmediate(wired.gameObject);
                ui.canvas = ScreenCanvas(ui.transform, "SefiraBossCanvas");
                ui.finishCanvas = ScreenCanvas(ui.transform, "SefiraBossFinishCanvas");
            };
            // The play-speed control's panels that a boss turns on to veto its functions, hidden until then: a group that
            // fades, with its text.
            RootParts[typeof(PlaySpeedSettingUI)] = c =>
            {
                foreach (var type in new[] { typeof(GameStatusUI.BinahPlaySpeedBlockUI), typeof(GameStatusUI.ChokhmahPlaySpeedBlockUI) })
                {
                    GameObject panel = Child(c.transform, type.Name, true);
                    panel.SetActive(false);
                    panel.AddComponent<CanvasGroup>();
                    Child(panel.transform, "Text", true).AddComponent<UnityEngine.UI.Text>();
                    panel.AddComponent(type);
                }
            };
            // A random event's root item holds the event's sound source, where its sound is attached.
            RootParts.TryGetValue(typeof(StandingItemUnit), out var itemParts);
            RootParts[typeof(StandingItemUnit)] = c =>
            {
                itemParts?.Invoke(c);
                var item = (StandingItemUnit)c;
                if (c.name == RandomEventBase.rootObjectSrc.Substring(RandomEventBase.rootObjectSrc.LastIndexOf('/') + 1) && item.rootGameObject.GetComponent<AudioSource>() == null)
                    item.rootGameObject.AddComponent<AudioSource>();
            };
            // The body that plays a worker struck by the hammer: it dresses itself in the worker's look.
            Prefabs["Prefabs/" + Uncontrollable_LightsHammer.animSrc] = "AgentAnim";
            RootParts[typeof(AgentAnim)] = c =>
            {
                var anim = (AgentAnim)c;
                if (anim.setter != null && anim.setter.gameObject == anim.gameObject) return;
                if (anim.setter != null) Object.DestroyImmediate(anim.setter.gameObject);
                anim.setter = SpriteSetter(anim.gameObject);
            };
        }

        /// <summary>A child object of parent, plain (no parts wired).</summary>
        static GameObject Child(Transform parent, string name, bool rect = false)
        {
            var go = buildingPrefab ? Runtime.NewAsset(name) : new GameObject(name);
            if (rect) go.AddComponent<RectTransform>();
            go.transform.SetParent(parent, false);
            return go;
        }

        /// <summary>
        /// A worker's view (WorkerUnit): the root holds the UnitAnimatorController, the click area, the
        /// pointer target and the shadow; animRoot, turned to the way the worker faces, holds the puppet
        /// (the worker's animator, skeleton, AgentSpriteChanger, AnimatorEventHandler, WorkerSpriteSetter,
        /// WorkerAnimatorChanger); uiRoot holds the status effect icons and the speech bubble. The prefab
        /// is kept inactive, so that its parts wake together once the layer has bound it to its worker.
        /// </summary>
        static void WorkerParts(WorkerUnit unit, string animatorName)
        {
            if (unit.animRoot != null) return;   // built once, however often its parts are asked for
            // The wiring's loose objects give way to the view's own.
            for (int i = unit.transform.childCount - 1; i >= 0; i--) Object.DestroyImmediate(unit.transform.GetChild(i).gameObject);
            unit.animRoot = Child(unit.transform, "AnimRoot").transform;
            GameObject puppet = Child(unit.animRoot, "Puppet");
            Animator animator = puppet.AddComponent<Animator>();
            animator.runtimeAnimatorController = Resources.Load<RuntimeAnimatorController>(WorkerAnimatorChanger.animatorSrc + animatorName);
            puppet.AddComponent<SkeletonAnimator>();
            WorkerSpine.AgentSpriteChanger spriteChanger = puppet.AddComponent<WorkerSpine.AgentSpriteChanger>();
            unit.animEventHandler = puppet.AddComponent<AnimatorEventHandler>();
            unit.spriteSetter = SpriteSetter(puppet);
            unit.spriteSetter.spriteChanger = spriteChanger;
            unit.animChanger = puppet.AddComponent<WorkerAnimatorChanger>();
            unit.animChanger.animator = animator;
            unit.animChanger.setter = unit.spriteSetter;
            unit.animController = unit.gameObject.AddComponent<UnitAnimatorController>();
            unit.animController.anim = animator;
            unit.shadow = Child(unit.transform, "Shadow").AddComponent<SpriteRenderer>();
            unit.clickArea = unit.gameObject.AddComponent<BoxCollider2D>();
            unit.gameObject.AddComponent<UnitMouseEventTarget>().target = unit;
            unit.uiRoot = Child(unit.transform, "UI");
            unit.bufUI = Child(unit.uiRoot.transform, "BufUI", true).AddComponent<BufStateUI>();
            unit.bufUI.parent = (RectTransform)unit.bufUI.transform;
            unit.showSpeech = Speech(unit.uiRoot.transform, 3f);
            unit.gameObject.SetActive(false);
        }

        /// <summary>An agent's view: a worker's, with its name panel and gauges, its in-game panel, its selection icon and
        /// its hover overlay, both hidden.</summary>
        static void AgentParts(AgentUnit unit)
        {
            if (unit.animRoot != null) return;
            WorkerParts(unit, AgentUnit.defaultAnimator);
            unit.ui = Child(unit.uiRoot.transform, "UnitUI").AddComponent<AgentUnitUI>();
            unit.ui.Name = Child(unit.ui.transform, "Name", true).AddComponent<UnityEngine.UI.Text>();
            unit.ui.title = Child(unit.ui.transform, "Title", true).AddComponent<UnityEngine.UI.Text>();
            unit.ui.hpGauge = Child(unit.ui.transform, "HpGauge", true).AddComponent<UnityEngine.UI.Image>();
            unit.ui.mentalGauge = Child(unit.ui.transform, "MentalGauge", true).AddComponent<UnityEngine.UI.Image>();
            unit.agentUI = Child(unit.uiRoot.transform, "AgentUI").AddComponent<InGameUI.AgentUI>();
            unit.agentUI.levelText = Child(unit.agentUI.transform, "Level", true).AddComponent<UnityEngine.UI.Text>();
            unit.agentUI.EncounterActiveControl = Child(unit.agentUI.transform, "Encounter", true);
            unit.agentUI.EncounterActiveControl.SetActive(false);
            unit.selectIcon = Child(unit.uiRoot.transform, "SelectIcon");
            unit.selectIcon.SetActive(false);
            unit.overlay = Child(unit.animRoot, "Overlay");
            unit.overlay.SetActive(false);
        }

        /// <summary>
        /// A creature's view (CreatureUnit, ChildCreatureUnit) before its creature's animated object is put on it: a
        /// canvas over the creature (its camera the scene's, given as the view is bound) holding the area the camera
        /// senses, a debug text, the speech bubble and the escape UI (hidden) with its hp and casting sliders; the root
        /// is the pointer target, with its click area as a worker's. Kept inactive, as a worker's view is.
        /// </summary>
        static void CreatureParts(CreatureUnit unit)
        {
            if (unit.transform.Find("CreatureCanvas") != null) return;   // built once
            for (int i = unit.transform.childCount - 1; i >= 0; i--) Object.DestroyImmediate(unit.transform.GetChild(i).gameObject);
            unit.animTarget = null;
            unit.room = null;
            unit._unitMouseEventTarget = null;
            GameObject canvas = Child(unit.transform, "CreatureCanvas", true);
            unit.currentCreatureCanvas = canvas.AddComponent<Canvas>();
            unit.currentCreatureCanvas.renderMode = RenderMode.WorldSpace;
            unit.cameraSensingArea = (RectTransform)Child(canvas.transform, "CameraSensingArea", true).transform;
            unit.debugText = Child(canvas.transform, "DebugText", true).AddComponent<UnityEngine.UI.Text>();
            unit.speech = Speech(canvas.transform, 3f);
            unit.escapeUI = Child(canvas.transform, "EscapeUI", true);
            unit.hpSlider = Child(unit.escapeUI.transform, "HpSlider", true).AddComponent<UnityEngine.UI.Slider>();
            unit.castingSlider = Child(unit.escapeUI.transform, "CastingSlider", true).AddComponent<UnityEngine.UI.Slider>();
            unit.escapeUI.SetActive(false);
            unit.gameObject.AddComponent<BoxCollider2D>();
            unit.gameObject.AddComponent<UnitMouseEventTarget>().target = unit;
            unit.gameObject.SetActive(false);
        }

        /// <summary>A worker's look on body, its head: the face and hair renderers, a gift's renderer for each region (the
        /// mouth's replaces the mouth), the panic shadow hidden.</summary>
        static WorkerSprite.WorkerSpriteSetter SpriteSetter(GameObject body)
        {
            var setter = body.AddComponent<WorkerSprite.WorkerSpriteSetter>();
            SpriteRenderer Renderer(string name) => Child(body.transform, name).AddComponent<SpriteRenderer>();
            setter.HeadRenderer = Renderer("Head");
            setter.RearHairRenderer = Renderer("HairBack");
            setter.EyeRenderer = Renderer("Eye");
            setter.EyebrowRenderer = Renderer("EyeBrow");
            setter.MouthRenderer = Renderer("Mouth");
            setter.MouthReplaceGiftRender = Renderer("MouthGift");
            setter.FrontHairRenderer = Renderer("HairFront");
            setter.HairAttachRenderer = Renderer("HairAttach");
            setter.SymbolRenderer = Renderer("Symbol");
            foreach (EGOgiftAttachRegion region in System.Enum.GetValues(typeof(EGOgiftAttachRegion)))
                setter.giftRenderData.Add(new WorkerSprite.EGOGiftRenderData { region = region, renderer = region == EGOgiftAttachRegion.MOUTH ? setter.MouthReplaceGiftRender : Renderer("Gift " + region) });
            setter.PanicShadow = Renderer("PanicShadow");
            setter.PanicShadow.enabled = false;
            return setter;
        }

        /// <summary>A canvas over the whole screen (1920 by 1080).</summary>
        static Canvas ScreenCanvas(Transform parent, string name)
        {
            GameObject obj = Child(parent, name, true);
            obj.GetComponent<RectTransform>().sizeDelta = new Vector2(1920f, 1080f);
            Canvas canvas = obj.AddComponent<Canvas>();
            canvas.renderMode = RenderMode.ScreenSpaceOverlay;
            return canvas;
        }

        /// <summary>A unit's speech bubble under parent, at height above it: its text hidden.</summary>
        static UnitSpeech Speech(Transform parent, float height)
        {
            GameObject obj = Child(parent, "Speech");
            obj.transform.localPosition = new Vector3(0f, height, 0f);
            UnitSpeech speech = obj.AddComponent<UnitSpeech>();
            GameObject text = Child(obj.transform, "Text", true);
            speech.textObject = text.AddComponent<UnityEngine.UI.Text>();
            text.SetActive(false);
            return speech;
        }
    }
}
