/*
 * The player's LOB points: earned as the reward of each cleared day, spent on research and gear.
 */
using System.Collections.Generic;

public class MoneyModel
{
    private static MoneyModel _instance;

    public static MoneyModel instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new MoneyModel();
            }
            return _instance;
        }
    }

    public int money = 0;

    public void Add(int value)
    {
        money += value;
    }

    /// <summary>
    /// Spends the points; false, with nothing spent, when there are not enough.
    /// </summary>
    public bool Sub(int value)
    {
        if (value > money)
        {
            return false;
        }
        money -= value;
        return true;
    }

    public void Init()
    {
        money = 0;
    }

    public Dictionary<string, object> GetSaveData()
    {
        Dictionary<string, object> dic = new Dictionary<string, object>();
        dic.Add("money", money);
        return dic;
    }

    public void LoadData(Dictionary<string, object> dic)
    {
        GameUtil.TryGetValue<int>(dic, "money", ref money);
    }
}
