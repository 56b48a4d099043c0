/*
 * Runs the core suppression of a department, at most one a day. SetActivatedBoss asks for one:
 * before the day's management starts it is kept for the start of the day (the OnStageStart notice),
 * during it the suppression starts at once. The session's boss (CurrentBossBase) is then driven by
 * the day: its FixedUpdate on each FixedUpdate notice, its Update each frame, OnOverloadActivated
 * at each rise of the qliphoth overload level. When the boss reports IsCleared the suppression is
 * cleared (OnCleared; the department's boss mission is cleared with it) and once it is
 * IsReadyToClose its effects end. A day that ends while the suppression is not cleared has failed
 * it. ClearState holds what has been cleared: the departments by SefiraEnum index (0 to 9), the
 * stages of Kether at ketherSaveRegions. The boss lines (TryGetBossDesc) are read from
 * xml/SefiraBossDesc.
 */
using System.Collections.Generic;
using System.Xml;
using UnityEngine;

public class SefiraBossManager : IObserver
{
    private static SefiraBossManager _instance;

    public static SefiraBossManager Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new SefiraBossManager();
            }
            return _instance;
        }
    }

    /// <summary>
    /// The ClearState slots of Kether's stages E0 to E4, after the ten departments.
    /// </summary>
    public static readonly int[] ketherSaveRegions = new int[] { 10, 11, 12, 13, 14 };

    public bool[] ClearState = new bool[15];

    private SefiraEnum _reservedSefira = SefiraEnum.DUMMY;
    private KetherBossType _reservedKetherType = KetherBossType.E0;
    private SefiraBossBase _currentBossBase;
    private bool _cleared;
    private List<string> _bossBgm = new List<string>();
    private Dictionary<string, List<string>> _descTable;

    private SefiraBossManager()
    {
        Notice.instance.Observe(NoticeName.OnStageStart, this);
        Notice.instance.Observe(NoticeName.FixedUpdate, this);
        Notice.instance.Observe(NoticeName.Update, this);
        Notice.instance.Observe(NoticeName.OnQliphothOverloadLevelChanged, this);
        Notice.instance.Observe(NoticeName.OnReleaseGameManager, this);
    }

    /// <summary>
    /// The boss of the suppression in progress; null when there is none.
    /// </summary>
    public SefiraBossBase CurrentBossBase
    {
        get { return _currentBossBase; }
    }

    /// <summary>
    /// The department whose suppression is in progress; DUMMY when there is none.
    /// </summary>
    public SefiraEnum CurrentActivatedSefira
    {
        get { return _currentBossBase == null ? SefiraEnum.DUMMY : _currentBossBase.sefiraEnum; }
    }

    /// <summary>
    /// A new day is being set up: a suppression left from an earlier day ends, and none is asked
    /// for yet.
    /// </summary>
    public void OnStageInit()
    {
        if (_currentBossBase != null)
        {
            EndSession();
        }
        _reservedSefira = SefiraEnum.DUMMY;
    }

    /// <summary>
    /// Asks for the suppression of sefira (for Kether, of the stage ketherType). It starts at once
    /// when the day's management runs, else when it starts.
    /// </summary>
    public void SetActivatedBoss(SefiraEnum sefira, KetherBossType ketherType = KetherBossType.E0)
    {
        if (_currentBossBase != null)
        {
            Debug.LogWarning("[SefiraBoss] a suppression is already in progress: " + _currentBossBase.sefiraEnum);
            return;
        }
        _reservedSefira = sefira;
        _reservedKetherType = ketherType;
        if (GameManager.currentGameManager != null && GameManager.currentGameManager.ManageStarted)
        {
            StartSession();
        }
    }

    public bool IsAnyBossSessionActivated()
    {
        return _currentBossBase != null;
    }

    /// <summary>
    /// Whether the suppression of sefira is in progress, alone or as part of a stage of Kether.
    /// </summary>
    public bool CheckBossActivation(SefiraEnum sefira)
    {
        if (_currentBossBase == null)
        {
            return false;
        }
        if (_currentBossBase.sefiraEnum == sefira)
        {
            return true;
        }
        KetherBoss.KetherBossBase kether = _currentBossBase as KetherBoss.KetherBossBase;
        return kether != null && kether.bossBaseList.Exists(x => x.sefiraEnum == sefira);
    }

    public bool IsKetherBoss()
    {
        return _currentBossBase is KetherBoss.KetherBossBase;
    }

    public bool IsKetherBoss(KetherBossType type)
    {
        KetherBoss.KetherBossBase kether = _currentBossBase as KetherBoss.KetherBossBase;
        return kether != null && kether.type == type;
    }

    #region bgm

    public void AddBossBgm(string[] bgmArray)
    {
        _bossBgm.AddRange(bgmArray);
    }

    /// <summary>
    /// Plays the index-th track added by AddBossBgm in place of the day's music.
    /// </summary>
    public void PlayBossBgm(int index)
    {
        if (index < 0 || index >= _bossBgm.Count || BgmManager.instance == null)
        {
            return;
        }
        BgmManager.instance.LoadUniqueBgm(_bossBgm[index]);
    }

    #endregion

    #region lines

    /// <summary>
    /// The index-th line of sefira's lines of the type; false when there is no such line.
    /// </summary>
    public bool TryGetBossDesc(SefiraEnum sefira, SefiraBossDescType type, int index, out string desc)
    {
        desc = string.Empty;
        List<string> list = GetDescList(sefira, type);
        if (list == null || index < 0 || index >= list.Count)
        {
            return false;
        }
        desc = list[index];
        return true;
    }

    /// <summary>
    /// One of sefira's lines of the type, drawn at random; false when it has none.
    /// </summary>
    public bool TryGetRandomBossDesc(SefiraEnum sefira, SefiraBossDescType type, out string desc)
    {
        List<string> list = GetDescList(sefira, type);
        int index = list == null ? -1 : Random.Range(0, list.Count);
        return TryGetBossDesc(sefira, type, index, out desc);
    }

    private List<string> GetDescList(SefiraEnum sefira, SefiraBossDescType type)
    {
        if (_descTable == null)
        {
            LoadDescTable();
        }
        List<string> list;
        _descTable.TryGetValue(sefira + "/" + type, out list);
        return list;
    }

    /// <summary>
    /// xml/SefiraBossDesc: sefira elements (name: a SefiraEnum name) holding desc elements (type:
    /// a SefiraBossDescType name) whose text elements are the lines in index order.
    /// </summary>
    private void LoadDescTable()
    {
        _descTable = new Dictionary<string, List<string>>();
        TextAsset asset = Resources.Load<TextAsset>("xml/SefiraBossDesc");
        if (asset == null || string.IsNullOrEmpty(asset.text))
        {
            Debug.LogWarning("[SefiraBoss] no boss lines (xml/SefiraBossDesc)");
            return;
        }
        XmlDocument doc = new XmlDocument();
        doc.LoadXml(asset.text);
        foreach (XmlNode sefiraNode in doc.SelectNodes("/sefira_boss_desc/sefira"))
        {
            string sefira = sefiraNode.Attributes["name"].InnerText;
            foreach (XmlNode descNode in sefiraNode.SelectNodes("desc"))
            {
                List<string> list = new List<string>();
                foreach (XmlNode textNode in descNode.SelectNodes("text"))
                {
                    list.Add(textNode.InnerText.Trim());
                }
                _descTable[sefira + "/" + descNode.Attributes["type"].InnerText] = list;
            }
        }
    }

    #endregion

    #region session

    private void StartSession()
    {
        SefiraEnum sefira = _reservedSefira;
        _reservedSefira = SefiraEnum.DUMMY;
        _cleared = false;
        _bossBgm.Clear();
        _currentBossBase = GenBossBase(sefira, _reservedKetherType);
        Debug.Log("[SefiraBoss] core suppression of " + sefira + " started");
        // A suppression that cannot start on this day is given up, and the day goes on.
        try
        {
            _currentBossBase.OnStageStart();
        }
        catch (System.Exception e)
        {
            Debug.LogException(e);
            EndSession();
            return;
        }
        if (_currentBossBase.IsStartEmergencyBgm())
        {
            PlayBossBgm(0);
        }
    }

    /// <summary>
    /// The boss of a department; the stages of Kether E1 to E3 join the bosses of the lower,
    /// middle and upper departments.
    /// </summary>
    private static SefiraBossBase GenBossBase(SefiraEnum sefira, KetherBossType ketherType)
    {
        switch (sefira)
        {
            case SefiraEnum.YESOD:
                return new YesodBossBase();
            case SefiraEnum.HOD:
                return new HodBossBase();
            case SefiraEnum.TIPERERTH1:
            case SefiraEnum.TIPERERTH2:
                return new TipherethBossBase(sefira);
            case SefiraEnum.GEBURAH:
                return new GeburahBossBase();
            case SefiraEnum.CHESED:
                return new ChesedBossBase();
            case SefiraEnum.BINAH:
                return new BinahBossBase();
            case SefiraEnum.CHOKHMAH:
                return new ChokhmahBossBase();
            case SefiraEnum.KETHER:
                return GenKetherBossBase(ketherType);
            default:
                return new SefiraBossBase(sefira);
        }
    }

    private static SefiraBossBase GenKetherBossBase(KetherBossType type)
    {
        KetherBoss.KetherBossBase kether;
        switch (type)
        {
            case KetherBossType.E0:
                return new KetherBoss.KetherZeroBossBase();
            case KetherBossType.E4:
                return new KetherBoss.KetherLastBossBase();
            case KetherBossType.E1:
                kether = new KetherBoss.KetherBossBase();
                kether.bossBaseList.Add(new SefiraBossBase(SefiraEnum.MALKUT));
                kether.bossBaseList.Add(new YesodBossBase());
                kether.bossBaseList.Add(new HodBossBase());
                kether.bossBaseList.Add(new SefiraBossBase(SefiraEnum.NETZACH));
                break;
            case KetherBossType.E2:
                kether = new KetherBoss.KetherBossBase();
                kether.bossBaseList.Add(new TipherethBossBase(SefiraEnum.TIPERERTH1));
                kether.bossBaseList.Add(new GeburahBossBase());
                kether.bossBaseList.Add(new ChesedBossBase());
                break;
            default:
                kether = new KetherBoss.KetherBossBase();
                kether.bossBaseList.Add(new BinahBossBase());
                kether.bossBaseList.Add(new ChokhmahBossBase());
                break;
        }
        kether.type = type;
        kether.sefiraEnum = SefiraEnum.KETHER;
        return kether;
    }

    private void OnFixedUpdate()
    {
        if (_currentBossBase == null)
        {
            return;
        }
        // A fault of the boss is logged and does not stop the rest of the day's step.
        try
        {
            _currentBossBase.FixedUpdate();
        }
        catch (System.Exception e)
        {
            Debug.LogException(e);
        }
        if (!_cleared && _currentBossBase.IsCleared())
        {
            _cleared = true;
            Debug.Log("[SefiraBoss] core suppression of " + _currentBossBase.sefiraEnum + " cleared");
            _currentBossBase.OnCleared();
            Mission mission = MissionManager.instance.GetCurrentSefiraMission(_currentBossBase.sefiraEnum);
            if (mission != null && mission.IsBossMission())
            {
                mission.isCleared = true;
            }
        }
        if (_cleared && _currentBossBase != null && _currentBossBase.IsReadyToClose())
        {
            EndSession();
        }
    }

    /// <summary>
    /// The suppression's effects end: its boss lets the day go and the day's music comes back.
    /// </summary>
    private void EndSession()
    {
        if (!_cleared)
        {
            Debug.Log("[SefiraBoss] core suppression of " + _currentBossBase.sefiraEnum + " failed");
        }
        KetherBoss.KetherBossBase kether = _currentBossBase as KetherBoss.KetherBossBase;
        if (kether != null)
        {
            foreach (SefiraBossBase boss in kether.bossBaseList)
            {
                boss.OnStageRelease();
            }
        }
        _currentBossBase.OnStageRelease();
        _currentBossBase = null;
        _bossBgm.Clear();
        if (BgmManager.instance != null && BgmManager.instance.uniqueBgm != null)
        {
            BgmManager.instance.ClearUniqueBgm();
        }
    }

    public void OnNotice(string notice, params object[] param)
    {
        switch (notice)
        {
            case NoticeName.OnStageStart:
                if (_reservedSefira != SefiraEnum.DUMMY && _currentBossBase == null)
                {
                    StartSession();
                }
                break;
            case NoticeName.FixedUpdate:
                OnFixedUpdate();
                break;
            case NoticeName.Update:
                if (_currentBossBase != null)
                {
                    _currentBossBase.Update();
                }
                break;
            case NoticeName.OnQliphothOverloadLevelChanged:
                if (_currentBossBase != null)
                {
                    _currentBossBase.OnOverloadActivated(CreatureOverloadManager.instance.GetQliphothOverloadLevel());
                }
                break;
            case NoticeName.OnReleaseGameManager:
                if (_currentBossBase != null)
                {
                    EndSession();
                }
                break;
        }
    }

    #endregion
}
