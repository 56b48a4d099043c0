/*
 * A creature that kills workers while the game is paused. When its mood is bad and a pause from
 * the pause caller STOPGAME is released, it kills one random living agent or officer and shows the
 * running kill count as a Roman numeral on its room filter. At 12 or more kills, the next such
 * release starts a long sound instead, and OnFixedUpdate kills one worker per 1.75 seconds of its
 * playback until a kill fails. Then the count resets and the sound fades out. The kill count is
 * saved, and the filter pulses while the mood is bad or a multi-kill is running.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class ScytheClock : CreatureBase
{
    /// <summary>
    /// Both the kill threshold and the last index of the 13-entry numeral array, so clamping to it
    /// keeps text lookups in bounds.
    /// </summary>
    private const int MAX_KILL_IDX = 12;
    private const float FEELING_UP_AMOUNT = 15f;
    private const string DEFAULT_SOUND_SRC = "creature/ScytheClock/Clock_Default";
    private const string STOP_SOUND_SRC = "creature/ScytheClock/Clock_Stop";
    private const string STOP_ALL_SOUND_SRC = "creature/ScytheClock/Clock_ALL";
    private const float STOP_ALL_INTERVAL = 1.75f;

    private string[] _killCountTxtAry = {"I", "II", "III", "IV", "V", "VI", "VII", "VIII", "IX", "X", "XI", "XII", "XIII"};

    private ScytheClockAnim _animScript;
    private List<AgentUnit> _agents;
    private List<OfficerUnit> _officers;

    //처치 수, (저장됨)
    private int _killCount;
    private int _officerDeadCount;
    private int _agentDeadCount;
    /// <summary>
    /// Number of kills made in the current multi-kill run; any value above zero means a run is in
    /// progress.
    /// </summary>
    private int _multiKillingCount;

    //UI 요소
    private Text _countTxt;
    /// <summary>
    /// Pause caller stored by the previous space event that did not lead to a kill.
    /// </summary>
    private PAUSECALL _pauseCommand;
    private Sprite _skillAssassinate;
    private Sprite _skillMultiAssassinate;
    private IsolateFilter _assassinateFilter;
    /// <summary>
    /// Shared alpha of the filter and the count text.
    /// </summary>
    private float _filterAlpha;
    private float _filterAlphaChangeConst;

    //사운드
    private SoundEffectPlayer _defaultSound;
    private SoundEffectPlayer _stopSound;
    private SoundEffectPlayer _stopAllSound;
    private AutoTimer _timer;
    private bool _stopAllSoundFadeOut;

    private bool _isMultiKill;

    public override void OnInit()
    {
        base.OnInit();
        LoadScriptData();
    }

    public override Dictionary<string, object> GetSaveData()
    {
        // Only the kill count is saved; the other counters are reset at view init.
        Dictionary<string, object> dic = new Dictionary<string, object>();
        dic.Add("KillCount", _killCount);
        return dic;
    }
    public override void LoadData(Dictionary<string, object> dic)
    {
        object killCount;
        dic.TryGetValue("KillCount", out killCount);
        _killCount = (int)killCount;
    }

    public override void OnViewInit(CreatureUnit unit)
    {
        Initialize();
        base.OnViewInit(unit);
    }
    public override void OnStageStart()
    {
        var day = PlayerModel.instance.GetDay();
        // Saves on days divisible by 5, such as 0, 5 or 10.
        if(day % 5 == 0)
        {
            SaveScriptData();
        }

        _defaultSound = MakeSoundLoop(DEFAULT_SOUND_SRC);
    }

    /// <summary>
    /// Each step applies the warning pulse first, then advances any multi-kill run.
    /// </summary>
    public override void OnFixedUpdate(CreatureModel creature)
    {
        base.OnFixedUpdate(creature);

        var feelingState = model.GetFeelingState();
        if(feelingState == CreatureFeelingState.BAD || _multiKillingCount > 0)
        {
            Warn(true);
        }
        else
        {
            Warn(false);
        }

        if(_stopAllSound != null)
        {
            // Fires when the playback time, divided by 1.75 and truncated, equals the kills made
            // so far: at 0 seconds the first kill happens and the count becomes 1, and at 3.6
            // seconds the index is 2, so the third kill follows.
            if((int)(_stopAllSound.src.time / STOP_ALL_INTERVAL) == _multiKillingCount)
            {
                if(!KillOnce(10f))
                {
                    // A failed kill ends the run by fading the sound, resetting both counters to
                    // zero, and showing the single sprite with numeral I.
                    _stopAllSoundFadeOut = true;
                    _multiKillingCount = 0;
                    _killCount = 0;
                    _assassinateFilter.renderSprite = _skillAssassinate;
                    _countTxt.text = _killCountTxtAry[_killCount];
                }
                else
                {
                    _multiKillingCount++;
                }
            }
        }

        if(_stopAllSoundFadeOut)
        {
            _stopAllSoundFadeOut = false;
            if (!_timer.isInitialized)
                _timer.Init();
            // A one-shot 0.2 second timer on fixed update begins the fade.
            _timer.StartTimer(0.2f, FadeOutSound, false, AutoTimer.UpdateMode.FIXEDUPDATE);
        }
    }
    /// <summary>
    /// Each call lowers the volume by 0.1 and re-arms for 0.3 seconds until the volume reaches 0.1
    /// or less; then it stops the sound and destroys the timer.
    /// </summary>
    private void FadeOutSound()
    {
        if(_stopAllSound != null)
        {
            _stopAllSound.src.volume -= 0.1f;
            if(_stopAllSound.src.volume <= 0.1f)
            {
                _stopAllSound.Stop();
                AutoTimer.Destroy(_timer);
            }
            else
            {
                _timer.StartTimer(0.3f);
            }
        }
    }
    public override void OnEnterRoom(UseSkill skill)
    {
        base.OnEnterRoom(skill);
    }
    public override void OnReleaseWork(UseSkill skill)
    {
        base.OnReleaseWork(skill);
    }

    public override void OnStageRelease()
    {
        base.OnStageRelease();
    }
    public override void OnStageEnd()
    {
        base.OnStageEnd();
    }

    public override void RoomSpriteInit()
    {
        base.RoomSpriteInit();
        // Sprites are named by the creature's metadata id, with suffix _1 for single and _2 for
        // multi assassination.
        _skillAssassinate = Resources.Load<Sprite>("Sprites/CreatureSprite/Isolate/Skill/" + model.metadataId + "_1");
        _skillMultiAssassinate = Resources.Load<Sprite>("Sprites/CreatureSprite/Isolate/Skill/" + model.metadataId + "_2");
        _assassinateFilter = Unit.room.AddFilter(Unit.room.StateFilter);
        _assassinateFilter.renderAnim.enabled = false;
        _assassinateFilter.renderColor = new Color(1, 1, 1, _filterAlpha);
        _assassinateFilter.transform.GetChild(0).gameObject.SetActive(true);
        // The text canvas gets the sprite renderer's sorting order, so the numeral sits at the
        // filter's layer.
        _assassinateFilter.transform.GetChild(0).GetComponent<Canvas>().sortingOrder = _assassinateFilter.GetComponent<SpriteRenderer>().sortingOrder;
        _countTxt = _assassinateFilter.transform.GetChild(0).GetComponentInChildren<Text>();
        _countTxt.color = new Color(0, 0, 0, 1);

        // A saved count of 12 or more shows XIII and the multi sprite as soon as the room loads.
        if(_killCount >= MAX_KILL_IDX)
        {
            _assassinateFilter.renderSprite = _skillMultiAssassinate;
            _countTxt.text = _killCountTxtAry[MAX_KILL_IDX];
        }
        else
        {
            _assassinateFilter.renderSprite = _skillAssassinate;
            _countTxt.text = _killCountTxtAry[_killCount];
        }
    }

    /// <summary>
    /// While warning, alpha climbs by 0.01 per call from below 0.75, turns down once it reaches 1,
    /// and turns up again below 0.75, so after the first ramp it pulses between about 0.75 and 1.
    /// Turning the warning off drops it to 0 at once.
    /// </summary>
    private void Warn(bool isWarn)
    {
        if(!isWarn)
        {
            _filterAlpha = 0;
        }
        else
        {
            if(_filterAlpha < 0.75f)
            {
                _filterAlphaChangeConst = 0.01f;
            }
            else if(_filterAlpha >= 1)
            {
                _filterAlphaChangeConst = -0.01f;
            }
            _filterAlpha += _filterAlphaChangeConst;
            
        }
        _assassinateFilter.renderColor = new Color(1, 1, 1, _filterAlpha);
        _countTxt.color = new Color(1, 1, 1, _filterAlpha);
    }
    private void Initialize()
    {
        // A new timer on every view init, so an earlier fade cannot carry over.
        _timer = new AutoTimer();
        _timer.Init();
        _officerDeadCount = 0;
        _agentDeadCount = 0;
        _multiKillingCount = 0;
        _filterAlpha = 0f;

        _agents = AgentLayer.currentLayer.GetAgentList();
        _officers = OfficerLayer.currentLayer.GetOfficerList();

        _animScript = new ScytheClockAnim();
        _animScript.SetScript(this);

        _stopAllSoundFadeOut = false;

        _isMultiKill = false;

        // Both handlers are registered on the same space event and get the same state value.
        PlaySpeedSettingUI.instance.AddSpaceEvent(Assassination);
        PlaySpeedSettingUI.instance.AddSpaceEvent(SetSoundState);
    }

    /// <summary>
    /// True resumes and false pauses each of the three sounds that exists.
    /// </summary>
    private void SetSoundState(bool state)
    {
        if(state)
        {
            if(_defaultSound != null)
            {
                _defaultSound.src.UnPause();
            }
            if(_stopSound != null)
            {
                _stopSound.src.UnPause();
            }
            if(_stopAllSound != null)
            {
                _stopAllSound.src.UnPause();
            }
        }
        else
        {
            if(_defaultSound != null)
            {
                _defaultSound.src.Pause();
            }
            if(_stopSound != null)
            {
                _stopSound.src.Pause();
            }
            if(_stopAllSound != null)
            {
                _stopAllSound.src.Pause();
            }
        }
    }

    void Assassination(bool state)
    {
        bool isTimeStop = state;
        
        // Acts only when this event's state is true and the stored pause caller is STOPGAME; any
        // other event just stores the current caller.
        if(isTimeStop && _pauseCommand == PAUSECALL.STOPGAME)
        {
            var feelingState = model.GetFeelingState();
            // The mood has to be bad, and no multi-kill may be running.
            if(feelingState != CreatureFeelingState.BAD || _multiKillingCount > 0)
            {
                return;
            }

            if(_killCount < MAX_KILL_IDX)
            {
                // The stop sound is restarted only when a worker was actually killed.
                if(KillOnce(FEELING_UP_AMOUNT))
                {
                    if(_stopSound != null)
                    {
                        _stopSound.Stop();
                    }
                    _stopSound = MakeSound(STOP_SOUND_SRC);
                }
            }
            else
            {
                // At 12 or more kills, this starts the multi-kill sound only if no run is going;
                // OnFixedUpdate then makes the kills.
                if(_multiKillingCount == 0)
                {
                    _stopAllSound = MakeSound(STOP_ALL_SOUND_SRC);
                }
            }
            if(model.GetFeelingState() != CreatureFeelingState.BAD)
            {
                Warn(false);
            }
            // The index is clamped, so a count of 14 still shows XIII.
            _countTxt.text = _killCountTxtAry[(_killCount <= MAX_KILL_IDX) ? _killCount : MAX_KILL_IDX];

            if(_killCount >= MAX_KILL_IDX)
            {
                _assassinateFilter.renderSprite = _skillMultiAssassinate;
                _isMultiKill = true;
            }
        }
        else
        {
            _pauseCommand = GameManager.currentGameManager.GetCurrentPauseCaller();
        }
    }

    private bool KillOnce(float feelup)
    {
        // Fails at exactly 25 kills, while the creature is in the OBSERVE state, or when no agent
        // or officer is alive.
        if(_killCount == 25 || model.state == CreatureState.OBSERVE)
        {
            return false;
        }
        List<WorkerModel> _willKill = new List<WorkerModel>();
        foreach(AgentUnit obj in AgentLayer.currentLayer.GetAgentList())
        {
            if(!obj.model.IsDead())
            {
                _willKill.Add(obj.model);
            }
        }
        foreach(OfficerUnit obj in OfficerLayer.currentLayer.GetOfficerList())
        {
            if(!obj.model.IsDead())
            {
                _willKill.Add(obj.model);
            }
        }

        if(_willKill.Count <= 0)
        {
            return false;
        }

        // Unity's integer Range excludes its maximum, so every living worker in the list can be
        // picked.
        int rand = UnityEngine.Random.Range(0, _willKill.Count);
        var target = _willKill[rand];
        target.Die();
        _willKill.Remove(target);

        _killCount += 1;
        return true;
    }
}
