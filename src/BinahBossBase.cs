/*
 * Binah's core suppression: the Binah core (BinahCoreScript) walks the departments and fights
 * through its three phases; the suppression is cleared when the core is beaten in the last one.
 * From the third phase a blizzard covers the screen (StartBlizzardEffect: DEFAULT while it fights,
 * GAGING while it raises its thorns, GROGGY, lighter, while it is stunned) and time may not be
 * stopped (BinahPlaySpeedBlockUI).
 */
using System.Collections.Generic;
using BinahBoss;
using UnityEngine;
using UnityEngine.UI;

public class BinahBossBase : SefiraBossBase
{
    public enum BlizzardEffect
    {
        DEFAULT,
        GROGGY,
        GAGING
    }

    /// <summary>
    /// Maximum health handed to MakeCore when the core is built each stage.
    /// </summary>
    public const int coreMaxHp = 3000;

    private BinahCoreScript _core;
    private GameStatusUI.BinahPlaySpeedBlockUI _blockUI;
    private CameraFilterPack_Blizzard _blizzard;

    public BinahBossBase() : base(SefiraEnum.BINAH)
    {
    }

    public override void OnStageStart()
    {
        base.OnStageStart();
        // Ids are BinahDefenseType + 1: DEFAULT, RESIST, IMMUNE, FATAL.
        Dictionary<string, DefenseInfo> defense = new Dictionary<string, DefenseInfo>();
        defense.Add("1", MakeDefense(1f));
        defense.Add("2", MakeDefense(0.5f));
        defense.Add("3", MakeDefense(0f));
        defense.Add("4", MakeDefense(2f));
        // The core starts at the centre node of Binah's passage, with defaultSpeed and the defence
        // table above.
        _core = MakeCore("BinahCoreScript", "BinahCore", coreMaxHp, BinahCoreScript.defaultSpeed, defense, Sefira.sefiraPassage.centerNode).script as BinahCoreScript;
        // The base is handed over before the core's OnStageStart; the core's overloads and its
        // lines reach this base through BossBase.
        _core.SetBossBase(this);
        _core.OnStageStart();

        CanvasGroup group;
        Text text;
        // When MakeBlockUI returns null, the rest of the block UI set-up is skipped.
        _blockUI = MakeBlockUI<GameStatusUI.BinahPlaySpeedBlockUI>(out group, out text);
        if (_blockUI != null)
        {
            _blockUI.group = group;
            _blockUI.textDisplayed = text;
            _blockUI.curve = BlockUICurve;
            _blockUI.SetBinah(_core);
            _blockUI.SetText(GetDefaultDescs());
        }
    }

    /// <summary>
    /// The list's count is the next index asked for: with entries 0, 1 and 2, the call at index 3
    /// fails and three lines are returned. With none, one empty string is returned, so the UI still
    /// gets a one-entry array.
    /// </summary>
    private string[] GetDefaultDescs()
    {
        List<string> list = new List<string>();
        string desc;
        while (SefiraBossManager.Instance.TryGetBossDesc(sefiraEnum, SefiraBossDescType.DEFAULT, list.Count, out desc))
        {
            list.Add(desc);
        }
        if (list.Count == 0)
        {
            list.Add(string.Empty);
        }
        return list.ToArray();
    }

    /// <summary>
    /// Drives the core each frame; while _core is null, before the stage starts or after release,
    /// nothing runs.
    /// </summary>
    public override void Update()
    {
        if (_core != null)
        {
            _core.Update();
        }
    }

    /// <summary>
    /// The core has entered its next phase.
    /// </summary>
    public void OnChangePhase()
    {
        Debug.Log("[SefiraBoss] Binah core enters " + _core.Phase);
        // Only entering P3 starts the blizzard; reaching END leaves it on until OnCleared or
        // OnStageRelease stops it.
        if (_core.Phase == BinahPhase.P3)
        {
            StartBlizzardEffect(BlizzardEffect.DEFAULT);
        }
    }

    public void StartBlizzardEffect(BlizzardEffect effect)
    {
        // The filter is added to the main camera once and reused; with no main camera nothing is
        // stored, so a later call tries again.
        if (_blizzard == null)
        {
            if (Camera.main == null)
            {
                return;
            }
            _blizzard = Camera.main.gameObject.AddComponent<CameraFilterPack_Blizzard>();
        }
        // Every call re-enables the filter, because StopBlizzardEffect only disables it, then sets
        // its values for the chosen state.
        _blizzard.enabled = true;
        switch (effect)
        {
            case BlizzardEffect.DEFAULT:
                _blizzard._Speed = 1f;
                _blizzard._Size = 1f;
                _blizzard._Fade = 0.5f;
                break;
            case BlizzardEffect.GROGGY:
                _blizzard._Speed = 0.3f;
                _blizzard._Size = 0.5f;
                _blizzard._Fade = 0.2f;
                break;
            case BlizzardEffect.GAGING:
                _blizzard._Speed = 3f;
                _blizzard._Size = 2f;
                _blizzard._Fade = 1f;
                break;
        }
    }

    private void StopBlizzardEffect()
    {
        if (_blizzard != null)
        {
            // Disabled, not removed, so the next StartBlizzardEffect reuses the same component.
            _blizzard.enabled = false;
        }
    }

    public override bool IsCleared()
    {
        // False before the core is built and after OnStageRelease has dropped it.
        return _core != null && _core.Phase == BinahPhase.END;
    }

    public override void OnCleared()
    {
        base.OnCleared();
        StopBlizzardEffect();
    }

    public override void OnStageRelease()
    {
        // Blizzard, block UI and core are torn down before the base's own release; clearing _core
        // leaves Update idle and IsCleared false.
        StopBlizzardEffect();
        if (_blockUI != null)
        {
            Object.Destroy(_blockUI.gameObject);
            _blockUI = null;
        }
        if (_core != null)
        {
            _core.InterruptClear();
            _core.ClearWave();
            _core = null;
        }
        base.OnStageRelease();
    }
}
