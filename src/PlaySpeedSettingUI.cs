/*
 * The play-speed control of the day: the pause (space bar or its button) and the speed buttons
 * (keys 1 to 3: one, two and three times speed). Pauses go to GameManager under the caller that
 * asked (the player's own pause is STOPGAME; the manual, roulette, tutorials and in-game effects
 * pause under theirs, and only the same caller resumes). An event may take the control away
 * (BlockSetting, until ReleaseSetting by the same holder): the player's tries then raise the block
 * event instead. Boss screens may also veto single functions through their blocked-UI panels.
 * Those that follow the player's pause register with AddSpaceEvent and hear true on a pause,
 * false on a resume.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class PlaySpeedSettingUI : MonoBehaviour
{
    public delegate void BlockedUIEvent(int index);

    public delegate void SpaceEvent(bool paused);

    private static PlaySpeedSettingUI _instance;

    /// <summary>
    /// The control of the day's screen (the status HUD holds it); null where there is none.
    /// </summary>
    public static PlaySpeedSettingUI instance
    {
        get { return _instance; }
    }

    public float[] speedMultipliers = { 1f, 2f, 3f };
    public Image blockImage;
    public Text speedText;
    public List<PlaySpeedSettingBlockedUI> blockedUIs = new List<PlaySpeedSettingBlockedUI>();

    private readonly List<object> _blockers = new List<object>();
    private BlockedUIEvent _blockEvent;
    private SpaceEvent _spaceEvent;
    private int _speedIndex;

    /// <summary>
    /// False while an event holds the control.
    /// </summary>
    public bool available
    {
        get { return _blockers.Count == 0; }
    }

    public float CurrentSpeed
    {
        get { return speedMultipliers[_speedIndex]; }
    }

    private static GameManager Game
    {
        get { return GameManager.currentGameManager; }
    }

    private void Awake()
    {
        _instance = this;
    }

    private void OnDestroy()
    {
        if (_instance == this)
        {
            _instance = null;
        }
    }

    private void Update()
    {
        if (Game == null || Game.state == GameState.STOP)
        {
            return;
        }
        if (Input.GetKeyDown(KeyCode.Space))
        {
            OnClickPause();
        }
        else if (Input.GetKeyDown(KeyCode.Alpha1))
        {
            OnClickSpeed(0);
        }
        else if (Input.GetKeyDown(KeyCode.Alpha2))
        {
            OnClickSpeed(1);
        }
        else if (Input.GetKeyDown(KeyCode.Alpha3))
        {
            OnClickSpeed(2);
        }
    }

    public void OnPause(PAUSECALL caller)
    {
        if (Game != null)
        {
            Game.Pause(caller);
        }
    }

    public void OnResume(PAUSECALL caller)
    {
        if (Game != null)
        {
            Game.Resume(caller);
        }
    }

    /// <summary>
    /// The player's pause: pauses a running day, or resumes the day the player paused.
    /// </summary>
    public void OnClickPause()
    {
        if (Game == null)
        {
            return;
        }
        bool pausing = Game.state == GameState.PLAYING;
        if (IsBlocked(pausing ? PlaySpeedSettingBlockFunction.TIMESTOP_PAUSE : PlaySpeedSettingBlockFunction.TIMESTOP_RESUME, PlaySpeedSettingBlockFunction.TIMESTOP))
        {
            return;
        }
        if (pausing)
        {
            Game.Pause(PAUSECALL.STOPGAME);
        }
        else
        {
            Game.Resume(PAUSECALL.STOPGAME);
        }
        if (_spaceEvent != null)
        {
            _spaceEvent(Game.state == GameState.PAUSE);
        }
    }

    /// <summary>
    /// A speed button: 0 is normal speed, then two and three times.
    /// </summary>
    public void OnClickSpeed(int index)
    {
        if (index < 0 || index >= speedMultipliers.Length || IsBlocked(PlaySpeedSettingBlockFunction.SPEEDMULTIPLIER, PlaySpeedSettingBlockFunction.SPEEDMULTIPLIER))
        {
            return;
        }
        SetSpeed(index);
    }

    public void SetNormalSpeedForcely()
    {
        SetSpeed(0);
    }

    /// <summary>
    /// Ends any pause at once, whoever paused.
    /// </summary>
    public void ForcelyPlay()
    {
        if (Game != null && Game.state == GameState.PAUSE)
        {
            Game.Resume(Game.GetCurrentPauseCaller());
        }
    }

    public void AddSpaceEvent(SpaceEvent e)
    {
        _spaceEvent += e;
    }

    public void BlockSetting(object holder)
    {
        if (!_blockers.Contains(holder))
        {
            _blockers.Add(holder);
        }
    }

    public void ReleaseSetting(object holder)
    {
        _blockers.Remove(holder);
    }

    public void SetBlockEvent(BlockedUIEvent e)
    {
        _blockEvent = e;
    }

    public void ClearBlockEvent()
    {
        _blockEvent = null;
    }

    public void CallBlockEvent(int index)
    {
        if (_blockEvent != null)
        {
            _blockEvent(index);
        }
    }

    public void BlockImageSetActivate(bool state)
    {
        blockImage.gameObject.SetActive(state);
    }

    public void AddBlockedUI(PlaySpeedSettingBlockedUI ui)
    {
        if (!blockedUIs.Contains(ui))
        {
            blockedUIs.Add(ui);
        }
    }

    private void SetSpeed(int index)
    {
        _speedIndex = index;
        speedText.text = "x" + speedMultipliers[index];
        if (Game != null && Game.state == GameState.PLAYING)
        {
            Time.timeScale = speedMultipliers[index];
        }
    }

    /// <summary>
    /// Whether the player's try of function is refused: the control is held by an event (its
    /// block event is raised), or an active blocked-UI panel vetoes the function or its kind.
    /// </summary>
    private bool IsBlocked(PlaySpeedSettingBlockFunction function, PlaySpeedSettingBlockFunction kind)
    {
        if (!available)
        {
            CallBlockEvent((int)function);
            return true;
        }
        bool blocked = false;
        blockedUIs.RemoveAll(ui => ui == null);
        foreach (PlaySpeedSettingBlockedUI ui in blockedUIs.ToArray())
        {
            if (!ui.isActiveAndEnabled)
            {
                continue;
            }
            ui.OnTryFunction(function);
            foreach (PlaySpeedSettingBlockFunction tried in new[] { function, kind, PlaySpeedSettingBlockFunction.ALL })
            {
                if (ui.IsFunctionEnabled(tried))
                {
                    blocked = true;
                    if (ui.OnTryDisplay(tried))
                    {
                        ui.OnShow();
                    }
                    break;
                }
            }
        }
        return blocked;
    }
}
