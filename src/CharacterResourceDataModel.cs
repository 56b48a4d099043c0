/*
 * Maps the character keys used by story scripts to display resources: a standing-art prefab path,
 * a portrait sprite path, a localization key for the name, and a dialogue colour. The private
 * constructor builds the whole table once, when the lazily created singleton is first read, and
 * nothing changes it afterwards. Each getter does one dictionary probe and then loads an asset,
 * localizes the name or returns the colour. Unknown keys give null, except in GetColor, which
 * returns a fixed fallback colour. GetSefiraPortrait turns a Sefira enum into a key through
 * SefiraManager, and switches to that key plus "Robot" once MissionManager reports the Sefira's
 * boss mission as finished.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class CharacterResourceDataModel
{
    /// <summary>
    /// Only the constructors write these fields, so an entry never changes after the table is
    /// built. Several keys can share one instance, and those keys then return identical data.
    /// </summary>
    private class CharacterResourceInfo
    {
        /// <summary>
        /// GetSpine appends spineSrc to "StandingCGs/", and the portrait getters append portraitSrc
        /// to "Sprites/Story/Portrait/". Both values are therefore paths relative to those folders,
        /// not full resource paths.
        /// </summary>
        public string spineSrc;
        public string portraitSrc;

        public string afterSpineSrc;
        public string afterPortraitSrc;

        /// <summary>
        /// This is a localization key, not display text. GetName passes it to LocalizeTextDataModel
        /// to get the string that is shown.
        /// </summary>
        public string name;
        public Color color;
        /// <summary>
        /// Every table entry uses this overload, so the after* fields stay null for all of them.
        /// </summary>
        public CharacterResourceInfo(string spine, string portrait, string name, Color c)
        {
            this.spineSrc = spine;
            this.portraitSrc = portrait;
            this.name = name;
            this.color = c;
        }
        public CharacterResourceInfo(string spine, string afterSpine, string portrait, string afterPortrait, string name, Color c)
        {
            this.spineSrc = spine;
            this.afterSpineSrc = afterSpine;
            this.portraitSrc = portrait;
            this.afterPortraitSrc = afterPortrait;
            this.name = name;
            this.color = c;
        }
    }

    private static CharacterResourceDataModel _instance;
    /// <summary>
    /// Lookups need the exact character string. The default string comparer is ordinal and
    /// case-sensitive, so each alternate spelling is stored as a separate key that points at the
    /// same entry.
    /// </summary>
    private Dictionary<string, CharacterResourceInfo> _dic;

    /// <summary>
    /// Dictionary.Add throws ArgumentException on a repeated key. If an entry reuses an existing
    /// key, the first read of instance throws, _instance stays null, and every later read runs the
    /// constructor again and throws again.
    /// </summary>
    private CharacterResourceDataModel()
    {
        _dic = new Dictionary<string, CharacterResourceInfo>();
        CharacterResourceInfo temp = null;
        _dic.Add("Angela", new CharacterResourceInfo("CharSprites/Angela", "AngelaPortrait", "angela_name", new Color(0.5019608f, 0.8f, 1)));
        _dic.Add("B", new CharacterResourceInfo("BChar", "BPortrait", "b_name", Color.white));
        _dic.Add("A", new CharacterResourceInfo("", "", "a_name", new Color(0.9882353f, 0.2313726f, 0.2235294f)));
        _dic.Add("No", new CharacterResourceInfo("", "", "", new Color(0, 0, 0)));
        _dic.Add("B_shadow", new CharacterResourceInfo("CharSprites/BShadow", "", "b_name", Color.white));
        _dic.Add("C_shadow", new CharacterResourceInfo("CharSprites/CShadow", "", "c_name", new Color(0.5019608f, 0.8f, 1)));
        _dic.Add("M_shadow", new CharacterResourceInfo("CharSprites/MShadow", "", "m_name", new Color(0.8470588f, 0.8352941f, 0.3372549f)));
        _dic.Add("M_shadow2", new CharacterResourceInfo("CharSprites/MShadow2", "", "m_name", new Color(0.8470588f, 0.8352941f, 0.3372549f)));
        _dic.Add("M_shadow3", new CharacterResourceInfo("CharSprites/MShadow3", "", "m_name", new Color(0.8470588f, 0.8352941f, 0.3372549f)));
        _dic.Add("X", new CharacterResourceInfo("", "", "x_name", new Color(0.9882353f, 0.2313726f, 0.2235294f)));
        // One object is registered under both spellings, so "Malkuth" and "Malkut" return the same
        // sprite paths, name key and colour. The other temp-based pairs below follow the same
        // pattern.
        temp = new CharacterResourceInfo("CharSprites/Malkuth", "MalkuthPortrait", "malkuth_name", new Color(0.8470588f, 0.8352941f, 0.3372549f));
        _dic.Add("Malkuth", temp);
        _dic.Add("Malkut", temp);
        temp = new CharacterResourceInfo("CharSprites/MalkuthRobot", "MalkuthRobotPortrait", "malkuthRobot_name", new Color(0.8470588f, 0.8352941f, 0.3372549f));
        _dic.Add("MalkutRobot", temp);
        _dic.Add("MalkuthRobot", temp);
        // Past and shadow variants have their own standing art but often reuse the base portrait
        // and colour. For those keys, GetPortrait and GetColor return the same result as for the
        // base key.
        _dic.Add("MalkuthPast", new CharacterResourceInfo("CharSprites/MalkuthPast", "MalkuthPortrait", "malkuth_name", new Color(0.8470588f, 0.8352941f, 0.3372549f)));
        temp = new CharacterResourceInfo("CharSprites/MalkuthRobot_right", "MalkuthRobotPortrait", "malkuthRobot_name", new Color(0.8470588f, 0.8352941f, 0.3372549f));
        _dic.Add("MalkutRobot_right", temp);
        _dic.Add("MalkuthRobot_right", temp);
        _dic.Add("Yesod", new CharacterResourceInfo("CharSprites/Yessod", "YesodPortrait", "yesod_name", new Color(0.5215687f, 0.4666667f, 0.5529412f)));
        _dic.Add("YesodShadow", new CharacterResourceInfo("CharSprites/y_Shadow", "YesodPortrait", "yesodPast_name", new Color(0.5215687f, 0.4666667f, 0.5529412f)));
        _dic.Add("YessodVomit", new CharacterResourceInfo("CharSprites/YessodVomit", "YesodPortrait", "yesodVomit_name", new Color(0.5215687f, 0.4666667f, 0.5529412f)));
        _dic.Add("YesodPast", new CharacterResourceInfo("CharSprites/YessodPast", "YesodPortrait", "yesodPast_name", new Color(0.5215687f, 0.4666667f, 0.5529412f)));
        _dic.Add("YesodRobot", new CharacterResourceInfo("CharSprites/YesodRobot", "YesodRobotPortrait", "yesodRobot_name", new Color(0.5215687f, 0.4666667f, 0.5529412f)));
        _dic.Add("Netzach", new CharacterResourceInfo("CharSprites/Netzach", "NetzachPortrait", "netzach_name", new Color(0.4117647f, 0.6431373f, 0.282353f)));
        _dic.Add("NetzachPast", new CharacterResourceInfo("CharSprites/NetzachPast", "NetzachPortrait", "netzachPast_name", new Color(0.4117647f, 0.6431373f, 0.282353f)));
        _dic.Add("NetzachRobot", new CharacterResourceInfo("CharSprites/NetzachRobot", "NetzachRobotPortrait", "netzachRobot_name", new Color(0.4117647f, 0.6431373f, 0.282353f)));
        _dic.Add("Hod", new CharacterResourceInfo("CharSprites/Hod", "HodPortrait", "hod_name", new Color(0.8549019f, 0.4980392f, 0.1843137f)));
        _dic.Add("HodShadow", new CharacterResourceInfo("CharSprites/h_Shadow", "HodPortrait", "hodPast_name", new Color(0.8549019f, 0.4980392f, 0.1843137f)));
        _dic.Add("HodPast", new CharacterResourceInfo("CharSprites/HodPast", "HodPortrait", "hodPast_name", new Color(0.8549019f, 0.4980392f, 0.1843137f)));
        _dic.Add("HodPast2", new CharacterResourceInfo("CharSprites/HodPast2", "HodPortrait", "hodPast_name", new Color(0.8549019f, 0.4980392f, 0.1843137f)));
        _dic.Add("HodRobot", new CharacterResourceInfo("CharSprites/HodRobot", "HodRobotPortrait", "hod_name", new Color(0.8549019f, 0.4980392f, 0.1843137f)));
        temp = new CharacterResourceInfo("CharSprites/Gebura", "GeburahPortrait", "gebura_name", new Color(0.827451f, 0.08627451f, 0.1019608f));
        _dic.Add("Gebura", temp);
        _dic.Add("Geburah", temp);
        _dic.Add("GeburahPast", new CharacterResourceInfo("CharSprites/GeburaPast", "GeburaPastPortrait", "geburaPast_name", new Color(0.827451f, 0.08627451f, 0.1019608f)));
        temp = new CharacterResourceInfo("CharSprites/GeburahRobot", "GeburahRobotPortrait", "gebura_name", new Color(0.827451f, 0.08627451f, 0.1019608f));
        _dic.Add("GeburaRobot", temp);
        _dic.Add("GeburahRobot", new CharacterResourceInfo("CharSprites/GeburahRobot", "GeburahRobotPortrait", "gebura_name", new Color(0.827451f, 0.08627451f, 0.1019608f)));
        _dic.Add("Chesed", new CharacterResourceInfo("CharSprites/Chesed", "ChesedPortrait", "chesed_name", new Color(0.2705882f, 0.4352941f, 1)));
        _dic.Add("ChesedShadow", new CharacterResourceInfo("CharSprites/chesed_Shadow", "ChesedPortrait", "chesedPastPast_name", new Color(0.2705882f, 0.4352941f, 1)));
        _dic.Add("ChesedRobot", new CharacterResourceInfo("CharSprites/ChesedRobot", "ChesedRobotPortrait", "chesed_name", new Color(0.2705882f, 0.4352941f, 1)));
        _dic.Add("ChesedPast", new CharacterResourceInfo("CharSprites/ChesedPast", "ChesedPastPortrait", "chesedPast_name", new Color(0.2705882f, 0.4352941f, 1)));
        _dic.Add("ChesedPastPast", new CharacterResourceInfo("CharSprites/ChesedPastPast", "ChesedPastPastPortrait", "chesedPastPast_name", new Color(0.2705882f, 0.4352941f, 1)));
        // GetSefiraPortrait uses "Tiphereths" for TIPERERTH1 by default. "TipherethsRobot" further
        // down is its counterpart after the boss mission, reached by appending "Robot".
        _dic.Add("Tiphereths", new CharacterResourceInfo("CharSprites/Tiphereths", "TipherethsPortrait", "tiphereth_a_name", new Color(1f, 0.772549f, 0.04313726f)));
        _dic.Add("Tiphereth_a", new CharacterResourceInfo("CharSprites/Tiphereth_a", "TipherethAPortrait", "tiphereth_a_name", new Color(1f, 0.772549f, 0.04313726f)));
        _dic.Add("Tiphereth1", new CharacterResourceInfo("CharSprites/Tiphereth_a", "TipherethAPortrait", "tiphereth_a_name", new Color(1f, 0.772549f, 0.04313726f)));
        _dic.Add("Tiphereth1Past", new CharacterResourceInfo("CharSprites/Tiphereth_aPast", "TipherethAPastPortrait", "tiphereth_aPast_name", new Color(1f, 0.772549f, 0.04313726f)));
        _dic.Add("Tiphereth_b", new CharacterResourceInfo("CharSprites/Tiphereth_b", "TipherethBPortrait", "tiphereth_b_name", new Color(1f, 0.772549f, 0.04313726f)));
        _dic.Add("Tiphereth2", new CharacterResourceInfo("CharSprites/Tiphereth_b", "TipherethBPortrait", "tiphereth_b_name", new Color(1f, 0.772549f, 0.04313726f)));
        _dic.Add("Tiphereth2Past", new CharacterResourceInfo("CharSprites/Tiphereth_bPast", "TipherethBPastPortrait", "tiphereth_bPast_name", new Color(1f, 0.772549f, 0.04313726f)));
        _dic.Add("Tiphereth1Robot", new CharacterResourceInfo("CharSprites/TipherethRobot_a", "TipherethARobotPortrait", "tipherethRobot_a_name", new Color(1f, 0.772549f, 0.04313726f)));
        _dic.Add("TipherethRobot_a", new CharacterResourceInfo("CharSprites/TipherethRobot_a", "TipherethARobotPortrait", "tipherethRobot_a_name", new Color(1f, 0.772549f, 0.04313726f)));
        _dic.Add("TipherethARobot", new CharacterResourceInfo("CharSprites/TipherethRobot_a", "TipherethARobotPortrait", "tipherethRobot_a_name", new Color(1f, 0.772549f, 0.04313726f)));
        _dic.Add("TipherethRobot_a_Angry", new CharacterResourceInfo("CharSprites/TipherethRobot_a_Angry", "TipherethRobot_aPortrait", "tipherethRobot_a_name", new Color(1f, 0.772549f, 0.04313726f)));
        _dic.Add("Tiphereth2Robot", new CharacterResourceInfo("CharSprites/TipherethRobot_b", "TipherethBRobotPortrait", "tipherethRobot_b_name", new Color(1f, 0.772549f, 0.04313726f)));
        _dic.Add("TipherethRobot_b", new CharacterResourceInfo("CharSprites/TipherethRobot_b", "TipherethBRobotPortrait", "tipherethRobot_b_name", new Color(1f, 0.772549f, 0.04313726f)));
        _dic.Add("TipherethBRobot", new CharacterResourceInfo("CharSprites/TipherethRobot_b", "TipherethBRobotPortrait", "tipherethRobot_b_name", new Color(1f, 0.772549f, 0.04313726f)));
        _dic.Add("TipherethsRobot", new CharacterResourceInfo("CharSprites/TipherethsRobot", "TipherethsRobotPortrait", "tipherethRobot_a_name", new Color(1f, 0.772549f, 0.04313726f)));
        _dic.Add("Rabbit", new CharacterResourceInfo("CharSprites/Rabbit", "RabbitPortrait", "rabbit_name", new Color(1f, 0.4078431f, 0.01176471f)));
        _dic.Add("RabbitHalmet", new CharacterResourceInfo("CharSprites/RabbitHalmet", "RabbitPortrait", "rabbitUnknown_name", new Color(1f, 0.4078431f, 0.01176471f)));
        temp = new CharacterResourceInfo("CharSprites/Chokmah", "ChokmahPortrait", "hokma_name", new Color(0.3764706f, 0.3764706f, 0.3764706f));
        _dic.Add("Chokmah", temp);
        _dic.Add("Chokhmah", temp);
        temp = new CharacterResourceInfo("CharSprites/ChokmahPast", "ChokmahPastPortrait", "hokmaPast_name", new Color(0.3764706f, 0.3764706f, 0.3764706f));
        _dic.Add("ChokmahPast", temp);
        _dic.Add("ChokhmahPast", temp);
        temp = new CharacterResourceInfo("CharSprites/Chokmah_Clock", "ChokmahPortrait", "hokma_name", new Color(0.3764706f, 0.3764706f, 0.3764706f));
        _dic.Add("ChokmahClock", temp);
        _dic.Add("ChokhmahClock", temp);
        temp = new CharacterResourceInfo("CharSprites/ChokmahRobot", "ChokmahRobotPortrait", "hokma_name", new Color(0.3764706f, 0.3764706f, 0.3764706f));
        _dic.Add("ChokmahRobot", temp);
        _dic.Add("ChokhmahRobot", temp);
        _dic.Add("Binah", new CharacterResourceInfo("CharSprites/Binah", "BinahPortrait", "binah_name", new Color(0.1803922f, 0.1803922f, 0.1803922f)));
        _dic.Add("BinahRobot", new CharacterResourceInfo("CharSprites/BinahRobot", "BinahRobotPortrait", "binah_name", new Color(0.1803922f, 0.1803922f, 0.1803922f)));
        _dic.Add("BinahShadow", new CharacterResourceInfo("CharSprites/BinahShadow", "BinahShadowPortrait", "binahShadow_name", new Color(0.1803922f, 0.1803922f, 0.1803922f)));
        _dic.Add("Abel", new CharacterResourceInfo("CharSprites/Abel", "AbelPortrait", "abel_name", new Color(0.9882353f, 0.2313726f, 0.2235294f)));
        _dic.Add("Abram", new CharacterResourceInfo("CharSprites/Abram", "AbramPortrait", "abram_name", new Color(0.9882353f, 0.2313726f, 0.2235294f)));
        _dic.Add("Adam", new CharacterResourceInfo("CharSprites/Adam", "AdamPortrait", "adam_name", new Color(0.9882353f, 0.2313726f, 0.2235294f)));
        _dic.Add("Ayin", new CharacterResourceInfo("CharSprites/Ayin", "AyinPortrait", "ayin_name", new Color(0.9882353f, 0.2313726f, 0.2235294f)));
        // Kether shares Ayin's art and name key, and only the colour differs. GetColor is the only
        // getter that tells these two keys apart.
        _dic.Add("Kether", new CharacterResourceInfo("CharSprites/Ayin", "AyinPortrait", "ayin_name", new Color(0.9882353f, 0.9882353f, 0.9882353f)));
        _dic.Add("Carmen", new CharacterResourceInfo("CharSprites/carmen", "", "c_name", new Color(0.5019608f, 0.8f, 1)));
        _dic.Add("Fastforward", new CharacterResourceInfo("CharSprites/fastforward", "", "c_name", new Color(0.5019608f, 0.8f, 1)));
        // Every getter returns the same result for Dummy as for Angela, even though Dummy is a
        // separate object.
        _dic.Add("Dummy", new CharacterResourceInfo("CharSprites/Angela", "AngelaPortrait", "angela_name", new Color(0.5019608f, 0.8f, 1)));
    }

    /// <summary>
    /// The first read builds the table; every later read returns that same object.
    /// </summary>
    public static CharacterResourceDataModel instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new CharacterResourceDataModel();
            }
            return _instance;
        }
    }


    /// <summary>
    /// An unknown key returns null. For a known key the method returns whatever Resources.Load
    /// gives, which is also null when no sprite exists at the composed path. Example: "Hod" loads
    /// "Sprites/Story/Portrait/HodPortrait".
    /// </summary>
    public Sprite GetPortrait(string character)
    {
        CharacterResourceInfo info;
        if (_dic.TryGetValue(character, out info))
        {
            return Resources.Load<Sprite>("Sprites/Story/Portrait/" + info.portraitSrc);
        }
        return null;
    }

    /// <summary>
    /// Picks between a Sefira's normal portrait and its robot portrait. The key starts as the
    /// Sefira's name, and with tipherethException left true, TIPERERTH1 uses the shared
    /// "Tiphereths" key instead. Once the boss mission is finished, only key + "Robot" is tried,
    /// with no fallback to the plain key, so a name without a Robot entry gives null. Example:
    /// TIPERERTH1 after its boss mission resolves to "TipherethsRobot" and loads
    /// "TipherethsRobotPortrait".
    /// </summary>
    public Sprite GetSefiraPortrait(SefiraEnum sefiraEnum, bool tipherethException = true)
    {
        // If SefiraManager returns no Sefira, the method returns null before any key is built.
        Sefira sefira = SefiraManager.instance.GetSefira(sefiraEnum);
        if (sefira == null)
            return null;

        string spriteName = sefira.name;
        if (tipherethException && sefiraEnum == SefiraEnum.TIPERERTH1)
        {
            spriteName = "Tiphereths";
        }

        CharacterResourceInfo info;

        // MissionManager is asked on every call, so the portrait switches as soon as the mission
        // is recorded as finished, without rebuilding the table.
        if (MissionManager.instance.ExistsFinishedBossMission(sefiraEnum))
        {
            if (_dic.TryGetValue(spriteName + "Robot", out info))
            {
                return Resources.Load<Sprite>("Sprites/Story/Portrait/" + info.portraitSrc);
            }
        }
        else
        {
            if (_dic.TryGetValue(spriteName, out info))
            {
                return Resources.Load<Sprite>("Sprites/Story/Portrait/" + info.portraitSrc);
            }
        }


        return null;
    }

    /// <summary>
    /// An unknown key returns null. Otherwise the method returns LocalizeTextDataModel's text for
    /// the entry's name key, so entries that share a key, such as YesodShadow and YesodPast with
    /// "yesodPast_name", show the same name.
    /// </summary>
    public string GetName(string character)
    {
        CharacterResourceInfo info;
        if (_dic.TryGetValue(character, out info))
        {
            return LocalizeTextDataModel.instance.GetText(info.name);
        }
        return null;
    }

    /// <summary>
    /// Loads the standing-art prefab at "StandingCGs/" plus spineSrc through Prefab.LoadPrefab. An
    /// unknown key returns null without making that call.
    /// </summary>
    public GameObject GetSpine(string character)
    {
        CharacterResourceInfo info;
        if (_dic.TryGetValue(character, out info))
        {
            return Prefab.LoadPrefab("StandingCGs/" + info.spineSrc);
        }
        return null;
    }

    /// <summary>
    /// Unlike the other getters, this one never returns null, because Color is a value type.
    /// </summary>
    public Color GetColor(string character)
    {
        CharacterResourceInfo info;
        if (_dic.TryGetValue(character, out info))
        {
            return info.color;
        }
        // Unknown keys get this fixed fallback colour, with full alpha.
        return new Color(1, 1, 0.63529f, 1);
    }
}
