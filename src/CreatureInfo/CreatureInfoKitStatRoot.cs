/*
 * Fills the kit stat panel with a creature's code, name, risk level and its color, portrait and
 * localized kit type. It then shows or hides the box that gives what still opens the next level.
 * The overload that takes a creature reads the passed CreatureModel directly. The parameterless
 * overload reads MetaInfo and ObserveInfo from the base controller instead. Both call the base
 * Initialize first and then follow the same steps.
 */
using UnityEngine;
using UnityEngine.UI;

namespace CreatureInfo
{
    public class CreatureInfoKitStatRoot : CreatureInfoController
    {
        [Header("UI")]
        public Text CodeNo;
        public Text Name;
        public Text RiskLevel;
        public Text KitType;
        public Image Portrait;
        public CreatureInfoKitOpenArea Open;

        public override void Initialize(CreatureModel creature)
        {
            base.Initialize(creature);

            CodeNo.text = creature.metaInfo.codeId;
            Name.text = creature.metaInfo.collectionName;
            RiskLevel.text = creature.metaInfo.riskLevelForce;
            RiskLevel.color = DeployUI.GetCreatureRiskLevelColor(creature.metaInfo.GetRiskLevel());
            Portrait.sprite = Add_On.GetPortrait(creature.metaInfo.portraitSrcForcely);

            // If the kit type matches none of the three cases, the key stays string.Empty.
            string kitType = string.Empty;
            switch(creature.metaInfo.creatureKitType)
            {
                case CreatureKitType.CHANNEL:
                    kitType = "CreatureInfoKit_Channel";
                    break;
                case CreatureKitType.EQUIP:
                    kitType = "CreatureInfoKit_Equip";
                    break;
                case CreatureKitType.ONESHOT:
                    kitType = "CreatureInfoKit_Oneshot";
                    break;
            }
            KitType.text = LocalizeTextDataModel.instance.GetText(kitType);

            // The threshold is the observe cost for the first entry of CreatureModel.regionName.
            // One-shot kits compare it against total use count, and the other kinds against total
            // use time.
            int needCost = creature.observeInfo.GetObserveCost(CreatureModel.regionName[0]);
            
            if(creature.metaInfo.creatureKitType == CreatureKitType.ONESHOT)
            {
                // Once the count reaches the cost, the next level is open, so the box is hidden
                // and the method returns. Otherwise the box shows the full required count.
                if(creature.observeInfo.totalKitUseCount >= needCost)
                {
                    Open.Hide();
                    return;
                }// 2Level 개방
                Open.Show(LocalizeTextDataModel.instance.GetText("CreatureInfoKit_NeedUseCount"), needCost.ToString());
            }
            else
            {
                if (creature.observeInfo.totalKitUseTime >= needCost)
                {
                    Open.Hide();
                    return;
                }
                // The time is shown as needCost / 60, a colon, and needCost % 60 padded to two
                // digits. For example, 125 becomes 2:05.
                Open.Show(LocalizeTextDataModel.instance.GetText("CreatureInfoKit_NeedUseTime"), string.Format("{0}:{1:D2}", needCost / 60, needCost % 60));
            }
        }

        public override void Initialize()
        {
            base.Initialize();

            CodeNo.text = MetaInfo.codeId;
            Name.text = MetaInfo.collectionName;
            RiskLevel.text = MetaInfo.riskLevelForce;
            RiskLevel.color = DeployUI.GetCreatureRiskLevelColor(MetaInfo.GetRiskLevel());
            Portrait.sprite = Add_On.GetPortrait(MetaInfo.portraitSrcForcely);

            string kitType = string.Empty;
            switch (MetaInfo.creatureKitType)
            {
                case CreatureKitType.CHANNEL:
                    kitType = "CreatureInfoKit_Channel";
                    break;
                case CreatureKitType.EQUIP:
                    kitType = "CreatureInfoKit_Equip";
                    break;
                case CreatureKitType.ONESHOT:
                    kitType = "CreatureInfoKit_Oneshot";
                    break;
            }
            KitType.text = LocalizeTextDataModel.instance.GetText(kitType);

            // Same threshold as the creature overload, read here through the base controller's
            // ObserveInfo.
            int needCost = ObserveInfo.GetObserveCost(CreatureModel.regionName[0]);

            if (MetaInfo.creatureKitType == CreatureKitType.ONESHOT)
            {
                if (ObserveInfo.totalKitUseCount >= needCost)
                {
                    Open.Hide();
                    return;
                }// 2Level 개방
                Open.Show(LocalizeTextDataModel.instance.GetText("CreatureInfoKit_NeedUseCount"), needCost.ToString());
            }
            else
            {
                if (ObserveInfo.totalKitUseTime >= needCost)
                {
                    Open.Hide();
                    return;
                }
                // Same minutes-and-seconds format as above: 60 becomes 1:00.
                Open.Show(LocalizeTextDataModel.instance.GetText("CreatureInfoKit_NeedUseTime"), string.Format("{0}:{1:D2}", needCost / 60, needCost % 60));
            }
        }
    }
}
