/*
 * The codex: one slot per creature type the facility has met, framed in the colour of its risk
 * level. Pointing at a slot names the type; a click opens its record in the creature window.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace CreatureInfo
{
    public class CreatureInfoCodex : MonoBehaviour
    {
        private static CreatureInfoCodex _codex;

        public static CreatureInfoCodex Codex
        {
            get { return _codex; }
        }

        public RectTransform listParent;
        public CreatureInfoCodexSlot slotPrefab;
        public Text OverlayName;

        private readonly List<CreatureInfoCodexSlot> slots = new List<CreatureInfoCodexSlot>();

        private void Awake()
        {
            _codex = this;
        }

        /// <summary>
        /// As it opens, the codex holds one slot for each type of the facility's creatures; slots
        /// left over from a larger facility are hidden.
        /// </summary>
        private void OnEnable()
        {
            List<CreatureTypeInfo> types = new List<CreatureTypeInfo>();
            foreach (CreatureModel creature in CreatureManager.instance.GetCreatureList())
            {
                if (!types.Contains(creature.metaInfo))
                {
                    types.Add(creature.metaInfo);
                }
            }
            for (int i = 0; i < types.Count; i++)
            {
                if (i >= slots.Count)
                {
                    slots.Add(Instantiate(slotPrefab, listParent));
                }
                slots[i].gameObject.SetActive(true);
                slots[i].Init(types[i], CreatureManager.instance.GetObserveInfo(types[i].id));
            }
            for (int i = types.Count; i < slots.Count; i++)
            {
                slots[i].gameObject.SetActive(false);
            }
        }

        private void OnDestroy()
        {
            if (_codex == this)
            {
                _codex = null;
            }
        }

        public Color GetRiskLevelColor(RiskLevel level)
        {
            return UIColorManager.instance.GetRiskColor(level);
        }

        public void OnOeverlayEnter(CreatureTypeInfo typeInfo)
        {
            OverlayName.text = typeInfo.codeId;
        }

        public void OnOverlayExit()
        {
            OverlayName.text = string.Empty;
        }

        public void OnClickCodexUnit(CreatureTypeInfo typeInfo)
        {
            CreatureInfoWindow.CreateWindow(typeInfo);
        }
    }
}
