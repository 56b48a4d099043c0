/*
 * Lists animator controller and animation names as static strings. Also drives a colour swatch for
 * testing worker colours. Clicking the swatch with the left button sends its Image colour to the
 * setter as hair colour, and any other button sends it as eye colour.
 */
using System;
using Spine;
using Spine.Unity;
using UnityEngine;
using UnityEngine.UI;

namespace WorkerSpine
{
    /// <summary>
    /// The fields are static and not readonly, so any code can reassign them. What a caller gets is
    /// the string value, not the field name.
    /// </summary>
    public class AnimatorName
    {
        public static string AgentPanic = "AgentPanic";

        public static string GreedWeapon = "GreedWeapon";
        public static string HelperWeapon = "HelperWeapon";
        public static string LongBirdWeapon = "LongBirdWeapon";
        public static string SilentOrchestraWeapon = "SilentOrchestraWeapon";

        public static string RedShoesAgentCTRL = "RedShoesAgentCTRL";
        public static string WellcheersAgentCTRL = "WellcheersAgentCTRL";
        public static string SnowQueenAgentCTRL = "SnowQueenAgentCTRL";
        /// <summary>
        /// The field is named Dead but yields the CTRL string.
        /// </summary>
        public static string ViscusSnakeAgentDead = "ViscusSnakeAgentCTRL";
        public static string SingingMachineDieAgentCTRL = "SingingMachineDieAgentCTRL";
        public static string SingingMachineAttackerAgentCTRL = "SingingMachineAttackerAgentCTRL";
        public static string PlagueDoctorAgentCTRL = "PlagueDoctorAgentCTRL";
        public static string PinkCorpsAgentCTRL = "PinkCorpsAgentCTRL";
        public static string BlackCorpsAgentCTRL = "BlackCorpsAgentCTRL";
        public static string YggdrasilAgentCTRL = "YggdrasilAgentCTRL";
        public static string PianoAgentCTRL = "PianoAgentCTRL";

        /// <summary>
        /// Death animation names follow. The extra spaces only align the values.
        /// </summary>
        public static string BeautyBeastAgentDead    = "BeautyBeastAgentDead";
        public static string HappyTeddyAgentDead     = "HappyTeddyAgentDead";
        public static string LongBirdAgentDead       = "LongBirdAgentDead";
        public static string OrchestraAgentDead      = "OrchestraAgentDead";
        public static string RedShoesAgentDead       = "RedShoesAgentDead";
        public static string SpiderMomAgentDead      = "SpiderMomAgentDead";
        public static string SnowWhiteAgentDead      = "SnowWhiteAgentDead";
        public static string AlriuneAgentDead        = "AlriuneAgentDead";
        public static string MachineDawnAgentDead    = "MachineDawnAgentDead";
        public static string NamelessFetusAgentDead  = "NamelessFetusAgentDead";
        public static string ArmorCreatureDead       = "ArmorCreatureDead";
        public static string ButterflyAgentDead      = "ButterflyAgentDead";
        /// <summary>
        /// The field name lacks Agent, but the value includes it.
        /// </summary>
        public static string KnightOfDespairDead     = "KnightOfDespairAgentDead";
        public static string ScarecrowAgentDead      = "ScarecrowAgentDead";
        public static string FairyAgentDead          = "FairyAgentDead";
        public static string PorccuAgentDead         = "PorccuAgentDead";
        public static string BlueStarAgentDead       = "BlueStarAgentDead";
        public static string ProphecyOfSkinDead      = "ProphecyOfSkinDead";
        /// <summary>
        /// OtherWorldPortrait and OtherWorldPortraitDead below are two separate names.
        /// </summary>
        public static string OtherWorldPortrait      = "OtherWorldPortrait";
        public static string YoungPrinceAgentDead    = "YoungPrinceAgentDead";
        public static string TheresiaUse             = "TheresiaUse";
        public static string OtherWorldPortraitDead  = "OtherWorldPortraitDead";
        public static string HealthBraceletDead      = "HealthBraceletDead";
        public static string JusticeReceiverAgentDead= "JusticeReceiverAgentDead";
        public static string BigBirdAgentDead        = "BigBirdAgentDead";
        public static string SakuraAgentDead         = "SakuraAgentDead";
        public static string BakuAgentDead           = "BakuAgentDead";
        public static string FireBirdAgentDead       = "FireBirdAgentDead";
        public static string YggdrasilAgentDead      = "YggdrasilAgentDead";
        public static string SlimeGirlAgentDead      = "SlimeGirlAgentDead";
        public static string PianoAgentDead          = "PianoAgentDead";

    }
    /// <summary>
    /// Needs an Image on the same GameObject and a setter assigned in the inspector.
    /// </summary>
    public class WorkerColorTest : MonoBehaviour
    {
        /// <summary>
        /// Not serialized. Start fills it from this object's Image, so SetEvent relies on Start
        /// having run.
        /// </summary>
        [NonSerialized]
        public Image image;
        public WorkerSprite.WorkerSpriteSetter setter;

        public void Start()
        {
            image = GetComponent<Image>();
        }
        /// <summary>
        /// Takes the generic event data that an event callback passes and reads the pressed button
        /// from it as pointer data.
        /// </summary>
        public void SetEvent(UnityEngine.EventSystems.BaseEventData bData)
        {
            var data = bData as UnityEngine.EventSystems.PointerEventData;
            // A left click sets hair colour; right and middle clicks both set eye colour.
            if (data.button == UnityEngine.EventSystems.PointerEventData.InputButton.Left)
                setter.OnSetHair(image.color);
            else
                setter.OnSetEyeColor(image.color);
        }
    }
}
