/*
 * A slot that shows one damage type by its enum name and its min-to-max range joined with a tilde.
 */
using UnityEngine;
using UnityEngine.UI;

namespace CreatureInfo
{
	public class CreatureInfoWorkDamageSlot : MonoBehaviour
	{
		public Text Type;

		public Text DamageRange;

		public RectTransform RectTransform
		{
			get
			{
				return GetComponent<RectTransform>();
			}
		}

		private void Start()
		{
		}

		private void Update()
		{
		}

		public void SetData(DamageInfo info)
		{
			Type.text = info.type.ToString();
			DamageRange.text = info.min + " ~ " + info.max;
		}
	}
}
