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
        private const string slotName = "CodexSlot";

        private static CreatureInfoCodex _codex;

        public static CreatureInfoCodex Codex
        {
            get { return _codex; }
        }

        public RectTransform listParent;
        public CreatureInfoCodexSlot slotPrefab;
        public Text OverlayName;
        public List<CreatureInfoCodexSlot> slots = new List<CreatureInfoCodexSlot>();

        private void Awake()
        {
            _codex = this;
        }

        private void OnDestroy()
        {
            if (_codex == this)
            {
                _codex = null;
            }
        }

        /// <summary>
        /// Fills the codex with the types of the creatures in the facility.
        /// </summary>
        public void Init()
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
                    CreatureInfoCodexSlot made = Instantiate(slotPrefab, listParent);
                    made.name = slotName + i;
                    slots.Add(made);
                }
                slots[i].gameObject.SetActive(true);
                slots[i].Init(types[i], CreatureManager.instance.GetObserveInfo(types[i].id));
            }
            for (int i = types.Count; i < slots.Count; i++)
            {
                slots[i].gameObject.SetActive(false);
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
