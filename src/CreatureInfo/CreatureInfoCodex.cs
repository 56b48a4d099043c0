/*
 * The codex: one slot per creature type the facility has met, framed in the colour of its risk
 * level. Pointing at a slot names the type; a click opens its record in the creature window.
 */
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

        public Text OverlayName;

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
