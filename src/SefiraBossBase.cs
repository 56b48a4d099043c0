/*
 * The boss of a department's core suppression, run by SefiraBossManager. This base is the plain
 * suppression: it is cleared once the qliphoth overload level reaches the department's clear level
 * (6 for the lower departments, 8 for the middle ones, 10 above), and while it runs a line of the
 * department (DEFAULT, or the OVERLOAD kind of the level reached) shows now and then. The
 * department bosses add their effects and their cores: a core is a SefiraBossCreatureModel made by
 * MakeCore, which this base moves each fixed step and lets go with the day.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class SefiraBossBase
{
    public SefiraEnum sefiraEnum;

    protected Timer _cameraDescTimer = new Timer();

    private static MinMax cameraDescFreq = new MinMax(15f, 30f);

    private List<SefiraBossCreatureModel> _cores = new List<SefiraBossCreatureModel>();
    private List<SefiraBossDescUI> _descList = new List<SefiraBossDescUI>();

    public SefiraBossBase()
    {
    }

    public SefiraBossBase(SefiraEnum sefira)
    {
        sefiraEnum = sefira;
    }

    public virtual int QliphothOverloadLevel
    {
        get { return CreatureOverloadManager.instance.GetQliphothOverloadLevel(); }
    }

    public Sefira Sefira
    {
        get { return SefiraManager.instance.GetSefira(sefiraEnum); }
    }

    public virtual int ClearQliphothLevel
    {
        get
        {
            switch (sefiraEnum)
            {
                case SefiraEnum.MALKUT:
                case SefiraEnum.YESOD:
                case SefiraEnum.HOD:
                case SefiraEnum.NETZACH:
                    return 6;
                case SefiraEnum.TIPERERTH1:
                case SefiraEnum.TIPERERTH2:
                case SefiraEnum.GEBURAH:
                case SefiraEnum.CHESED:
                    return 8;
                default:
                    return 10;
            }
        }
    }

    public virtual void OnStageStart()
    {
        _cameraDescTimer.StartTimer(cameraDescFreq.GetRandomFloat());
    }

    /// <summary>
    /// This boss is part of a stage of Kether: its suppression runs, but Kether speaks.
    /// </summary>
    public virtual void OnKetherStart()
    {
        OnStageStart();
        _cameraDescTimer.StopTimer();
    }

    public virtual void Update()
    {
    }

    public virtual void FixedUpdate()
    {
        foreach (SefiraBossCreatureModel core in _cores.ToArray())
        {
            core.OnFixedUpdate();
        }
        if (_cameraDescTimer.started && _cameraDescTimer.RunTimer())
        {
            MakeCameraDesc();
            _cameraDescTimer.StartTimer(cameraDescFreq.GetRandomFloat());
        }
    }

    /// <summary>
    /// The qliphoth overload level has risen to currentLevel.
    /// </summary>
    public virtual void OnOverloadActivated(int currentLevel)
    {
    }

    /// <summary>
    /// Whether the boss music starts with the suppression.
    /// </summary>
    public virtual bool IsStartEmergencyBgm()
    {
        return true;
    }

    public virtual bool IsCleared()
    {
        return QliphothOverloadLevel >= ClearQliphothLevel;
    }

    /// <summary>
    /// Whether the suppression's effects may end, once it is cleared.
    /// </summary>
    public virtual bool IsReadyToClose()
    {
        return true;
    }

    public virtual void OnCleared()
    {
        SefiraBossManager.Instance.ClearState[(int)sefiraEnum] = true;
    }

    /// <summary>
    /// The suppression ends (closed or the day over): its cores and lines go.
    /// </summary>
    public virtual void OnStageRelease()
    {
        _cameraDescTimer.StopTimer();
        foreach (SefiraBossCreatureModel core in _cores)
        {
            core.OnDestroy();
            if (core.Unit != null)
            {
                Object.Destroy(core.Unit.gameObject);
            }
        }
        _cores.Clear();
        foreach (SefiraBossDescUI desc in _descList)
        {
            if (desc != null)
            {
                Object.Destroy(desc.gameObject);
            }
        }
        _descList.Clear();
    }

    /// <summary>
    /// DEFAULT with the chance defaultProb, else the OVERLOAD kind of the level reached (levels 1
    /// and 2 give OVERLOAD1, ... from 9 on OVERLOAD5).
    /// </summary>
    public virtual SefiraBossDescType GetDescType(float defaultProb = 0.5f)
    {
        if (Random.value < defaultProb)
        {
            return SefiraBossDescType.DEFAULT;
        }
        int stage = Mathf.Clamp((QliphothOverloadLevel + 1) / 2, 1, 5);
        return (SefiraBossDescType)((int)SefiraBossDescType.OVERLOAD1 + stage - 1);
    }

    public virtual void OnRemoveDesc(SefiraBossDescUI desc)
    {
        _descList.Remove(desc);
    }

    private void MakeCameraDesc()
    {
        string text;
        if (!SefiraBossManager.Instance.TryGetRandomBossDesc(sefiraEnum, GetDescType(), out text)
            && !SefiraBossManager.Instance.TryGetRandomBossDesc(sefiraEnum, SefiraBossDescType.DEFAULT, out text))
        {
            return;
        }
        SefiraBossDescUI desc = ShowDesc(text);
        if (desc != null)
        {
            desc.baseScript = this;
            _descList.Add(desc);
        }
    }

    /// <summary>
    /// Shows a line on the boss canvas; null when its view could not be made (the line is logged
    /// all the same).
    /// </summary>
    public static SefiraBossDescUI ShowDesc(string text)
    {
        Debug.Log("[SefiraBoss] " + text);
        try
        {
            return SefiraBossDescUI.GenDesc(text);
        }
        catch (System.Exception e)
        {
            Debug.LogWarning("[SefiraBoss] line not shown: " + e.Message);
            return null;
        }
    }

    /// <summary>
    /// Makes the core of this boss: a creature of the script scriptName (with its view, whose
    /// animation script is animName + "Anim") standing at node, escaped from the start. The
    /// defence table maps defence ids ("1" is the default one) to defences.
    /// </summary>
    protected SefiraBossCreatureModel MakeCore(string scriptName, string animName, int maxHp, float speed, Dictionary<string, DefenseInfo> defense, MapNode node)
    {
        CreatureTypeInfo info = new CreatureTypeInfo();
        info.id = -1 - (int)sefiraEnum;
        info.codeId = animName;
        info.name = animName;
        info.script = scriptName;
        info.riskLevelText = "ALEPH";
        info.maxHp = maxHp;
        info.speed = speed;
        info.defenseTable.Init(defense);

        SefiraBossCreatureModel core = new SefiraBossCreatureModel(CreatureManager.instance.NextInstanceId());
        core.SetMetaInfo(info);
        core.observeInfo = CreatureManager.instance.GetObserveInfo(info.id);
        core.SetSefiraBoss(this);
        core.speed = speed;
        core.sefira = Sefira;
        core.sefiraOrigin = core.sefira;
        core.GetMovableNode().SetActive(true);
        core.GetMovableNode().SetCurrentNode(node);

        GameObject obj = Prefab.LoadPrefab(CreatureLayer.creaturePrefabSrc);
        obj.name = "SefiraBossCore " + animName;
        if (CreatureLayer.currentLayer != null)
        {
            obj.transform.SetParent(CreatureLayer.currentLayer.transform, false);
        }
        CreatureUnit unit = obj.GetComponent<CreatureUnit>();
        unit.Init(core, animName);
        obj.SetActive(true);
        core.SetUnit(unit);
        _cores.Add(core);
        return core;
    }

    /// <summary>
    /// The play-speed control's panel that vetoes what the boss forbids, switched on, with the group
    /// it fades and the text it shows; null when the day's screen has no play-speed control.
    /// </summary>
    protected static T MakeBlockUI<T>(out CanvasGroup group, out Text text) where T : PlaySpeedSettingBlockedUI
    {
        group = null;
        text = null;
        if (PlaySpeedSettingUI.instance == null)
        {
            return null;
        }
        T ui = PlaySpeedSettingUI.instance.GetComponentInChildren<T>(true);
        group = ui.GetComponent<CanvasGroup>();
        text = ui.GetComponentInChildren<Text>(true);
        ui.gameObject.SetActive(true);
        return ui;
    }

    /// <summary>
    /// Fades in, holds, and fades out over the panel's show time.
    /// </summary>
    protected static AnimationCurve BlockUICurve
    {
        get { return new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(0.2f, 1f), new Keyframe(0.8f, 1f), new Keyframe(1f, 0f)); }
    }

    /// <summary>
    /// The same defence against every damage type.
    /// </summary>
    protected static DefenseInfo MakeDefense(float value)
    {
        DefenseInfo info = new DefenseInfo();
        info.R = value;
        info.W = value;
        info.B = value;
        info.P = value;
        return info;
    }
}
