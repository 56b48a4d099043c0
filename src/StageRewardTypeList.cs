/*
 * Per-day stage rewards are held in one shared list. GetData finds the entry for a day, and for
 * any day not listed it builds a fresh challenge-mode reward instead. Each reward holds money,
 * agents to grant and a rank time limit that only GenerateRankLimit sets.
 */
using System.Collections.Generic;

public class StageRewardTypeInfo
{
    public class AgentRewardInfo
    {
        public int level;
        public string gender = string.Empty;
        /// <summary>
        /// Defaults to sefira "0" and an empty gender when the data leaves them out.
        /// </summary>
        public string sephira = "0";
        public AgentRewardInfo() { }
    }

    public int day;
    public List<AgentRewardInfo> agentList;
    public int money;

    // Limit Time for rank = second
    public int rankLimit;      
    public StageRewardTypeInfo()
    {
        this.agentList = new List<AgentRewardInfo>();
    }

    public void GenerateRankLimit()
    {
        // Days 1 to 5 give 240 seconds, days 6 to 10 give 300, and anything above 10 gives 360.
        // Day 0 or below falls in the first band.
        if (this.day <= 5)
            this.rankLimit = 4 * 60;
        else if (this.day <= 10)
            this.rankLimit = 5 * 60;
        else if (this.day <= 15)
            this.rankLimit = 6 * 60;
        else
            this.rankLimit = 6 * 60;
    }

    public int GetRewardMoney(float time)
    {
        // Returns the stored money whatever time is passed.
        return this.money;
    }

    public StageRank GetStageRank(float time)
    {
        return StageRank.F;
    }

    public float GetLimitTime(StageRank rank)
    {
        return 0.0f;
    }

    public static StageRewardTypeInfo MakeChallengeModeReward()
    {
        // Day 99 lands in the last band, so the limit is 360 seconds, and the money is 2.
        StageRewardTypeInfo reward = new StageRewardTypeInfo
        {
            money = 2,
            day = 99
        };
        reward.GenerateRankLimit();
        return reward;
    }
}

public class StageRewardTypeList
{
    static StageRewardTypeList _instance;
    List<StageRewardTypeInfo> _list;

    bool _loaded;

    StageRewardTypeList()
    {
        _list = new List<StageRewardTypeInfo>();
    }

    public static StageRewardTypeList instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new StageRewardTypeList();
            }
            return _instance;
        }
    }

    public bool loaded
    {
        get { return _loaded; }
    }

    public void Init(StageRewardTypeInfo[] list)
    {
        _list = new List<StageRewardTypeInfo>(list);
        _loaded = true;
    }

    public StageRewardTypeInfo[] GetList()
    {
        return _list.ToArray();
    }

    public StageRewardTypeInfo GetData(int day)
    {
        foreach (StageRewardTypeInfo data in _list)
        {
            if (data.day == day) return data;
        }
        // Builds a new object on each call, so changes made to it are not kept for the next
        // lookup.
        return StageRewardTypeInfo.MakeChallengeModeReward();
    }
}
