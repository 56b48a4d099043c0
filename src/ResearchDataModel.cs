/*
 * The research the player has finished, by ability name ("officer_stat", "add_efo_gift_prob",
 * ...); effects elsewhere ask IsUpgradedAbility.
 */
using System.Collections.Generic;

/// <summary>
/// Keeps one shared list of finished research and ability names, made on first use of instance.
/// UpgradeAbility adds a name only once, IsUpgradedAbility checks for it, and Init empties the
/// list. GetSaveData and LoadData carry it to and from a save under the key "abilities".
/// </summary>
public class ResearchDataModel
{
    private static ResearchDataModel _instance;

    public static ResearchDataModel instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new ResearchDataModel();
            }
            return _instance;
        }
    }

    private List<string> upgradedAbilities = new List<string>();

    public bool IsUpgradedAbility(string ability)
    {
        return upgradedAbilities.Contains(ability);
    }

    public void UpgradeAbility(string ability)
    {
        if (!upgradedAbilities.Contains(ability))
        {
            upgradedAbilities.Add(ability);
        }
    }

    public void Init()
    {
        upgradedAbilities.Clear();
    }

    public Dictionary<string, object> GetSaveData()
    {
        Dictionary<string, object> dic = new Dictionary<string, object>();
        // A copy, so upgrades made after saving leave the saved data unchanged.
        dic.Add("abilities", new List<string>(upgradedAbilities));
        return dic;
    }

    public void LoadData(Dictionary<string, object> dic)
    {
        List<string> abilities = null;
        // When TryGetValue finds no list here, the names already held stay as they were.
        if (GameUtil.TryGetValue<List<string>>(dic, "abilities", ref abilities))
        {
            // A copy, so later changes to the loaded list don't reach the held names.
            upgradedAbilities = new List<string>(abilities);
        }
    }
}
