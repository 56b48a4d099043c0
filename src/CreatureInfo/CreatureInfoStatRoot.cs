/*
 * Fills a creature's stats panel with its code, name, coloured risk level, portrait, cube-output
 * range per mood, and work damage type with its value range. Initialize has two forms that do the
 * same work: one reads a passed CreatureModel, the other reads the current window's metadata
 * through MetaInfo. Each form calls the base Initialize first, so the opened state and cost label
 * are set before the enabled or disabled look is chosen. A click asks the current window to
 * attempt a purchase, and OnPurchase marks the section opened.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace CreatureInfo
{
	public class CreatureInfoStatRoot : CreatureInfoController
	{
		[HeaderAttribute("UI")]
		public Text MaximumCubeGenerate;

		public Text CodeNo;

		public Text Name;

		public Text RiskLevel;

		public Image Portrait;

		[HeaderAttribute("ResultState")]
		public RectTransform listParent;

		[HeaderAttribute("WorkDamage")]
		public RectTransform workDamageListParent;

		public List<CreatureInfoWorkDamageSlot> damageList;

		public Text WorkDamageType;

		public Image WorkDamageFill;

		public Text WorkDamageRange;

		public CreatureInfoOpenArea Open;

		private const string feelingStateSlotSrc = "UIComponent/CreatureInfo/WorkPreferSlot";

		private const string damageSlotSrc = "UIComponent/CreatureInfo/WorkDamageSlot";

		/// <summary>
		/// Needs at least three entries, because SlotListInit indexes 0 to 2 whatever the number of
		/// bounds.
		/// </summary>
		public List<CreatureInfoStatFeelingStateSlot> slots = new List<CreatureInfoStatFeelingStateSlot>();

		public override void Initialize(CreatureModel creature)
		{
			base.Initialize(creature);
			Open.Init(this);
			MaximumCubeGenerate.text = creature.metaInfo.feelingStateCubeBounds.GetLastBound().ToString();
			CodeNo.text = creature.metaInfo.codeId;
			Name.text = creature.metaInfo.collectionName;
			RiskLevel.text = creature.metaInfo.riskLevelForce;
			RiskLevel.color = DeployUI.GetCreatureRiskLevelColor(creature.metaInfo.GetRiskLevel());
			Portrait.sprite = Add_On.GetPortrait(creature.metaInfo.portraitSrcForcely);
			SlotListInit(creature);
			WorkDamageListInit(creature);
			// _isOpened was just read from the observe state by the base Initialize call.
			if (_isOpened)
			{
				SetEnabled();
			}
			else
			{
				SetDisabled();
			}
		}

		private void WorkDamageListInit(CreatureModel creature)
		{
			Color color = Color.white;
			Color subColor = Color.white;
			UIColorManager.instance.GetRWBPTypeColor(creature.metaInfo.workDamage.type, out color, out subColor);
			WorkDamageFill.color = Color.white;
			// The icon array is indexed by the damage type's enum value minus one, so the enum
			// value 1 uses the first icon.
			WorkDamageFill.sprite = IconManager.instance.DamageIcon[(int)(creature.metaInfo.workDamage.type - 1)];
			WorkDamageType.color = color;
			DamageInfo workDamage = creature.metaInfo.workDamage;
			switch (workDamage.type)
			{
			case RwbpType.R:
				WorkDamageType.text = "RED";
				break;
			case RwbpType.W:
				WorkDamageType.text = "WHITE";
				break;
			case RwbpType.B:
				WorkDamageType.text = "BLACK";
				break;
			case RwbpType.P:
				WorkDamageType.text = "PALE";
				break;
			default:
				WorkDamageType.text = "NONE";
				break;
			}
			// Min and max are cast to int before display, dropping any fraction: 3.7 and 6.2 show
			// as "3-6".
			WorkDamageRange.text = ((int)workDamage.min).ToString() + "-" + ((int)workDamage.max).ToString();
		}

		private void SlotListInit(CreatureModel creature)
		{
			// Each upper bound closes one mood range, and the ranges run on from 0 without gaps.
			// Bounds {2, 5, 9} give "0 - 2", "3 - 5" and "6 - 9".
			int boundCount = creature.metaInfo.feelingStateCubeBounds.upperBounds.Length;
			int nextStart = 0;
			// Exactly three slots are handled. A slot with no matching bound is hidden, and bounds
			// past the third are not shown.
			for (int i = 0; i < 3; i++)
			{
				CreatureInfoStatFeelingStateSlot creatureInfoStatFeelingStateSlot = slots[i];
				if (i >= boundCount)
				{
					creatureInfoStatFeelingStateSlot.gameObject.SetActive(false);
					continue;
				}
				creatureInfoStatFeelingStateSlot.gameObject.SetActive(true);
				int upperBound = creature.metaInfo.feelingStateCubeBounds.upperBounds[i];
				int start = nextStart;
				nextStart = upperBound + 1;
				string data = string.Concat(start, " - ", upperBound);
				creatureInfoStatFeelingStateSlot.SetData(i, data);
			}
		}

		/// <summary>
		/// Takes the same steps as the overload that takes a creature, but every value comes from
		/// the window's current metadata, so no CreatureModel is needed.
		/// </summary>
		public override void Initialize()
		{
			base.Initialize();
			Open.Init(this);
			MaximumCubeGenerate.text = MetaInfo.feelingStateCubeBounds.GetLastBound().ToString();
			CodeNo.text = MetaInfo.codeId;
			Name.text = MetaInfo.collectionName;
			RiskLevel.text = MetaInfo.riskLevelForce;
			RiskLevel.color = DeployUI.GetCreatureRiskLevelColor(MetaInfo.GetRiskLevel());
			Portrait.sprite = Add_On.GetPortrait(MetaInfo.portraitSrcForcely);
			SlotListInit();
			WorkDamageListInit();
			if (_isOpened)
			{
				SetEnabled();
			}
			else
			{
				SetDisabled();
			}
		}

		private void WorkDamageListInit()
		{
			Color color = Color.white;
			Color subColor = Color.white;
			UIColorManager.instance.GetRWBPTypeColor(MetaInfo.workDamage.type, out color, out subColor);
			WorkDamageFill.color = Color.white;
			WorkDamageFill.sprite = IconManager.instance.DamageIcon[(int)(MetaInfo.workDamage.type - 1)];
			WorkDamageType.color = color;
			DamageInfo workDamage = MetaInfo.workDamage;
			switch (workDamage.type)
			{
			case RwbpType.R:
				WorkDamageType.text = "RED";
				break;
			case RwbpType.W:
				WorkDamageType.text = "WHITE";
				break;
			case RwbpType.B:
				WorkDamageType.text = "BLACK";
				break;
			case RwbpType.P:
				WorkDamageType.text = "PALE";
				break;
			default:
				WorkDamageType.text = "NONE";
				break;
			}
			WorkDamageRange.text = ((int)workDamage.min).ToString() + "-" + ((int)workDamage.max).ToString();
		}

		private void SlotListInit()
		{
			// Same contiguous-range rule as the other overload, fed from the window's metadata
			// instead.
			int boundCount = MetaInfo.feelingStateCubeBounds.upperBounds.Length;
			int nextStart = 0;
			for (int i = 0; i < 3; i++)
			{
				CreatureInfoStatFeelingStateSlot creatureInfoStatFeelingStateSlot = slots[i];
				if (i >= boundCount)
				{
					creatureInfoStatFeelingStateSlot.gameObject.SetActive(false);
					continue;
				}
				creatureInfoStatFeelingStateSlot.gameObject.SetActive(true);
				int upperBound = MetaInfo.feelingStateCubeBounds.upperBounds[i];
				int start = nextStart;
				nextStart = upperBound + 1;
				string data = string.Concat(start, " - ", upperBound);
				creatureInfoStatFeelingStateSlot.SetData(i, data);
			}
		}

		/// <summary>
		/// Sets only the local flag and shows the section. The base method's
		/// ObserveInfo.OnObserveRegion call is not made here.
		/// </summary>
		public override void OnPurchase()
		{
			_isOpened = true;
			SetEnabled();
		}

		/// <summary>
		/// Hands the decision to the current window, which decides whether the purchase goes ahead
		/// and returns the result.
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
			return _isOpened;
		}

		/// <summary>
		/// Points the inherited Cost label at the open area's cost text so the base Initialize can
		/// fill it. While Cost is null, the base skips the cost.
		/// </summary>
		private void Awake()
		{
			Cost = Open.CostText;
		}
	}
}
