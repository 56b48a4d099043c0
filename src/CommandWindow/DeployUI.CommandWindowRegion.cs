/*
 * Fills the command window's info panels for a selected unit, revealing more as the player learns
 * about it. The base region only writes the unit's name. The kit region shows total use count or
 * use time and the observation level. It reveals name, risk level and portrait once that total
 * reaches the first region's observe cost, and shows placeholders before then. The suppress region
 * works in two passes on each call. The first routes by model and script type to fill code, name,
 * risk and attack types. The second fills the four resistance rows, and CalculateMultipleType
 * merges several defense entries into one display.
 */
using System;
using System.Collections.Generic;
using Spine;
using UnityEngine;
using UnityEngine.Serialization;
using UnityEngine.UI;
using Assets.Scripts.UI.Utils;

namespace CommandWindow
{
    [System.Serializable]
    public class CommandWindowRegion
    {
        public GameObject ActiveControl;
        public Image TargetImage;
        public Text TargetName;

        /// <summary>
        /// Writes only the unit name; subclasses override this and may replace or skip it.
        /// </summary>
        public virtual void SetData(UnitModel target)
        {
            TargetName.text = target.GetUnitName();
        }
    }

    [System.Serializable]
    public class KitCreatureRegion: CommandWindowRegion
    {
        /// <summary>
        /// NonSerialized keeps the model reference out of Unity's serialized inspector data; it is
        /// set again on every valid SetData call.
        /// </summary>
        [NonSerialized]
        private CreatureModel _currentModel;

        public Text CodeNo, RiskLevel;
        public Text UseCountTitleText, UseCountText;
        public Text ObserveLevelText;
        public Image ObserveLevelZeroImage;

        public CreatureModel CurrentModel { get { return _currentModel; } }

        /// <summary>
        /// Shown as the risk level text while the kit's reveal threshold has not been reached.
        /// </summary>
        private static string unknown = "?";
        private static string unknown_Text = "Unknown";

        public override void SetData(UnitModel target)
        {
            // A target that is not a creature logs an error and leaves every text and image from
            // the previous call unchanged.
            if (!(target is CreatureModel))
            {
                Debug.LogError("Should be creatureModel");
                return;
            }
            CreatureModel model = target as CreatureModel;
            CreatureKitType kitType = model.metaInfo.creatureKitType;
            // Channel and equip kits show accumulated time as minutes:seconds; for example 125.7
            // is cast to 125 and shown as 2:05. One-shot kits show a plain count. Any other kit
            // type leaves both use-count texts as they were.
            switch (kitType)
            {
                case CreatureKitType.CHANNEL:
                case CreatureKitType.EQUIP:
                    UseCountTitleText.text = LocalizeTextDataModel.instance.GetText("CreatureInfoKit_CumlativeUseTime");
                    UseCountText.text = string.Format("{0}:{1:D2}", (int)model.observeInfo.totalKitUseTime / 60, (int)model.observeInfo.totalKitUseTime % 60);
                    break;
                case CreatureKitType.ONESHOT:
                    UseCountTitleText.text = LocalizeTextDataModel.instance.GetText("CreatureInfoKit_CumlativeUseCount");
                    UseCountText.text = model.observeInfo.totalKitUseCount.ToString();
                    break;
            }
            // Level 0 shows an image instead of the numeral text. Every value outside 0 to 3,
            // including negative ones, falls to the default and shows IV.
            switch (model.GetObservationLevel())
            {
                case 0:
                    ObserveLevelZeroImage.gameObject.SetActive(true);
                    ObserveLevelText.gameObject.SetActive(false);
                    break;
                case 1:
                    ObserveLevelZeroImage.gameObject.SetActive(false);
                    ObserveLevelText.text = "I";
                    ObserveLevelText.gameObject.SetActive(true);
                    break;
                case 2:
                    ObserveLevelZeroImage.gameObject.SetActive(false);
                    ObserveLevelText.text = "II";
                    ObserveLevelText.gameObject.SetActive(true);
                    break;
                case 3:
                    ObserveLevelZeroImage.gameObject.SetActive(false);
                    ObserveLevelText.text = "III";
                    ObserveLevelText.gameObject.SetActive(true);
                    break;
                default:
                    ObserveLevelZeroImage.gameObject.SetActive(false);
                    ObserveLevelText.text = "IV";
                    ObserveLevelText.gameObject.SetActive(true);
                    break;
            }

            // Set only after the type check, so CurrentModel keeps the last valid creature when a
            // wrong target is passed.
            _currentModel = model;
            CodeNo.text = model.metaInfo.codeId;

            // The observe cost of the first region is the reveal threshold. It is compared with
            // the use count for one-shot kits and with the use time for the other kit types. For
            // example, with a cost of 3, a count of 2 shows placeholders and a count of 3 reveals
            // the data.
            int cost = model.observeInfo.GetObserveCost(CreatureModel.regionName[0]);
            if (model.metaInfo.creatureKitType == CreatureKitType.ONESHOT)
            {
                if (model.observeInfo.totalKitUseCount >= cost)
                {
                    //target name
                    TargetName.text = model.GetUnitName();
                    // The text comes from the forced risk string, while the colour is looked up
                    // from GetRiskLevel.
                    RiskLevel.text = model.metaInfo.riskLevelForce;
                    TargetImage.sprite = Add_On.GetPortrait(model.metaInfo.portraitSrcForcely);
                    //Risk Level Text Color Code
                    RiskLevel.color = DeployUI.GetCreatureRiskLevelColor(model.metaInfo.GetRiskLevel());
                    // Returning here skips the placeholder block at the end of the method.
                    return;

                }
            }
            else
            {
                if (model.observeInfo.totalKitUseTime >= cost)
                {
                    //target name
                    TargetName.text = model.GetUnitName();
                    RiskLevel.text = model.metaInfo.riskLevelForce;
                    TargetImage.sprite = Add_On.GetPortrait(model.metaInfo.portraitSrcForcely);
                    //Risk Level Text Color Code
                    RiskLevel.color = DeployUI.GetCreatureRiskLevelColor(model.metaInfo.GetRiskLevel());
                    return;
                }
            }
            // Below the threshold, the code id stands in for the name, the risk level shows "?" in
            // the first deploy colour, and the NoData sprite is loaded from Resources.
            TargetName.text = model.metaInfo.codeId;
            RiskLevel.text = unknown;
            RiskLevel.color = DeployUI.instance.DeployColorSet[0];
            TargetImage.sprite = Resources.Load<Sprite>("Sprites/Unit/creature/NoData");
        }
    }

    [System.Serializable]
    public class CreatureSuppressRegion : CommandWindowRegion
    {
        [NonSerialized]
        private CreatureModel _currentModel;

        const string Unknown = "Unknown";
        const string unk = "?";

        public Text CodeNo, Name, RiskLevel;
        public Image Portrait;

        public Text[] DefenseType;
        public Text[] DefenseFactor;
        public GameObject[] RWBPAttackType;

        public CreatureModel CurrentModel { get { return _currentModel; } }

        public override void SetData(UnitModel target)
        {
            if (!(target is CreatureModel))
            {
                Debug.LogError("Should be Creature");
                return;
            }
            // Every attack-type indicator is cleared and the first one is enabled as the default
            // state; later branches enable the creature's own types.
            foreach(GameObject obj in RWBPAttackType)
            {
                obj.SetActive(false);
            }
            RWBPAttackType[0].SetActive(true);

            CreatureModel model = target as CreatureModel;
            _currentModel = model;
            // BossBird scripts bypass both the apostle check and ordeal routing. Ordeal models are
            // handed to SetOrdealData and return, so neither pass below applies to them.
            if (!(model.script is BossBird))
            {
                if (target is ChildCreatureModel) 
                {
                    ChildCreatureModel childModel = target as ChildCreatureModel;
                    if (childModel.script is WhiteNightSpace.DeathAngelApostle)
                    {
                        model = childModel;
                    }
                }
                else if (target is OrdealCreatureModel)
                {
                    SetOrdealData(target as OrdealCreatureModel);
                    return;
                }
            }

            // Apostles show live defense values, use the script name as both code and name, and
            // show Unknown in the window colour. The return skips the attack-type and resistance
            // passes.
            if (model.script is WhiteNightSpace.DeathAngelApostle)
            {
                DefenseInfo defenseInfo = model.defense;
                UIUtil.DefenseSetOnlyText(defenseInfo, DefenseType);
                UIUtil.DefenseSetFactor(defenseInfo, DefenseFactor, true);
                CodeNo.text = model.script.GetName();
                Name.text = model.script.GetName();
                RiskLevel.text = Unknown;
                RiskLevel.color = CommandWindow.CurrentWindow.imageColor;
                Portrait.sprite = Add_On.GetPortrait(model.metaInfo._tempPortrait);
                return;
            }
            else if (model is ChildCreatureModel && !(model.script is BossBird) && !(model.script is WhiteNightSpace.DeathAngelApostle))
            {
                ChildCreatureModel childModel = model as ChildCreatureModel;
                CreatureModel master = childModel.parent;
                CodeNo.text = childModel.childMetaInfo.data.codeId;
                Name.text = model.script.GetName();
                RiskLevel.text = model.script.GetRiskLevel();
                RiskLevel.color = UIColorManager.instance.GetRiskColor(
                    CreatureTypeInfo.GetRiskLevelStringToEnum(model.script.GetRiskLevel())
                    );
                Portrait.sprite = Add_On.GetPortrait(master.metaInfo.portraitSrc); ;
                for (int i = 0, c = RWBPAttackType.Length; i < c; i++)
                    RWBPAttackType[i].SetActive(false);
                RWBPAttackType[(int)childModel.childMetaInfo.GetAttackType()].SetActive(true);
            }
            else if (model.observeInfo.GetObserveState(CreatureModel.regionName[0]))
            {
                CodeNo.text = model.metaInfo.codeId;
                Name.text = model.script.GetName();
                RiskLevel.text = model.metaInfo.riskLevelForce;
                RiskLevel.color = UIColorManager.instance.GetRiskColor(model.metaInfo.GetRiskLevel());
                Portrait.sprite = Add_On.GetPortrait(model.metaInfo.portraitSrc);
                foreach (var item in model.metaInfo.creatureSpecialDamageTable.GetList())
                {
                    RWBPAttackType[(int)item.type].SetActive(true);
                    // activeInHierarchy also depends on parent objects, so index 0 is hidden here
                    // only while the panel itself is active.
                    if(RWBPAttackType[0].activeInHierarchy)
                        RWBPAttackType[0].SetActive(false);
                }
            }
            else
            {
                // An unobserved creature shows its code id as both code and name, Unknown risk in
                // the window colour, and the NoData portrait.
                CodeNo.text = model.metaInfo.codeId;
                Name.text = model.metaInfo.codeId;
                RiskLevel.text = Unknown;
                RiskLevel.color = CommandWindow.CurrentWindow.imageColor;
                Portrait.sprite = Resources.Load<Sprite>("Sprites/Unit/creature/NoData");
            }
            //if boss
            if (model.script is GeburahCoreScript || model.script is BinahCoreScript)
            {
                DefenseInfo defenseInfo = model.defense;
                UIUtil.DefenseSetOnlyText(defenseInfo, DefenseType);
                UIUtil.DefenseSetFactor(defenseInfo, DefenseFactor, true);

                CodeNo.text = model.script.GetName();
                Portrait.sprite = Resources.Load<Sprite>("Sprites/Unit/creature/NoData");
            }
            else if (model is ChildCreatureModel && !(model.script is BossBird) && !(model.script is WhiteNightSpace.DeathAngelApostle))
            {
                List<DefenseInfo> infos = model.metaInfo.defenseTable.GetDefenseInfoList();
                // A single defense entry is shown directly; several entries are merged column by
                // column.
                if (infos.Count == 1)
                {
                    UIUtil.DefenseSetOnlyText(model.metaInfo.defenseTable.GetDefenseInfo(), DefenseType);
                    UIUtil.DefenseSetFactor(model.metaInfo.defenseTable.GetDefenseInfo(), DefenseFactor, true);
                }
                else
                {
                    CalculateMultipleType(infos);
                }
            }
            else if (model.observeInfo.GetObserveState("defense"))
            {
                List<DefenseInfo> infos = model.metaInfo.defenseTable.GetDefenseInfoList();
                if (infos.Count == 1)
                {
                    UIUtil.DefenseSetOnlyText(model.metaInfo.defenseTable.GetDefenseInfo(), DefenseType);
                    UIUtil.DefenseSetFactor(model.metaInfo.defenseTable.GetDefenseInfo(), DefenseFactor, true);
                }
                else
                {
                    CalculateMultipleType(infos);
                }
            }
            else
            {
                // All four rows fall back to NotSpecific with "?"; both arrays are assumed to hold
                // at least four entries.
                for (int i = 0; i < 4; i++)
                {
                    string dmgType = LocalizeTextDataModel.instance.GetText("DefenseType_NotSpecific");
                    DefenseType[i].text = dmgType;
                    DefenseFactor[i].text = unk;
                }
            }
        }

        /// <summary>
        /// Shows ordeal data from the ordeal base. The risk enum is upper-cased for the text and
        /// used for the colour. Defense comes from the live model, with no observation gating.
        /// </summary>
        void SetOrdealData(OrdealCreatureModel ordeal)
        {
            CodeNo.text = ordeal.OrdealBase.OrdealNameText(ordeal);
            Name.text = ordeal.OrdealBase.OrdealTypeText;
            RiskLevel.text = ordeal.OrdealBase.GetRiskLevel(ordeal).ToString().ToUpper();
            RiskLevel.color = UIColorManager.instance.GetRiskColor(ordeal.OrdealBase.GetRiskLevel(ordeal));
            Portrait.sprite = Resources.Load<Sprite>("Sprites/Unit/creature/NoData");
            UIUtil.DefenseSetOnlyText(ordeal.defense, DefenseType);
            UIUtil.DefenseSetFactor(ordeal.defense, DefenseFactor, true);
            // If the special damage table chain throws a NullReferenceException, the error is
            // logged and the indicators are reset to the default with only index 0 on.
            try
            {
                foreach (var item in ordeal.metaInfo.creatureSpecialDamageTable.GetList())
                {
                    RWBPAttackType[(int)item.type].SetActive(true);
                    if (RWBPAttackType[0].activeInHierarchy)
                        RWBPAttackType[0].SetActive(false);
                }
            }
            catch(NullReferenceException e)
            {
                Debug.LogError(e);
                foreach (GameObject item in RWBPAttackType)
                {
                    item.SetActive(false);
                }
                RWBPAttackType[0].SetActive(true);
            }            
        }

        /// <summary>
        /// For each of R, W, B and P, checks whether every defense entry falls in the same defense
        /// type. If they agree, that type is shown with a factor; if they differ, NotSpecific is
        /// shown with "?". For example, R types 2 and 2 show type 2, while W types 1 and 3 show
        /// NotSpecific.
        /// </summary>
        void CalculateMultipleType(List<DefenseInfo> list)
        {
            // -1 for init
            int[] resultTypes = new int[] { -1, -1, -1, -1 };
            int[] debugArray = new int[4];
            float[] tempArray = new float[4];
            for (int i = 0; i < list.Count; i++)
            {
                DefenseInfo info = list[i];
                int[] tempTypes = new int[4];
                tempTypes[0] = (int)info.GetDefenseType(info.R);
                tempTypes[1] = (int)info.GetDefenseType(info.W);
                tempTypes[2] = (int)info.GetDefenseType(info.B);
                tempTypes[3] = (int)info.GetDefenseType(info.P);

                // tempArray is overwritten on every entry, so the factor shown for an agreeing
                // column is the last entry's value.
                tempArray[0] = info.R;
                tempArray[1] = info.W;
                tempArray[2] = info.B;
                tempArray[3] = info.P;
                for (int j = 0; j < 4; j++)
                {
                    // Once a column is marked -1 it stays -1, because later matching entries never
                    // write debugArray again.
                    if (resultTypes[j] == -1) debugArray[j] = resultTypes[j] = tempTypes[j];
                    else if (resultTypes[j] != tempTypes[j]) debugArray[j] = -1;
                }
            }

            for (int i = 0; i < 4; i++)
            {
                string dmgType = string.Empty;
                string defFactor = unk;
                if (debugArray[i] == -1)
                {
                    dmgType = LocalizeTextDataModel.instance.GetText("DefenseType_NotSpecific");
                }
                else
                {
                    dmgType = EnumTextConverter.GetDefenseType((DefenseInfo.Type)debugArray[i]);
                    // The factor gets one decimal place in brackets; for example 2 becomes
                    // "(2.0)".
                    defFactor = string.Format("({0:0.0})", tempArray[i]);
                }
                DefenseType[i].text = dmgType;
                DefenseFactor[i].text = defFactor;
            }
        }
    }
}
