/*
 * The requirements of a piece of gear in an owner slot left empty: one unit per requirement, its
 * stat (or the agent's level) and the least grade it asks.
 */
using UnityEngine;

namespace Inventory
{
    public class InventoryRequireLayout : MonoBehaviour
    {
        public const int maxRequireCount = 5;

        public GameObject ActiveControl;
        public InventoryRequireUnit[] RequireUnits;

        public void Init(EquipmentTypeInfo info)
        {
            for (int i = 0; i < RequireUnits.Length; i++)
            {
                bool shown = i < info.requires.Length;
                RequireUnits[i].gameObject.SetActive(shown);
                if (shown)
                {
                    EgoRequire require = info.requires[i];
                    string stat = require.type == EgoRequireType.level ? "Lv" : require.type.ToString();
                    RequireUnits[i].SetText(stat, AgentModel.GetLevelGradeText(require.value));
                }
            }
        }
    }
}
