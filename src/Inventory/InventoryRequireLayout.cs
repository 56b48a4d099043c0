/*
 * The requirements of a piece of gear in an owner slot left empty: one line per requirement, its
 * stat (or the agent's level) and the least level it asks.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Inventory
{
    public class InventoryRequireLayout : MonoBehaviour
    {
        public const int maxRequireCount = 5;

        public GameObject ActiveControl;
        public Text[] RequireText;

        public void Init(EquipmentTypeInfo info)
        {
            for (int i = 0; i < RequireText.Length; i++)
            {
                bool shown = i < info.requires.Length;
                RequireText[i].gameObject.SetActive(shown);
                if (shown)
                {
                    EgoRequire require = info.requires[i];
                    string stat = require.type == EgoRequireType.level ? "Lv" : require.type.ToString();
                    RequireText[i].text = stat + " " + AgentModel.GetLevelGradeText(require.value);
                }
            }
        }
    }
}
