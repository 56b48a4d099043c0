/*
 * Loads the game's static tables once at boot: texts and fonts first, then every type list and data
 * table, each from its file under Resources/xml read through AssetLoader.LoadExternalXML. Where a
 * loader of its own exists (texts, fonts, rabbit squads, tutorial texts, stories) that loader is
 * called; the other files are parsed here. Each table logs one line with the count read from its
 * file, and a table that fails logs the error without stopping the others. Credits load apart, on
 * demand, through LoadCreditData.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.IO;
using System.Xml;
using UnityEngine;
using Credit;

/// <summary>
/// A static class with no state of its own beyond the log tag. Every table is handed to its list or
/// manager singleton through that singleton's Init call, so running LoadStaticData a second time
/// reads every file again and calls each Init again.
/// </summary>
public static class GameStaticDataLoader
{
    /// <summary>
    /// Starts every line that LoadTable logs. ParseCreature writes the same text inline in its
    /// missing-equipment error, so changing it here does not change that line.
    /// </summary>
    private const string LogPrefix = "[StaticData] ";

    /// <summary>
    /// The tables run in this fixed sequence, and LoadTable catches each failure. A parsed table
    /// that throws before its Init call therefore leaves its singleton without that call, while
    /// every later table still runs. A later table that reads an earlier one then sees whatever the
    /// failed one left behind.
    /// </summary>
    public static void LoadStaticData()
    {
        // Texts come first: the story loader and the tables that resolve text keys need them.
        LoadTable("localize files", LoadLocalizeData);
        LoadTable("fonts", LoadFontData);
        // The tables from here to shields are parsed in this class. Rabbit squads, tutorial steps
        // and stories go back to loaders of their own.
        LoadTable("skills", LoadSkillData);
        LoadTable("map objects", LoadMapObjectData);
        LoadTable("stage rewards", LoadStageRewardData);
        LoadTable("stages", LoadStageData);
        LoadTable("research items", LoadResearchData);
        LoadTable("factions", LoadFactionData);
        LoadTable("missions", LoadMissionData);
        // Equipment has to load before creatures. Each creature's equipment elements are looked up
        // by id in EquipmentTypeList while the creature table is parsed.
        LoadTable("equipment", LoadEquipmentData);
        // Creature names, codex names, speech and narration are resolved through
        // LocalizeTextDataModel during parsing. This table therefore depends on both the texts and
        // the equipment loaded above it.
        LoadTable("creatures", LoadCreatureData);
        LoadTable("agent names", LoadAgentNameData);
        LoadTable("panic", LoadPanicData);
        // Message texts are resolved through LocalizeTextDataModel as they are read, so this table
        // also relies on the localize files loading first.
        LoadTable("sefira messages", LoadSefiraMessageData);
        LoadTable("hierarchy areas", LoadHierarchicalData);
        LoadTable("creature lyrics", LoadCreatureLyricsData);
        LoadTable("shields", LoadShieldData);
        LoadTable("rabbit squads", LoadRabbitData);
        LoadTable("sprite keys", LoadSpriteData);
        LoadTable("tutorial steps", LoadTutorialData);
        LoadTable("stories", LoadStoryData);
    }

    /// <summary>
    /// The credit table is kept out of LoadStaticData and loads only when this is called. Each call
    /// parses the file again and passes a new section list to CreditManager's Init.
    /// </summary>
    public static void LoadCreditData()
    {
        LoadTable("credit sections", LoadCredit);
    }

    /// <summary>
    /// Each loader returns the number of entries it found. That number is only written to the log
    /// and never checked, so a file that parses to no entries logs a count of 0 and raises no
    /// error.
    /// </summary>
    private static void LoadTable(string name, Func<int> loader)
    {
        // Catching every exception here is what lets the remaining tables load after one fails.
        // The logged text is the exception's ToString, which carries its type, message and stack
        // trace.
        try
        {
            int count = loader();
            Debug.Log(LogPrefix + name + ": " + count);
        }
        catch (Exception e)
        {
            Debug.LogError(LogPrefix + name + " failed: " + e);
        }
    }

    /// <summary>
    /// Read by the localize loader and by the tutorial table, which builds its file path from this
    /// code.
    /// </summary>
    private static string CurrentLanguage
    {
        get
        {
            // The boot may run before the game manager exists; English is the default language.
            if (GlobalGameManager.instance == null)
                return "en";
            // Asked again on each read, so the language in effect when a table loads is the one it
            // uses.
            return GlobalGameManager.instance.GetCurrentLanguage();
        }
    }

    /// <summary>
    /// The root element of a data file; a missing file throws, naming the file.
    /// </summary>
    private static XmlNode LoadRoot(string src, string rootName)
    {
        // A null document is treated as a missing file. The exception then passes through
        // LoadTable's catch, so the table is logged as failed with the file's path rather than
        // stopping the boot.
        XmlDocument doc = AssetLoader.LoadExternalXML(src);
        if (doc == null)
        {
            throw new FileNotFoundException("Cannot load xml/" + src);
        }
        // A bare name on the document matches only a root element of that exact name. A file whose
        // root element is named differently throws here even if its entries are well formed.
        XmlNode root = doc.SelectSingleNode(rootName);
        if (root == null)
        {
            throw new XmlException("xml/" + src + " has no " + rootName + " element");
        }
        return root;
    }

    #region Xml helpers
    /// <summary>
    /// Gives the trimmed attribute text, or defaultValue only when the attribute is absent. An
    /// attribute written as an empty string returns the empty string, not the default.
    /// </summary>
    private static string Attr(XmlNode node, string name, string defaultValue)
    {
        XmlNode attr = node.Attributes.GetNamedItem(name);
        return attr == null ? defaultValue : attr.InnerText.Trim();
    }

    /// <summary>
    /// The required form throws an XmlException naming both the element and the attribute. Because
    /// LoadTable catches at table level, one entry missing such an attribute fails the whole table,
    /// not just that entry.
    /// </summary>
    private static string Attr(XmlNode node, string name)
    {
        XmlNode attr = node.Attributes.GetNamedItem(name);
        if (attr == null)
        {
            throw new XmlException(node.Name + " needs the attribute " + name);
        }
        return attr.InnerText.Trim();
    }

    /// <summary>
    /// Only an absent attribute yields the default. A present attribute must parse: an empty or
    /// non-numeric value throws a FormatException, and the whole table fails.
    /// </summary>
    private static int AttrInt(XmlNode node, string name, int defaultValue)
    {
        string text = Attr(node, name, null);
        return text == null ? defaultValue : int.Parse(text, CultureInfo.InvariantCulture);
    }

    /// <summary>
    /// Has no default and is used for ids. A missing or malformed id fails the table that reads it.
    /// </summary>
    private static long AttrLong(XmlNode node, string name)
    {
        return long.Parse(Attr(node, name), CultureInfo.InvariantCulture);
    }

    /// <summary>
    /// The invariant culture makes "0.5" parse as one half even where the system locale uses a
    /// comma as its decimal separator. Under such a locale, culture-dependent parsing would fail or
    /// misread the value.
    /// </summary>
    private static float AttrFloat(XmlNode node, string name, float defaultValue)
    {
        string text = Attr(node, name, null);
        return text == null ? defaultValue : float.Parse(text, CultureInfo.InvariantCulture);
    }

    /// <summary>
    /// Matches only the first direct child element of that name. Deeper elements and further
    /// elements of the same name are ignored, and an empty element gives an empty string rather
    /// than the default.
    /// </summary>
    private static string Child(XmlNode node, string name, string defaultValue)
    {
        XmlNode child = node.SelectSingleNode(name);
        return child == null ? defaultValue : child.InnerText.Trim();
    }

    /// <summary>
    /// Same rule as AttrInt: an absent child gives the default, while a present but unparsable one
    /// throws and fails the table.
    /// </summary>
    private static int ChildInt(XmlNode node, string name, int defaultValue)
    {
        string text = Child(node, name, null);
        return text == null ? defaultValue : int.Parse(text, CultureInfo.InvariantCulture);
    }

    private static float ChildFloat(XmlNode node, string name, float defaultValue)
    {
        string text = Child(node, name, null);
        return text == null ? defaultValue : float.Parse(text, CultureInfo.InvariantCulture);
    }

    /// <summary>
    /// Matching ignores case, and surrounding whitespace is trimmed. A name that is not a member
    /// throws an ArgumentException. A numeric string such as "3" parses to that underlying value
    /// even if no member has it.
    /// </summary>
    private static T ParseEnum<T>(string text)
    {
        return (T)Enum.Parse(typeof(T), text.Trim(), true);
    }

    /// <summary>
    /// A damage element: type (R, W, B, P or the full colour name), min and max.
    /// </summary>
    private static DamageInfo ParseDamage(XmlNode node)
    {
        // The type attribute is required. Min and max default to 0, so an element without them
        // deals no damage.
        RwbpType type = Assets.Scripts.UI.Utils.EnumTextConverter.GetRwbpType(Attr(node, "type"));
        return new DamageInfo(type, AttrFloat(node, "min", 0f), AttrFloat(node, "max", 0f));
    }

    /// <summary>
    /// The lang-tagged children of one name: &lt;name lang="en"&gt;..&lt;/name&gt;.
    /// </summary>
    private static void ReadLangTexts(XmlNode node, string name, Dictionary<string, string> dic)
    {
        // An element without a lang attribute is filed under "en". When two elements share a
        // language, the later one overwrites the earlier, because the indexer assigns rather than
        // adds.
        foreach (XmlNode text in node.SelectNodes(name))
        {
            dic[Attr(text, "lang", "en")] = text.InnerText.Trim();
        }
    }
    #endregion

    #region Loaders of their own
    private static int LoadLocalizeData()
    {
        // The loader runs first. The count comes from parsing the list file a second time, so if
        // that file cannot be read the table is logged as failed even after the texts have loaded.
        new LocalizeTextDataLoader(CurrentLanguage).LoadLocalizeTextData();
        return LoadRoot("Language/Localize/LocalizeList", "localize_list").SelectNodes("localize").Count;
    }

    private static int LoadFontData()
    {
        // As with the texts, the logged count re-reads the font file after the loader has run. It
        // reflects the number of font elements there, not what the loader accepted.
        new ExternalFontDataLoader().Load();
        return LoadRoot("Font", "fonts").SelectNodes("font").Count;
    }

    private static int LoadRabbitData()
    {
        // The count is the number of rabbitSquad elements in the setting file, read again after
        // RabbitDataLoader has run.
        new RabbitDataLoader().Load();
        return LoadRoot("RabbitTeamSetting", "root").SelectNodes("rabbitSquad").Count;
    }

    private static int LoadTutorialData()
    {
        TutorialDataLoader.instance.Load();
        // The tutorial file for the current language is probed first. If it is missing, the
        // English file is counted instead. When it exists, it is read twice: once by the probe and
        // once by LoadRoot.
        string src = string.Format("Language/{0}/Tutorial_{0}", CurrentLanguage);
        if (AssetLoader.LoadExternalXML(src) == null)
            src = "Language/en/Tutorial_en";
        return LoadRoot(src, "root").SelectNodes("step").Count;
    }

    private static int LoadStoryData()
    {
        // The story loader copies each story file into this folder on its first run and reads the
        // copy, so the folder has to be there.
        Directory.CreateDirectory(Application.dataPath + "/Managed/BaseMod/StoryData");
        // Directory.CreateDirectory does nothing when the folder already exists, so this step is
        // harmless on later boots.
        new StoryDataLoader().LoadStoryData();
        return LoadRoot("Story/StoryList", "story_list").SelectNodes("story").Count;
    }
    #endregion

    #region Tables parsed here
    private static int LoadSkillData()
    {
        List<SkillTypeInfo> list = new List<SkillTypeInfo>();
        // The id is required. Name and calledName are optional elements, not attributes.
        foreach (XmlNode node in LoadRoot("SkillList", "skill_list").SelectNodes("skill"))
        {
            SkillTypeInfo info = new SkillTypeInfo();
            info.id = AttrLong(node, "id");
            info.name = Child(node, "name", string.Empty);
            // An absent calledName element falls back to the name just read. An empty calledName
            // element stays empty.
            info.calledName = Child(node, "calledName", info.name);
            list.Add(info);
        }
        SkillTypeList.instance.Init(list.ToArray());
        return list.Count;
    }

    private static int LoadMapObjectData()
    {
        List<MapObjectTypeInfo> list = new List<MapObjectTypeInfo>();
        foreach (XmlNode node in LoadRoot("MapObjectList", "map_object_list").SelectNodes("mapObject"))
        {
            MapObjectTypeInfo info = new MapObjectTypeInfo();
            // Both id and src are required, so one entry without them fails the map object table.
            // horrorPoint defaults to 0.
            info.id = AttrLong(node, "id");
            info.horrorPoint = AttrInt(node, "horrorPoint", 0);
            info.src = Attr(node, "src");
            list.Add(info);
        }
        MapObjectTypeList.instance.Init(list.ToArray());
        return list.Count;
    }

    private static int LoadStageRewardData()
    {
        List<StageRewardTypeInfo> list = new List<StageRewardTypeInfo>();
        foreach (XmlNode node in LoadRoot("StageReward", "stage_reward_list").SelectNodes("reward"))
        {
            StageRewardTypeInfo info = new StageRewardTypeInfo();
            // GameManager.ClearStage looks this table up with the current day plus one. It hires
            // one agent per agent element of that reward and pays its money less the escape
            // penalty.
            info.day = AttrInt(node, "day", 0);
            info.money = AttrInt(node, "money", 0);
            foreach (XmlNode agentNode in node.SelectNodes("agent"))
            {
                StageRewardTypeInfo.AgentRewardInfo agent = new StageRewardTypeInfo.AgentRewardInfo();
                agent.level = AttrInt(agentNode, "level", 1);
                agent.gender = Attr(agentNode, "gender", string.Empty);
                // The sephira is kept as text, and "0" is used when it is left out.
                agent.sephira = Attr(agentNode, "sephira", "0");
                info.agentList.Add(agent);
            }
            // Called only after every agent element has been added to agentList, so it sees the
            // reward's full agent list.
            info.GenerateRankLimit();
            list.Add(info);
        }
        StageRewardTypeList.instance.Init(list.ToArray());
        return list.Count;
    }

    private static int LoadStageData()
    {
        Dictionary<int, float> energyNeed = new Dictionary<int, float>();
        foreach (XmlNode node in LoadRoot("StageList", "stage_list").SelectNodes("stage"))
        {
            // Dictionary.Add throws on a repeated day, which fails the whole stage table, and a
            // missing day attribute counts as day 0. GameManager queries this table with the
            // current day as is, unlike the reward table.
            energyNeed.Add(AttrInt(node, "day", 0), AttrFloat(node, "energy", 0f));
        }
        StageTypeInfo.instnace.Init(energyNeed);
        return energyNeed.Count;
    }

    private static int LoadResearchData()
    {
        List<ResearchItemTypeInfo> list = new List<ResearchItemTypeInfo>();
        foreach (XmlNode node in LoadRoot("ResearchItemList", "research_list").SelectNodes("research"))
        {
            ResearchItemTypeInfo info = new ResearchItemTypeInfo();
            info.id = AttrInt(node, "id", 0);
            // The sephira is required here and also serves as the default for departAbility's own
            // sephira below.
            info.sephira = Attr(node, "sephira");
            info.iconSrc = Attr(node, "iconSrc", string.Empty);

            // The texts are localization keys, which GetDesc resolves in the current language.
            info.desc.name = Child(node, "name", string.Empty);
            info.desc.shortDesc = Child(node, "shortDesc", string.Empty);
            info.desc.desc = Child(node, "desc", string.Empty);
            info.desc.next = Child(node, "next", string.Empty);

            ResearchUpgradeInfo upgrade = info.upgradeInfo;
            upgrade.cost = ChildInt(node, "cost", 0);
            // Each optional upgrade element is built only when present. An absent element leaves
            // that part of upgradeInfo exactly as the ResearchItemTypeInfo constructor set it.
            XmlNode stat = node.SelectSingleNode("agentStatBonus");
            if (stat != null)
            {
                ResearchUnitStatUpgrade bonus = new ResearchUnitStatUpgrade();
                bonus.hp = AttrInt(stat, "hp", 0);
                bonus.mental = AttrInt(stat, "mental", 0);
                bonus.movement = AttrFloat(stat, "movement", 0f);
                bonus.regeneration = AttrInt(stat, "regeneration", 0);
                bonus.regenerationDelay = AttrFloat(stat, "regenerationDelay", 0f);
                bonus.regenerationMental = AttrInt(stat, "regenerationMental", 0);
                bonus.regenerationMentalDelay = AttrFloat(stat, "regenerationMentalDelay", 0f);
                bonus.resistHorror = AttrInt(stat, "resistHorror", 0);
                bonus.physicalDefense = AttrInt(stat, "physicalDefense", 0);
                bonus.mentalDefense = AttrInt(stat, "mentalDefense", 0);
                bonus.workSpeed = AttrFloat(stat, "workSpeed", 0f);
                bonus.workEnergy = AttrFloat(stat, "workEnergy", 0f);
                bonus.workProb = AttrFloat(stat, "workProb", 0f);
                upgrade.agentStatBonus = bonus;
            }
            XmlNode depart = node.SelectSingleNode("departAbility");
            if (depart != null)
            {
                upgrade.departAbility = new ResearchDepartability();
                // An omitted sephira attribute makes the department ability apply to the
                // research's own department.
                upgrade.departAbility.sephira = Attr(depart, "sephira", info.sephira);
                upgrade.departAbility.level = AttrInt(depart, "level", 1);
            }
            XmlNode promotion = node.SelectSingleNode("promotionEasily");
            if (promotion != null)
            {
                upgrade.promotionEasily = new ResearchPromotionEasily();
                // An omitted value gives 1.
                upgrade.promotionEasily.value = AttrFloat(promotion, "value", 1f);
            }
            XmlNode special = node.SelectSingleNode("specialAbility");
            if (special != null)
            {
                upgrade.specialAbility = new ResearchSpecialAbility();
                upgrade.specialAbility.name = Attr(special, "name");
            }
            XmlNode bullet = node.SelectSingleNode("bulletAbility");
            if (bullet != null)
            {
                upgrade.bulletAility = new ResearchBulletAbility();
                // The bullet type must name a GlobalBulletType member, ignoring case, or the
                // research table fails.
                upgrade.bulletAility.bulletType = ParseEnum<GlobalBullet.GlobalBulletType>(Attr(bullet, "bulletType"));
            }
            list.Add(info);
        }
        ResearchItemTypeList.instance.Init(list.AsReadOnly());
        return list.Count;
    }

    private static int LoadFactionData()
    {
        List<FactionTypeInfo> list = new List<FactionTypeInfo>();
        foreach (XmlNode node in LoadRoot("FactionList", "faction_list").SelectNodes("faction"))
        {
            FactionTypeInfo info = new FactionTypeInfo();
            // The faction code is required, and it is the key other factions' action elements
            // refer to.
            info.code = Attr(node, "code");
            info.name = Attr(node, "name", string.Empty);
            info.type = Attr(node, "type", string.Empty);
            // <action code="3">HOSTILE</action>: how this faction acts toward faction 3.
            foreach (XmlNode action in node.SelectNodes("action"))
            {
                // Keys are the target code strings as written. A repeated code overwrites the
                // earlier action instead of throwing.
                info.lib[Attr(action, "code")] = ParseEnum<FactionActionType>(action.InnerText);
            }
            // <except id="100001">FRIENDLY</except>: toward one creature type, whatever its faction.
            foreach (XmlNode except in node.SelectNodes("except"))
            {
                info.except.lib[Attr(except, "id")] = ParseEnum<FactionActionType>(except.InnerText);
            }
            list.Add(info);
        }
        FactionTypeList.instance.Init(list.AsReadOnly());
        return list.Count;
    }

    private static int LoadMissionData()
    {
        List<MissionTypeInfo> list = new List<MissionTypeInfo>();
        foreach (XmlNode node in LoadRoot("MissionList", "mission_list").SelectNodes("mission"))
        {
            MissionTypeInfo info = new MissionTypeInfo();
            info.id = AttrInt(node, "id", 0);
            // Each omitted attribute here passes the field's current value as the default, so it
            // keeps whatever MissionTypeInfo's constructor assigned.
            info.sefira_Name = Attr(node, "sefira_Name", info.sefira_Name);
            info.sefira = SefiraName.GetSefiraEnum(info.sefira_Name);
            info.sefira_Level = AttrInt(node, "sefira_Level", info.sefira_Level);
            // bool.Parse accepts "true" or "false" in any case but throws on forms such as "1" or
            // "yes".
            info.isGlobal = bool.Parse(Attr(node, "isGlobal", "false"));
            // The texts stay localization keys; the mission screens look them up.
            info.title = Child(node, "title", string.Empty);
            info.shortDesc = Child(node, "shortDesc", string.Empty);
            info.desc = Child(node, "desc", string.Empty);
            info.intro = Child(node, "intro", string.Empty);
            info.clear = Child(node, "clear", string.Empty);
            info.diag = Child(node, "diag", string.Empty);
            foreach (XmlNode conditionNode in node.SelectNodes("condition"))
            {
                MissionConditionTypeInfo condition = new MissionConditionTypeInfo();
                // Without an index attribute, a condition takes its position in the list. For
                // example, the third condition written without one gets 2.
                condition.index = AttrInt(conditionNode, "index", info.conditions.Count);
                // The default category, type and goal texts are parsed as enum names just like
                // written ones.
                condition.condition_Category = ParseEnum<ConditionCategory>(Attr(conditionNode, "condition_Category", "ACTION_CONDITION"));
                condition.condition_Type = ParseEnum<ConditionType>(Attr(conditionNode, "condition_Type", "CLEAR_DAY"));
                condition.goal_Type = ParseEnum<GoalType>(Attr(conditionNode, "goal_Type", "MIN"));
                condition.minimumSecond = AttrInt(conditionNode, "minimumSecond", condition.minimumSecond);
                condition.goal = AttrInt(conditionNode, "goal", 0);
                condition.stat = AttrInt(conditionNode, "stat", 0);
                condition.var1 = AttrFloat(conditionNode, "var1", condition.var1);
                condition.var2 = AttrFloat(conditionNode, "var2", condition.var2);
                info.conditions.Add(condition);
            }
            // <require sefira="Malkut" level="2"/>: the department level needed first.
            foreach (XmlNode requireNode in node.SelectNodes("require"))
            {
                MissionPrerequisite require = new MissionPrerequisite();
                // The sefira attribute is required, and the name is converted through SefiraName
                // the same way the mission's own sefira_Name is.
                require.sefira = SefiraName.GetSefiraEnum(Attr(requireNode, "sefira"));
                require.level = AttrInt(requireNode, "level", 1);
                info.requires.Add(require);
            }
            list.Add(info);
        }
        // The list itself is handed over, not a copy.
        MissionManager.instance.Init(list);
        return list.Count;
    }

    /// <summary>
    /// One equipment element, also used for a creature's special attacks.
    /// </summary>
    private static EquipmentTypeInfo ParseEquipment(XmlNode node)
    {
        // Serves both equipment entries and creatures' specialDamage elements. Only the attributes
        // and child elements present override the defaults.
        EquipmentTypeInfo info = new EquipmentTypeInfo();
        info.id = AttrInt(node, "id", 0);
        // Without a type attribute, an entry is a weapon. The grade stays text and defaults to
        // "1".
        info.type = ParseEnum<EquipmentTypeInfo.EquipmentType>(Attr(node, "type", "WEAPON"));
        info.grade = Attr(node, "grade", "1");
        info.nameId = Attr(node, "nameId", string.Empty);
        info.descId = Attr(node, "descId", string.Empty);
        info.script = Attr(node, "script", string.Empty);
        info.attackSpeed = AttrFloat(node, "attackSpeed", 1f);
        info.range = AttrFloat(node, "range", 1f);
        info.attachPos = Attr(node, "attachPos", string.Empty);
        info.sprite = Attr(node, "sprite", string.Empty);

        List<DamageInfo> damages = new List<DamageInfo>();
        foreach (XmlNode damage in node.SelectNodes("damage"))
        {
            damages.Add(ParseDamage(damage));
        }
        // An entry with no damage element gets an empty damageInfos array, and damageInfo is left
        // at its initial value. Otherwise damageInfo is the first damage element in file order.
        info.damageInfos = damages.ToArray();
        if (damages.Count > 0)
        {
            info.damageInfo = damages[0];
        }

        List<string> animations = new List<string>();
        foreach (XmlNode animation in node.SelectNodes("animation"))
        {
            animations.Add(animation.InnerText.Trim());
        }
        // Animation names keep their file order.
        info.animationNames = animations.ToArray();

        // <require type="R" value="2"/>: a stat's level (R, W, B, P) or the agent's level needed.
        List<EgoRequire> requires = new List<EgoRequire>();
        foreach (XmlNode requireNode in node.SelectNodes("require"))
        {
            EgoRequire require = new EgoRequire();
            // An omitted type defaults to the text "level", which is parsed case-insensitively
            // like any written type.
            require.type = ParseEnum<EgoRequireType>(Attr(requireNode, "type", "level"));
            require.value = AttrInt(requireNode, "value", 1);
            requires.Add(require);
        }
        info.requires = requires.ToArray();

        // <defense R=".." W=".." B=".." P=".."/>: an armour's damage factors (1 is normal).
        XmlNode defense = node.SelectSingleNode("defense");
        if (defense != null)
        {
            // Defense and bonus objects are created only when their element exists. An armour
            // element without a given colour attribute gets a factor of 1 for that colour.
            info.defenseInfo = new DefenseInfo();
            info.defenseInfo.R = AttrFloat(defense, "R", 1f);
            info.defenseInfo.W = AttrFloat(defense, "W", 1f);
            info.defenseInfo.B = AttrFloat(defense, "B", 1f);
            info.defenseInfo.P = AttrFloat(defense, "P", 1f);
        }

        // <bonus hp=".." mental=".." .../>: the stats the gear adds to its wearer.
        XmlNode bonus = node.SelectSingleNode("bonus");
        if (bonus != null)
        {
            info.bonus = new EGObonusInfo();
            info.bonus.hp = AttrInt(bonus, "hp", 0);
            info.bonus.mental = AttrInt(bonus, "mental", 0);
            info.bonus.cubeSpeed = AttrInt(bonus, "cubeSpeed", 0);
            info.bonus.workProb = AttrInt(bonus, "workProb", 0);
            info.bonus.movement = AttrInt(bonus, "movement", 0);
            info.bonus.attackSpeed = AttrInt(bonus, "attackSpeed", 0);
            info.bonus.damage = AttrInt(bonus, "damage", 0);
        }

        // <splash type="SPLASH" range="2" iff="true"/>: the units a weapon's hits reach beside the target.
        XmlNode splash = node.SelectSingleNode("splash");
        if (splash != null)
        {
            // splashInfo is written in place rather than replaced, so it must already exist on
            // every new EquipmentTypeInfo. Without a splash element, it keeps its constructed
            // values.
            info.splashInfo.type = ParseEnum<SplashType>(Attr(splash, "type", "NONE"));
            info.splashInfo.range = AttrFloat(splash, "range", 0f);
            info.splashInfo.iff = bool.Parse(Attr(splash, "iff", "true"));
        }
        return info;
    }

    private static int LoadEquipmentData()
    {
        Dictionary<int, EquipmentTypeInfo> dic = new Dictionary<int, EquipmentTypeInfo>();
        foreach (XmlNode node in LoadRoot("EquipmentList", "equipment_list").SelectNodes("equipment"))
        {
            EquipmentTypeInfo info = ParseEquipment(node);
            // Dictionary.Add throws on a duplicate id, which fails the whole equipment table
            // before EquipmentTypeList.Init runs.
            dic.Add(info.id, info);
        }
        EquipmentTypeList.instance.Init(dic);
        return dic.Count;
    }

    private static int LoadCreatureData()
    {
        List<CreatureTypeInfo> list = new List<CreatureTypeInfo>();
        foreach (XmlNode node in LoadRoot("CreatureList", "creature_list").SelectNodes("creature"))
        {
            // ParseCreature fills and returns the instance it is given. That is how the same
            // parsing serves both the creature and its child type.
            CreatureTypeInfo info = ParseCreature(node, new CreatureTypeInfo());
            // <child>: the creatures this one makes, written as a creature is.
            XmlNode childNode = node.SelectSingleNode("child");
            if (childNode != null)
            {
                // The cast holds because ParseCreature returns the very ChildCreatureTypeInfo
                // passed in.
                ChildCreatureTypeInfo child = (ChildCreatureTypeInfo)ParseCreature(childNode, new ChildCreatureTypeInfo());
                // The child's risk level text is copied into _riskLevel after parsing. The child's
                // data then takes its name and codeId from the values just read.
                child._riskLevel = child.riskLevelText;
                child.data = new ChildCreatureData { name = child.name, codeId = child.codeId };
                info.childTypeInfo = child;
            }
            list.Add(info);
        }
        CreatureTypeList.instance.Init(list.ToArray());
        return list.Count;
    }

    private static CreatureTypeInfo ParseCreature(XmlNode node, CreatureTypeInfo info)
    {
        {
            // The id is required. Every other field has a default, so a creature element can be as
            // short as its id.
            info.id = AttrLong(node, "id");
            info.script = Attr(node, "script", string.Empty);
            info.codeId = Child(node, "codeId", string.Empty);
            // Names are localization keys, resolved in the current language; the codex name
            // defaults to the name.
            info.name = LocalizeTextDataModel.instance.GetText(Child(node, "name", string.Empty));
            string collectionName = Child(node, "collectionName", null);
            // A null default tells an absent collectionName apart from an empty one. Only when it
            // is absent does the codex name fall back to the already resolved name.
            info.collectionName = collectionName == null ? info.name : LocalizeTextDataModel.instance.GetText(collectionName);
            info.riskLevelText = Child(node, "riskLevel", "ZAYIN");
            info.creatureWorkType = ParseEnum<CreatureWorkType>(Child(node, "creatureWorkType", "NORMAL"));
            info.creatureKitType = ParseEnum<CreatureKitType>(Child(node, "creatureKitType", "NONE"));
            info.maxHp = ChildInt(node, "maxHp", 0);
            info.speed = ChildFloat(node, "speed", 0f);
            info.qliphothMax = ChildInt(node, "qliphothMax", 0);
            // isEscapeAble goes through bool.Parse, so only true or false, in any case, are
            // accepted.
            info.isEscapeAble = bool.Parse(Child(node, "isEscapeAble", "false"));
            info.portraitSrc = Child(node, "portraitSrc", string.Empty);
            info.maxObserveLevel = ChildInt(node, "maxObserveLevel", 0);

            XmlNode workDamage = node.SelectSingleNode("workDamage");
            if (workDamage != null)
            {
                info.workDamage = ParseDamage(workDamage);
            }

            // <feelingStateCubeBounds><cube>4</cube>..</feelingStateCubeBounds>, ascending.
            List<int> bounds = new List<int>();
            foreach (XmlNode cube in node.SelectNodes("feelingStateCubeBounds/cube"))
            {
                bounds.Add(int.Parse(cube.InnerText.Trim(), CultureInfo.InvariantCulture));
            }
            // The bounds are stored in file order and nothing here sorts them. The file must list
            // them ascending.
            info.feelingStateCubeBounds.upperBounds = bounds.ToArray();

            // <workProb type="R"><prob level="1">0.6</prob>..</workProb>
            foreach (XmlNode workProb in node.SelectNodes("workProb"))
            {
                RwbpType type = Assets.Scripts.UI.Utils.EnumTextConverter.GetRwbpType(Attr(workProb, "type"));
                foreach (XmlNode prob in workProb.SelectNodes("prob"))
                {
                    // One probability per type and level. The level defaults to 1, and the
                    // probability is the element's text, parsed with the invariant culture.
                    info.workProbTable.SetWorkProb(type, AttrInt(prob, "level", 1),
                        float.Parse(prob.InnerText.Trim(), CultureInfo.InvariantCulture));
                }
            }

            Dictionary<string, DefenseInfo> defenses = new Dictionary<string, DefenseInfo>();
            foreach (XmlNode defense in node.SelectNodes("defense"))
            {
                DefenseInfo defenseInfo = new DefenseInfo();
                defenseInfo.R = AttrFloat(defense, "R", 1f);
                defenseInfo.W = AttrFloat(defense, "W", 1f);
                defenseInfo.B = AttrFloat(defense, "B", 1f);
                defenseInfo.P = AttrFloat(defense, "P", 1f);
                // Defense ids must be unique within a creature, because a repeat makes Add throw
                // and fails the creature table.
                defenses.Add(Attr(defense, "id"), defenseInfo);
            }
            info.defenseTable.Init(defenses);

            Dictionary<string, EquipmentTypeInfo> specialWeapons = new Dictionary<string, EquipmentTypeInfo>();
            foreach (XmlNode special in node.SelectNodes("specialDamage"))
            {
                // Special attacks are parsed as full equipment entries and keyed by their id
                // attribute text, which is also required to be unique.
                specialWeapons.Add(Attr(special, "id"), ParseEquipment(special));
            }
            info.creatureSpecialDamageTable.Init(specialWeapons);

            // <equipment id="200001" level="1" cost="20" prob="0.1"/>: gear of EquipmentList.xml made
            // from the creature: the observation level it needs, its cost, and a gift's chance.
            foreach (XmlNode equipment in node.SelectNodes("equipment"))
            {
                CreatureEquipmentMakeInfo make = new CreatureEquipmentMakeInfo();
                // The lookup needs the equipment table already initialised. An entry whose id is
                // unknown is logged and skipped, and the creature keeps its other gear.
                make.equipTypeInfo = EquipmentTypeList.instance.GetData(AttrInt(equipment, "id", 0));
                make.level = AttrInt(equipment, "level", 0);
                make.cost = AttrInt(equipment, "cost", 0);
                make.prob = AttrFloat(equipment, "prob", 0f);
                if (make.equipTypeInfo == null)
                {
                    Debug.LogError("[StaticData] creature " + info.id + ": no equipment " + Attr(equipment, "id"));
                    continue;
                }
                info.equipMakeInfos.Add(make);
            }

            List<CreatureObserveBonusData> bonusList = new List<CreatureObserveBonusData>();
            foreach (XmlNode bonus in node.SelectNodes("observeBonus"))
            {
                CreatureObserveBonusData data = new CreatureObserveBonusData();
                data.level = AttrInt(bonus, "level", 1);
                // The bonus name is required and must match a BonusType member, ignoring case.
                data.bonus = ParseEnum<CreatureObserveBonusData.BonusType>(Attr(bonus, "bonus"));
                data.value = AttrInt(bonus, "value", 0);
                bonusList.Add(data);
            }
            info.observeBonus.Init(bonusList);

            foreach (XmlNode observe in node.SelectNodes("observe"))
            {
                ObserveInfoData data = new ObserveInfoData();
                // regionName is required, and observeCost defaults to 0.
                data.regionName = Attr(observe, "regionName");
                data.observeCost = AttrInt(observe, "observeCost", 0);
                info.observeData.Add(data);
            }

            foreach (XmlNode sound in node.SelectNodes("sound"))
            {
                // Sound keys may repeat, with the last one winning. Speech and narration follow
                // the same overwrite rule.
                info.soundTable[Attr(sound, "key")] = sound.InnerText.Trim();
            }
            // Speech and narration texts are localization keys.
            foreach (XmlNode speech in node.SelectNodes("speech"))
            {
                info.speechTable[Attr(speech, "key")] = LocalizeTextDataModel.instance.GetText(speech.InnerText.Trim());
            }
            foreach (XmlNode narration in node.SelectNodes("narration"))
            {
                info.narrationTable[Attr(narration, "key")] = LocalizeTextDataModel.instance.GetText(narration.InnerText.Trim());
            }

            foreach (XmlNode param in node.SelectNodes("param"))
            {
                CreatureStaticData.ParameterData data = new CreatureStaticData.ParameterData();
                data.key = Attr(param, "key");
                data.index = AttrInt(param, "index", 0);
                // The parameter description is the element's raw trimmed text, not a localization
                // key.
                data.desc = param.InnerText.Trim();
                info.creatureStaticData.paramList.Add(data);
            }

            // <maxObserve>: the maximum observation's pages (<desc id selectId><text>..</text></desc>,
            // selectId 0 for none), its choices (<select id><node isAnswer targetId>..</node></select>,
            // targetId -1 ends it) and the advisor's lines (<angela><text>..</text></angela>).
            foreach (XmlNode descNode in node.SelectNodes("maxObserve/desc"))
            {
                CreatureMaxObserve.Desc desc = new CreatureMaxObserve.Desc();
                // Without an id a page gets -1, and without selectId it gets 0, which means no
                // choice follows.
                desc.id = AttrInt(descNode, "id", -1);
                desc.selectId = AttrInt(descNode, "selectId", 0);
                foreach (XmlNode text in descNode.SelectNodes("text"))
                {
                    desc.texts.Add(text.InnerText.Trim());
                }
                info.maxObserveModule.descs.Add(desc);
            }
            foreach (XmlNode selectNode in node.SelectNodes("maxObserve/select"))
            {
                CreatureMaxObserve.Select select = new CreatureMaxObserve.Select();
                select.id = AttrInt(selectNode, "id", -1);
                foreach (XmlNode option in selectNode.SelectNodes("node"))
                {
                    CreatureMaxObserve.Select.SelectNode data = new CreatureMaxObserve.Select.SelectNode();
                    // Each choice's index is its position within its select, counted from 0.
                    data.index = select.list.Count;
                    data.desc = option.InnerText.Trim();
                    data.isAnswer = bool.Parse(Attr(option, "isAnswer", "false"));
                    // A choice without a targetId ends the observation.
                    data.targetId = AttrInt(option, "targetId", -1);
                    select.list.Add(data);
                }
                info.maxObserveModule.selects.Add(select);
            }
            foreach (XmlNode text in node.SelectNodes("maxObserve/angela/text"))
            {
                // The advisor's lines keep file order.
                info.maxObserveModule.angela.texts.Add(text.InnerText.Trim());
            }
        }
        return info;
    }

    private static AgentNameTypeInfo ParseAgentName(XmlNode node)
    {
        AgentNameTypeInfo info = new AgentNameTypeInfo();
        // The id defaults to 0. The name's texts are keyed by language through ReadLangTexts.
        info.nameId = AttrInt(node, "id", 0);
        ReadLangTexts(node, "text", info.nameDic);
        return info;
    }

    private static int LoadAgentNameData()
    {
        XmlNode root = LoadRoot("AgentNameList", "agent_name_list");
        List<AgentNameTypeInfo> defaultNames = new List<AgentNameTypeInfo>();
        List<AgentNameTypeInfo> creditNames = new List<AgentNameTypeInfo>();
        List<UniqueCreditAgentInfo> uniqueNames = new List<UniqueCreditAgentInfo>();
        foreach (XmlNode node in root.SelectNodes("default/name"))
        {
            defaultNames.Add(ParseAgentName(node));
        }
        // Credit ids are written without the credit offset; InitNameTypes adds it.
        foreach (XmlNode node in root.SelectNodes("credit/name"))
        {
            creditNames.Add(ParseAgentName(node));
        }
        // A unique entry's creditIndex is the credit name's id with the offset, e.g. 10001.
        foreach (XmlNode node in root.SelectNodes("unique"))
        {
            UniqueCreditAgentInfo unique = new UniqueCreditAgentInfo();
            unique.creditIndex = AttrInt(node, "creditIndex", 0);
            unique.appearanceId = AttrInt(node, "appearanceId", 0);
            unique.scriptId = AttrInt(node, "scriptId", 0);
            // Without rearHairId, -1 is stored.
            unique.rearHairId = AttrInt(node, "rearHairId", -1);
            uniqueNames.Add(unique);
        }
        // All three lists go to InitNameTypes. The separate Init below receives only the default
        // names.
        AgentNameList.instance.InitNameTypes(defaultNames.ToArray(), creditNames.ToArray(), uniqueNames.ToArray());

        AgentName[] names = new AgentName[defaultNames.Count];
        for (int i = 0; i < names.Length; i++)
        {
            // Each AgentName is given its position in the default list, not the nameId read from
            // the file.
            names[i] = new AgentName(defaultNames[i], i);
        }
        AgentNameList.instance.Init(names);
        // The count covers default and credit names; unique entries are not included.
        return defaultNames.Count + creditNames.Count;
    }

    private static int LoadPanicData()
    {
        List<PanicData> list = new List<PanicData>();
        foreach (XmlNode node in LoadRoot("PanicData", "panic_list").SelectNodes("panic"))
        {
            PanicData data = new PanicData();
            data.PanicId = AttrInt(node, "id", 0);
            data.PanicName = Attr(node, "name", string.Empty);
            data.PanicLifeStyle = Attr(node, "lifeStyle", string.Empty);
            data.PanicBuildCode = Attr(node, "buildCode", "PanicReady");
            // The description is the whole element's text, which also includes the text of any
            // child elements.
            data.PanicDesc = node.InnerText.Trim();
            list.Add(data);
        }
        PanicDataList.instance.Init(list.ToArray());
        return list.Count;
    }

    private static int LoadSefiraMessageData()
    {
        Dictionary<int, List<SefiraMessage>> dic = new Dictionary<int, List<SefiraMessage>>();
        int count = 0;
        foreach (XmlNode node in LoadRoot("SefiraMessage", "sefira_message_list").SelectNodes("sefira"))
        {
            List<SefiraMessage> messages = new List<SefiraMessage>();
            // Per type, the first two messages are for a human sefira and the next two for a robot.
            foreach (XmlNode message in node.SelectNodes("message"))
            {
                // The message type defaults to 1 and the id to 0. The text is resolved as a
                // localization key when read.
                messages.Add(new SefiraMessage(AttrInt(message, "type", 1), AttrInt(message, "id", 0),
                    LocalizeTextDataModel.instance.GetText(message.InnerText.Trim())));
            }
            // A repeated sefira key makes Add throw and fails the table. The logged count is the
            // number of messages, not sefiras.
            dic.Add(AttrInt(node, "key", 0), messages);
            count += messages.Count;
        }
        Conversation.instance.Init(dic);
        return count;
    }

    private static int LoadHierarchicalData()
    {
        Dictionary<string, List<string>> lib = new Dictionary<string, List<string>>();
        foreach (XmlNode node in LoadRoot("HierarchicalData", "hierarchical_list").SelectNodes("area"))
        {
            // The order of the names is their rank, the first being the highest.
            List<string> names = new List<string>();
            foreach (XmlNode name in node.SelectNodes("name"))
            {
                names.Add(name.InnerText.Trim());
            }
            // Area names are required and must be unique, because Add throws on a repeat.
            lib.Add(Attr(node, "name"), names);
        }
        HierarchicalDataManager.instance.Init(lib);
        return lib.Count;
    }

    private static CreatureLyrics.CreatureLyric ParseLyric(XmlNode node, string key)
    {
        List<string> descs = new List<string>();
        foreach (XmlNode desc in node.SelectNodes("desc"))
        {
            descs.Add(desc.InnerText.Trim());
        }
        // The lines of a lyric keep their file order.
        return new CreatureLyrics.CreatureLyric(key, descs.ToArray());
    }

    private static int LoadCreatureLyricsData()
    {
        List<CreatureLyrics.CreatureLyricList> lyrics = new List<CreatureLyrics.CreatureLyricList>();
        List<AgentLyrics.CreatureReaction> reactions = new List<AgentLyrics.CreatureReaction>();
        foreach (XmlNode node in LoadRoot("CreatureLyrics", "creature_lyrics").SelectNodes("creature"))
        {
            long id = AttrLong(node, "id");
            List<CreatureLyrics.CreatureLyric> list = new List<CreatureLyrics.CreatureLyric>();
            foreach (XmlNode lyric in node.SelectNodes("lyric"))
            {
                // Each lyric's key is required.
                list.Add(ParseLyric(lyric, Attr(lyric, "key")));
            }
            lyrics.Add(new CreatureLyrics.CreatureLyricList(id, list.ToArray()));

            // <action>: what agents say when this creature acts.
            XmlNode action = node.SelectSingleNode("action");
            // A reaction is recorded only for creatures with an action element. The logged count
            // covers creatures, not reactions.
            if (action != null)
            {
                AgentLyrics.CreatureReaction reaction = new AgentLyrics.CreatureReaction();
                reaction.creatureId = id;
                reaction.action = ParseLyric(action, "action");
                reactions.Add(reaction);
            }
        }
        CreatureLyrics.instnace.Init(lyrics.ToArray());
        AgentLyrics.instance.Init(reactions.ToArray());
        return lyrics.Count;
    }

    private static int LoadShieldData()
    {
        List<ShieldTypeInfo> list = new List<ShieldTypeInfo>();
        foreach (XmlNode node in LoadRoot("ShieldList", "shield_list").SelectNodes("shield"))
        {
            ShieldTypeInfo info = new ShieldTypeInfo();
            info.id = AttrInt(node, "id", 0);
            info.maxHp = AttrInt(node, "maxHp", 0);
            info.defense = AttrInt(node, "defense", 0);
            info.movement = AttrFloat(node, "movement", 0f);
            // An omitted description_key keeps the value ShieldTypeInfo's constructor gave it.
            info.description_key = Attr(node, "description_key", info.description_key);
            info.iconSrc = Attr(node, "iconSrc", string.Empty);
            list.Add(info);
        }
        ShieldTypeList.instance.Init(list.AsReadOnly());
        return list.Count;
    }

    private static SpriteSetLoadedScript.SRC ParseSpriteSet(XmlNode node)
    {
        SpriteSetLoadedScript.SRC src = new SpriteSetLoadedScript.SRC();
        src.src = Attr(node, "src", string.Empty);
        src.normal = Attr(node, "normal", string.Empty);
        src.over = Attr(node, "over", string.Empty);
        src.disabled = Attr(node, "disabled", string.Empty);
        return src;
    }

    private static int LoadSpriteData()
    {
        XmlNode root = LoadRoot("SpriteLoadList", "sprite_list");
        Dictionary<string, string> common = new Dictionary<string, string>();
        Dictionary<string, string> sefira = new Dictionary<string, string>();
        Dictionary<string, SpriteSetLoadedScript.SRC> commonSet = new Dictionary<string, SpriteSetLoadedScript.SRC>();
        Dictionary<string, SpriteSetLoadedScript.SRC> sefiraSet = new Dictionary<string, SpriteSetLoadedScript.SRC>();
        foreach (XmlNode node in root.SelectNodes("common"))
        {
            // In all four groups a repeated key silently overwrites the earlier entry, unlike the
            // Add-based tables above. The plain groups require both key and src.
            common[Attr(node, "key")] = Attr(node, "src");
        }
        foreach (XmlNode node in root.SelectNodes("sefira"))
        {
            sefira[Attr(node, "key")] = Attr(node, "src");
        }
        foreach (XmlNode node in root.SelectNodes("commonSet"))
        {
            // In sprite sets only the key is required; the image paths default to empty strings.
            commonSet[Attr(node, "key")] = ParseSpriteSet(node);
        }
        foreach (XmlNode node in root.SelectNodes("sefiraSet"))
        {
            sefiraSet[Attr(node, "key")] = ParseSpriteSet(node);
        }
        // The logged count is the sum of all four groups.
        SpriteLoadManager.instance.Init(common, sefira, commonSet, sefiraSet);
        return common.Count + sefira.Count + commonSet.Count + sefiraSet.Count;
    }

    private static int LoadCredit()
    {
        XmlNode root = LoadRoot("Credit", "credit");
        List<CreditSection> list = new List<CreditSection>();
        foreach (XmlNode node in root.SelectNodes("section"))
        {
            CreditSection section = new CreditSection();
            section.SectionName = Attr(node, "name", string.Empty);
            // A section without sectionType is parsed from the text "SUPPORT".
            section.sectionType = ParseEnum<CreditSectionType>(Attr(node, "sectionType", "SUPPORT"));
            foreach (XmlNode itemNode in node.SelectNodes("item"))
            {
                CreditItem item = new CreditItem();
                item.num = AttrInt(itemNode, "num", 0);
                item.name = Attr(itemNode, "name", string.Empty);
                // An item keeps both its name attribute and every name child element, in file
                // order.
                foreach (XmlNode name in itemNode.SelectNodes("name"))
                {
                    item.nameList.Add(name.InnerText.Trim());
                }
                section.list.Add(item);
            }
            list.Add(section);
        }
        // LastText is assigned before Init receives the sections. A credit file without a lastText
        // element sets it to an empty string.
        CreditManager.instance.LastText = Child(root, "lastText", string.Empty);
        CreditManager.instance.Init(list);
        return list.Count;
    }
    #endregion
}
