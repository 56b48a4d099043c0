using System.Collections.Generic;
using UnityEngine;
using WorkerSpine;

namespace WorkerSprite
{
    /// <summary>
    /// Puts a worker's look on its view: the face and hair renderers on the head, the body sprites
    /// on the skeleton through the AgentSpriteChanger, and the expression of the worker's current
    /// face type. A worker that has no look yet gets a random one from WorkerSpriteManager in Init.
    /// </summary>
    public class WorkerSpriteSetter : MonoBehaviour
    {
        public WorkerModel model;

        public AgentSpriteChanger spriteChanger;

        public SpriteRenderer HeadRenderer;
        public SpriteRenderer EyeRenderer;
        public SpriteRenderer EyebrowRenderer;
        public SpriteRenderer MouthRenderer;
        public SpriteRenderer MouthReplaceGiftRender;
        public SpriteRenderer FrontHairRenderer;
        public SpriteRenderer RearHairRenderer;
        public SpriteRenderer HairAttachRenderer;
        public SpriteRenderer SymbolRenderer;
        public SpriteRenderer PanicShadow;

        /// <summary>
        /// Where each gift region sits: its renderer on the head.
        /// </summary>
        public List<EGOGiftRenderData> giftRenderData = new List<EGOGiftRenderData>();

        public WorkerCurrentSpriteSet currentSpriteSet = new WorkerCurrentSpriteSet();

        public Color hairColor = Color.white;
        public Color eyeColor = Color.white;

        private WorkerFaceType _faceType = WorkerFaceType.DEFAULT;

        public void Init(WorkerModel model)
        {
            this.model = model;
            if (model.spriteData.saveData.FrontHair == null)
            {
                WorkerSpriteManager.instance.SetRandomSprite(model.spriteData);
            }
        }

        private void Update()
        {
            if (model != null && model.faceType != _faceType)
            {
                SetFace(model.faceType);
            }
        }

        /// <summary>
        /// Copies the worker's look into currentSpriteSet and onto the face renderers.
        /// </summary>
        public void UpdateBasicSpriteSet()
        {
            WorkerSprite data = model.spriteData;
            WorkerCurrentSpriteSet set = currentSpriteSet;
            set.Eye = data.Eye;
            set.EyeClose = data.EyeClose;
            set.Eyebrow = data.EyeBrow;
            set.Mouth = data.Mouth;
            set.FrontHair = data.FrontHair;
            set.RearHair = data.RearHair;
            set.Symbol = data.Symbol;
            set.Weapon_Right = data.MainWeapon;
            set.Weapon_Left = data.LeftWeapon;
            WorkerAmrorSet armor = data.Armor;
            set.Body = armor.Body;
            set.Arm_Left_Up = armor.Arm_Left_Up;
            set.Arm_Left_Down = armor.Arm_Left_Down;
            set.Arm_Right_Up = armor.Arm_Right_Up;
            set.Arm_Right_Down = armor.Arm_Right_Down;
            set.Leg_Left_Up = armor.Leg_Left_Up;
            set.Leg_Left_Down = armor.Leg_Left_Down;
            set.Leg_Right_Up = armor.Leg_Right_Up;
            set.Leg_Right_Down = armor.Leg_Right_Down;
            set.Coat_Back = armor.Coat_Back;
            set.Coat_Left = armor.Coat_Left;
            set.Coat_Right = armor.Coat_Right;
            set.Left_Hand = armor.Left_Hand;
            set.Right_Hand = armor.Right_Hand;

            FrontHairRenderer.sprite = data.FrontHair;
            RearHairRenderer.sprite = data.RearHair;
            HairAttachRenderer.sprite = data.AttachmentHair;
            SymbolRenderer.sprite = data.Symbol;
            SetHairColor(data.HairColor);
            eyeColor = data.EyeColor;
            EyeRenderer.color = eyeColor;
            SetFace(model.faceType);
        }

        /// <summary>
        /// Called after the worker's look was changed on its model: shows the new look.
        /// </summary>
        public void ChangeBasicSpriteData()
        {
            UpdateBasicSpriteSet();
            Reskin();
        }

        /// <summary>
        /// Puts the body, coat and hand sprites of the look on the skeleton's slots in one skin
        /// rebuild. Does nothing without an AgentSpriteChanger.
        /// </summary>
        public void Reskin()
        {
            if (spriteChanger == null)
            {
                return;
            }
            WorkerCurrentSpriteSet set = currentSpriteSet;
            Sprite[] sprites = {
                set.Body, set.Arm_Left_Up, set.Arm_Left_Down, set.Arm_Right_Up, set.Arm_Right_Down,
                set.Coat_Right, set.Leg_Left_Up, set.Leg_Left_Down, set.Left_Hand, set.Leg_Right_Up,
                set.Leg_Right_Down, set.Coat_Back, set.Coat_Left, set.Right_Hand
            };
            List<SpriteChangeData> list = new List<SpriteChangeData>();
            for (int i = 0; i < sprites.Length; i++)
            {
                string slot, attach;
                // The array follows the order of BodySpriteRegion.
                if (sprites[i] != null && WorkerBodyRegionKey.GetKey((BodySpriteRegion)i, out slot, out attach))
                {
                    list.Add(new SpriteChangeData() { slot = slot, attachmentName = attach, spriteData = sprites[i] });
                }
            }
            if (list.Count > 0)
            {
                spriteChanger.Apply(list);
            }
        }

        /// <summary>
        /// Shows the eyes, eyebrows and mouth of an expression; a part the look lacks for that
        /// expression keeps the default one.
        /// </summary>
        public void SetFace(WorkerFaceType type)
        {
            _faceType = type;
            WorkerSprite data = model.spriteData;
            Sprite eye = data.Eye, eyebrow = data.EyeBrow, mouth = data.Mouth;
            if (type == WorkerFaceType.PANIC)
            {
                eye = data.EyePanic ?? eye;
                eyebrow = data.PanicEyeBrow ?? eyebrow;
                mouth = data.PanicMouth ?? mouth;
            }
            EyeRenderer.sprite = eye;
            EyebrowRenderer.sprite = eyebrow;
            MouthRenderer.sprite = mouth;
        }

        private void SetHairColor(Color color)
        {
            hairColor = color;
            FrontHairRenderer.color = color;
            RearHairRenderer.color = color;
            HairAttachRenderer.color = color;
        }

        public void OnSetHair(Color color)
        {
            model.spriteData.HairColor = color;
            model.spriteData.saveData.HairColor = new WorkerSpriteSaveData.ColorData(color);
            SetHairColor(color);
        }

        public void OnSetEyeColor(Color color)
        {
            model.spriteData.EyeColor = color;
            model.spriteData.saveData.EyeColor = new WorkerSpriteSaveData.ColorData(color);
            eyeColor = color;
            EyeRenderer.color = color;
        }

        public void SetHeadColor(Color color)
        {
            HeadRenderer.color = color;
        }

        /// <summary>
        /// Shows or hides the shadow a panicking worker casts, tinted by the damage type that
        /// broke it.
        /// </summary>
        public void SetPanicShadow(bool state, RwbpType type)
        {
            PanicShadow.enabled = state;
            switch (type)
            {
                case RwbpType.R:
                    PanicShadow.color = new Color(0.8f, 0.1f, 0.1f);
                    break;
                case RwbpType.W:
                    PanicShadow.color = new Color(0.9f, 0.9f, 0.9f);
                    break;
                case RwbpType.B:
                    PanicShadow.color = new Color(0.4f, 0.1f, 0.5f);
                    break;
                case RwbpType.P:
                    PanicShadow.color = new Color(0.2f, 0.8f, 0.8f);
                    break;
                default:
                    PanicShadow.color = Color.white;
                    break;
            }
        }

        /// <summary>
        /// The transform a gift of that region hangs on: its renderer's in giftRenderData; null for a
        /// region that has none.
        /// </summary>
        public Transform GetGiftPos(EGOgiftAttachRegion region)
        {
            foreach (EGOGiftRenderData data in giftRenderData)
            {
                if (data.region == region && data.renderer != null)
                {
                    return data.renderer.transform;
                }
            }
            return null;
        }

        /// <summary>
        /// Moves every renderer of the worker's view to a sorting layer and order.
        /// </summary>
        public void SetLayer(int sortingLayerId, int order)
        {
            foreach (Renderer r in GetComponentsInChildren<Renderer>(true))
            {
                r.sortingLayerID = sortingLayerId;
                r.sortingOrder = order;
            }
        }
    }
}
