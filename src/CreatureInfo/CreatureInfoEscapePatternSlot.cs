/*
 * Fills one special damage row: every range column is cleared, only the column matching the damage
 * type gets "min ~ max", and the label shows the type name.
 */
using Assets.Scripts.UI.Utils;
using UnityEngine;
using UnityEngine.Assertions;
using UnityEngine.UI;
namespace CreatureInfo
{
    public class CreatureInfoEscapePatternSlot : MonoBehaviour
    {
        public RectTransform RectTransform
        {
            get
            {
                return GetComponent<RectTransform>();
            }
        }

        public Text Label;

        public Text[] DamageRange;

        private DamageInfo _info;

        private void Start()
		{
		}

		private void Update()
		{
		}

		public void SetData(DamageInfo damageinfo)
		{
			this._info = damageinfo;
			// Types are offset by one, so type 1 fills column 0, while a type of 0 or one past the
			// last column leaves every column empty.
			int num = (int)damageinfo.type - 1;
			for (int i = 0; i < this.DamageRange.Length; i++)
			{
				this.DamageRange[i].text = string.Empty;
				if (num == i)
				{
					this.DamageRange[i].text = string.Concat(new object[]
					{
						this._info.min,
						" ~ ",
						this._info.max
					});
				}
			}
			this.Label.text = damageinfo.type.ToString();
		}

	}
}
