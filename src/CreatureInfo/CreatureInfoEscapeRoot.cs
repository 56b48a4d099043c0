/*
 * Builds the escape section of the creature info window from either a live creature or the base
 * class's meta info and current model. Each initialization rebuilds the special damage rows from
 * slot prefabs, fills four defence columns, and shows the counter maximum or a dash. It also hands
 * itself to the open area, which reads IsOpened and the observe cost back from this controller. A
 * purchase flows through the area's click into OnClick, which asks the current window to try the
 * purchase, and OnPurchase then marks the section opened.
 */
using System;
using System.Collections.Generic;
using Assets.Scripts.UI.Utils;
using UnityEngine;
using UnityEngine.UI;
namespace CreatureInfo
{
    public class CreatureInfoEscapeRoot : CreatureInfoController
    {
        public override void Initialize(CreatureModel creature)
        {
            base.Initialize(creature);
            // BlockActiveControl is shown only for creatures that cannot escape.
            if (creature.metaInfo.isEscapeAble)
            {
                this.BlockActiveControl.SetActive(false);
            }
            else
            {
                this.BlockActiveControl.SetActive(true);
            }
            // The open area queries IsOpened during Init, so _isOpened must already be set at this
            // point.
            this.Open.Init(this);
            this.ListInit(creature);
            List<DefenseInfo> defenseInfoList = creature.metaInfo.defenseTable.GetDefenseInfoList();
            // A single defence entry is shown directly, while several entries are merged column by
            // column.
            if (defenseInfoList.Count == 1)
            {
                UIUtil.DefenseSetOnlyText(defenseInfoList[0], this.DefenseType);
                UIUtil.DefenseSetFactor(defenseInfoList[0], this.DefenseFactor, true);
            }
            else
            {
                this.CalculateMultipleType(defenseInfoList);
            }
            // With a live creature the counter comes from its script, or is a dash when it has no
            // room counter.
            if (creature.script.HasRoomCounter())
            {
                this.QliphothCounterText.text = creature.script.GetQliphothCounterMax().ToString();
            }
            else
            {
                this.QliphothCounterText.text = "-";
            }
            if (this._isOpened)
            {
                this.SetEnabled();
            }
            else
            {
                this.SetDisabled();
            }
        }

        /// <summary>
        /// Follows the same flow as the creature overload but reads the base class's MetaInfo, and
        /// uses CurrentModel for the counter only when one exists.
        /// </summary>
        public override void Initialize()
        {
            base.Initialize();
            if (this.MetaInfo.isEscapeAble)
            {
                this.BlockActiveControl.SetActive(false);
            }
            else
            {
                this.BlockActiveControl.SetActive(true);
            }
            this.Open.Init(this);
            this.ListInit();
            List<DefenseInfo> defenseInfoList = this.MetaInfo.defenseTable.GetDefenseInfoList();
            if (defenseInfoList.Count == 1)
            {
                UIUtil.DefenseSetOnlyText(defenseInfoList[0], this.DefenseType);
                UIUtil.DefenseSetFactor(defenseInfoList[0], this.DefenseFactor, true);
            }
            else
            {
                this.CalculateMultipleType(defenseInfoList);
            }
            if (this.CurrentModel != null)
            {
                if (this.CurrentModel.script.HasRoomCounter())
                {
                    this.QliphothCounterText.text = this.CurrentModel.script.GetQliphothCounterMax().ToString();
                }
                else
                {
                    this.QliphothCounterText.text = "-";
                }
            }
            else if (this.MetaInfo.isEscapeAble)
            {
                // Without a live model, escapable creatures show the meta maximum and all others
                // show a dash.
                this.QliphothCounterText.text = this.MetaInfo.qliphothMax.ToString();
            }
            else
            {
                this.QliphothCounterText.text = "-";
            }
            if (this._isOpened)
            {
                this.SetEnabled();
            }
            else
            {
                this.SetDisabled();
            }
        }

        /// <summary>
        /// Merges several defence entries per resistance column (R, W, B, P). A column keeps its
        /// type name only when every entry has the same type there; otherwise it shows the
        /// not-specific text with "?" as its factor. For example, if R is one type in both entries
        /// but W differs, R shows that type with the last entry's R factor and W shows
        /// not-specific. An empty list leaves every column at type value 0 with factor (0.0).
        /// </summary>
        private void CalculateMultipleType(List<DefenseInfo> list)
        {
            // Holds the first type seen per column, with -1 meaning none has been seen yet.
            int[] array = new int[]
            {
                -1,
                -1,
                -1,
                -1
            };
            // Holds the resulting type per column; -1 marks a mismatch and stays -1 even if later
            // entries match again.
            int[] array2 = new int[4];
            // Each entry overwrites the factors, so a column that agrees throughout ends with the
            // last entry's factor.
            float[] array3 = new float[4];
            for (int i = 0; i < list.Count; i++)
            {
                DefenseInfo defenseInfo = list[i];
                int[] array4 = new int[]
                {
                    (int)defenseInfo.GetDefenseType(defenseInfo.R),
                    (int)defenseInfo.GetDefenseType(defenseInfo.W),
                    (int)defenseInfo.GetDefenseType(defenseInfo.B),
                    (int)defenseInfo.GetDefenseType(defenseInfo.P)
                };
                array3[0] = defenseInfo.R;
                array3[1] = defenseInfo.W;
                array3[2] = defenseInfo.B;
                array3[3] = defenseInfo.P;
                for (int j = 0; j < 4; j++)
                {
                    if (array[j] == -1)
                    {
                        array2[j] = (array[j] = array4[j]);
                    }
                    else if (array[j] != array4[j])
                    {
                        array2[j] = -1;
                        array3[j] = -1f;
                    }
                }
            }
            for (int k = 0; k < 4; k++)
            {
                string text = string.Empty;
                string text2 = "?";
                if (array2[k] == -1)
                {
                    text = LocalizeTextDataModel.instance.GetText("DefenseType_NotSpecific");
                }
                else
                {
                    text = EnumTextConverter.GetDefenseType((DefenseInfo.Type)array2[k]);
                    text2 = string.Format("({0:0.0})", array3[k]);
                }
                this.DefenseType[k].text = text;
                this.DefenseFactor[k].text = text2;
            }
        }

        /// <summary>
        /// Rebuilds the damage rows. Old slot objects are destroyed first so that repeated
        /// initialization does not stack rows, then one row is added per special damage entry.
        /// </summary>
        private void ListInit(CreatureModel creature)
        {
            if (this.slots.Count > 0)
            {
                foreach (CreatureInfoEscapePatternSlot creatureInfoEscapePatternSlot in this.slots)
                {
                    UnityEngine.Object.Destroy(creatureInfoEscapePatternSlot.gameObject);
                }
                this.slots.Clear();
            }
            List<DamageInfo> list = creature.metaInfo.creatureSpecialDamageTable.GetList();
            using (List<DamageInfo>.Enumerator enumerator2 = list.GetEnumerator())
            {
                while (enumerator2.MoveNext())
                {
                    DamageInfo data = enumerator2.Current;
                    GameObject gameObject = Prefab.LoadPrefab("UIComponent/CreatureInfo/DamageSlot");
                    CreatureInfoEscapePatternSlot component = gameObject.GetComponent<CreatureInfoEscapePatternSlot>();
                    RectTransform rectTransform = component.RectTransform;
                    rectTransform.SetParent(this.listParent);
                    component.SetData(data);
                    // SetParent keeps world position by default, which can alter the local scale,
                    // so the scale is reset and the width is stretched to listParent while the
                    // prefab's height is kept.
                    rectTransform.localScale = Vector3.one;
                    rectTransform.sizeDelta = new Vector2(this.listParent.sizeDelta.x, rectTransform.sizeDelta.y);
                    this.slots.Add(component);
                }
            }
        }

        /// <summary>
        /// Performs the same rebuild as the creature overload, reading the table from MetaInfo.
        /// </summary>
        private void ListInit()
        {
            if (this.slots.Count > 0)
            {
                foreach (CreatureInfoEscapePatternSlot creatureInfoEscapePatternSlot in this.slots)
                {
                    UnityEngine.Object.Destroy(creatureInfoEscapePatternSlot.gameObject);
                }
                this.slots.Clear();
            }
            List<DamageInfo> list = this.MetaInfo.creatureSpecialDamageTable.GetList();
            using (List<DamageInfo>.Enumerator enumerator2 = list.GetEnumerator())
            {
                while (enumerator2.MoveNext())
                {
                    DamageInfo data = enumerator2.Current;
                    GameObject gameObject = Prefab.LoadPrefab("UIComponent/CreatureInfo/DamageSlot");
                    CreatureInfoEscapePatternSlot component = gameObject.GetComponent<CreatureInfoEscapePatternSlot>();
                    RectTransform rectTransform = component.RectTransform;
                    rectTransform.SetParent(this.listParent);
                    component.SetData(data);
                    rectTransform.localScale = Vector3.one;
                    rectTransform.sizeDelta = new Vector2(this.listParent.sizeDelta.x, rectTransform.sizeDelta.y);
                    this.slots.Add(component);
                }
            }
        }

        /// <summary>
        /// Marks the section opened, so the open area and later Initialize calls treat it as
        /// unlocked.
        /// </summary>
        public override void OnPurchase()
        {
            this._isOpened = true;
            this.SetEnabled();
        }

        /// <summary>
        /// The window's purchase result drives the open area's Open or Fail animation and sound.
        /// </summary>
        public override bool OnClick()
        {
            return CreatureInfoWindow.CurrentWindow.OnTryPurchase(this);
        }

        private void SetEnabled()
        {
        }

        private void SetDisabled()
        {
        }

        public override bool IsOpened()
        {
            return this._isOpened;
        }

        /// <summary>
        /// Points the base class's Cost at the open area's cost text.
        /// </summary>
        private void Awake()
        {
            this.Cost = this.Open.CostText;
        }


        private const string slotSrc = "UIComponent/CreatureInfo/DamageSlot";

        private const string nonCounter = "-";

        [Header("Common")]

        public RectTransform listParent;

        public Text DefenseLabel;

        public Text[] DefenseType;

        public Text[] DefenseFactor;

        /// <summary>
        /// Holds the slot rows created by ListInit; this controller owns them and destroys them on
        /// the next rebuild.
        /// </summary>
        public List<CreatureInfoEscapePatternSlot> slots = new List<CreatureInfoEscapePatternSlot>();

        public Text QliphothCounterText;

        /// <summary>
        /// The unlock area for this section, which is re-initialized on every Initialize call.
        /// </summary>
        public CreatureInfoOpenArea Open;

        public GameObject BlockActiveControl;
    }
}
