/*
 * Runs a scripted story scene: LoadStory joins the command lists of the requested scenes, pushes
 * them onto a stack and LoadNextLine pops and runs them one after another. Each command is
 * dispatched by its runtime type to a handler that returns true when the next command should run
 * at once, or false to pause until an event arrives. Dialogue clicks, skip ticks, selection
 * buttons, the wait timer and the end of the ending video all reach the paused command through
 * ProcessCommandEvent, which resumes the run when the handler returns true. When the stack
 * empties, End calls the callback given to SetEndCallback. Camera filter commands add effect
 * components to Camera.main or to a camera named "UICamera" and track them so a later command or
 * Clear can destroy them. Init must be called once before anything else, since it builds the
 * dispatch tables and the speak log list.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using System;
using System.Linq;
using UnityEngine.SceneManagement;

/// <summary>
///  스토리의 실행을 담당
/// </summary>
public class StoryUI : MonoBehaviour {
    /// <summary>
    /// Scene references assigned in the Inspector; Init, LoadStory and the command handlers use
    /// them without null checks, except dayCount, which Init treats as optional.
    /// </summary>
    public StoryDialogueUI dialogueUI;
    public StorySelectionUI selectionUI;
    public StoryStandingCGRootUI standingCGRootUI;
    public GameObject dayUIRoot;
    public Text dayCount;
    public StoryCGCanvas CGCanvas; // 전체적으로 이펙트동작을 담당하는 Canvas
    public Canvas storyCanvas;
    public PostEndingCanvas endingCanvas;
    /// <summary>
    /// Receives the background and move-free background change commands; frontCGEffecter below
    /// receives the cg and remove_cg commands, so the two image layers fade independently.
    /// </summary>
    public StoryCGFadeEffecter backgroundEffecter;
    public StoryCGFadeEffecter frontCGEffecter;
    public StorySefiraInfoUI sefiraInfoUI;
    public StorySpeakLogUI speakLogUI;
    public StoryOptionUI optionUI;
    public SettingWindow settingWindow;
    /// <summary>
    /// Played when a dialogue line is advanced by a click, but not while skipping, so fast skipping
    /// stays silent.
    /// </summary>
    public AudioClipPlayer storyClick;

    private string StoryClick = "StoryClick";

    // partial UI
    private bool _bInit = false; // 초기화가 되었는지 안되었는지. 리프레시 할 때 초기화
    /// <summary>
    /// Turned on and off by OnClickSkip; cleared by a dialogue click, a selection, a select
    /// command, Clear and End, so skipping never runs through a choice.
    /// </summary>
    private bool _skipping = false; // 스킵 중이가? -> FixedUpdate에서 체크
    /// <summary>
    /// While false, IsSkipping reports false, so neither the skip toggle nor Left Shift can advance
    /// dialogue while the UI is hidden by a hide_ui command.
    /// </summary>
    private bool _uiActive = true;
    /// <summary>
    /// Set by the ending command; Update then watches the ending canvas video player every frame.
    /// </summary>
    private bool _isPlayingVideo = false;
    /// <summary>
    /// Keeps VIDEO_END from being sent before the player has actually begun, because isPlaying is
    /// still false during the frames before playback starts.
    /// </summary>
    private bool _videoStarted = false;

    // inner variables
    private Dictionary<string, CharacterVar> _characters = new Dictionary<string, CharacterVar>();
    /// <summary>
    /// The command that receives events; ProcessCommandEvent ignores every event while this is
    /// null, which is the state before loading and after End.
    /// </summary>
    private StoryScriptCommandData _curCmd; // 현재 실행되는 명령어. 이 변수가 null이 되면 종료임
    /// <summary>
    /// Pending commands with the next one on top; nested blocks from list, if and select commands
    /// are pushed above the remaining lines so they run first.
    /// </summary>
    private Stack<StoryScriptCommandData> _cmdStack = new Stack<StoryScriptCommandData>();
    /// <summary>
    /// Keyed by exact runtime type, so a command whose type has no entry throws
    /// KeyNotFoundException when it is dispatched.
    /// </summary>
    private Dictionary<Type, CommandFunc> _commandTable;
    /// <summary>
    /// Handlers for the exclusive camera_filter command, which keeps at most one tracked filter on
    /// each camera.
    /// </summary>
    private Dictionary<StoryScriptCameraFilter, CallbackFunc> _filterTable;

    /// <summary>
    /// The exclusive filter currently on the main camera; the UI camera counterpart is two lines
    /// below. Both are destroyed before the next camera_filter command installs its filter.
    /// </summary>
    private MonoBehaviour _currentCameraFilter;
    /// <summary>
    /// Filters added by add_filter on the main camera, one entry per filter kind, so the same kind
    /// can be replaced or removed without touching the others.
    /// </summary>
    private Dictionary<StoryScriptCameraFilter, MonoBehaviour> _currentCameraFilterTable = new Dictionary<StoryScriptCameraFilter, MonoBehaviour>();
    private MonoBehaviour _currentUICameraFilter;
    /// <summary>
    /// Same as the table above but for components placed on the camera named "UICamera".
    /// </summary>
    private Dictionary<StoryScriptCameraFilter, MonoBehaviour> _currentUICameraFilterTable = new Dictionary<StoryScriptCameraFilter, MonoBehaviour>();
    /// <summary>
    /// Handlers for add_filter, each creating one filter component and recording it under its own
    /// enum key.
    /// </summary>
    private Dictionary<StoryScriptCameraFilter, AddFilterFunc> _filterAddTable;

    // external access
    public bool initialized {
        // Lets callers check whether Init has run before loading a story.
        get { return _bInit; }
    }

    /// <summary>
    /// Recreates the character, speak log and filter tracking collections, builds both dispatch
    /// tables and wires the option buttons; Update, FixedUpdate and the click handlers do nothing
    /// until this sets _bInit, and LoadStory relies on the tables and the log list created here.
    /// </summary>
    public void Init() // 반드시 초기화를 해줘야됨!, 원래는 Start()에서 해줬는데 다른 상황에 씬 로드의 초기같은 이유로 따로 떨어짐
    {
        _bInit = true;
        _characters = new Dictionary<string, CharacterVar>();
        _speakLogs = new List<SpeakLog>();

        _currentCameraFilterTable = new Dictionary<StoryScriptCameraFilter, MonoBehaviour>();
        _currentUICameraFilterTable = new Dictionary<StoryScriptCameraFilter, MonoBehaviour>();

        // Starts with the story canvases visible and the ending canvas hidden; LoadStory and Clear
        // restore this same state.
        CGCanvas.gameObject.SetActive(true);
        storyCanvas.gameObject.SetActive(true);
        endingCanvas.gameObject.SetActive(false);

        // Both tables must exist before the first command is dispatched, otherwise LoadNextLine
        // and the filter commands would index a null dictionary.
        InitCommandTable();
        InitFilterTable();

        // UI 초기화
        selectionUI.SetOnSelectListener(OnSelectSelection);
        sefiraInfoUI.Init();
        // Each option button gets an open and a close delegate per event type: settings open the
        // manual and close the setting window, the log button shows and hides the speak log, and
        // the sefira button opens and closes its info window.
        optionUI.SetOpenDelegate(ManualUI.Instance.OpenManual, StoryOptionUI.EventType.SETTING);
        optionUI.SetOpenDelegate(OnClickLogOpen, StoryOptionUI.EventType.LOG);
        optionUI.SetOpenDelegate(sefiraInfoUI.OpenWindow, StoryOptionUI.EventType.SEFIRA);
        optionUI.SetCloseDelegate(StoryOptionUI.EventType.SETTING, settingWindow.CloseWindow);
        optionUI.SetCloseDelegate(StoryOptionUI.EventType.LOG, OnClickLogClose);
        optionUI.SetCloseDelegate(StoryOptionUI.EventType.SEFIRA, sefiraInfoUI.CloseWindow);
        // Shows the day one-based: when GetDay() returns 0 the label reads "Day 1".
        if (dayCount != null)
            dayCount.text = "Day "+(PlayerModel.instance.GetDay()+1);
        // Makes _uiActive true so skipping is allowed from the start.
        ShowUI();
        optionUI.gameObject.SetActive(true);
    }

    /// <summary>
    /// Removes every standing CG and forgets every id, so commands that still name an old character
    /// after this are treated as if it was never declared until a new character command adds it
    /// again.
    /// </summary>
    public void ClearCharacter()
    {
        standingCGRootUI.DisappearAllWithRemoving();
        _characters.Clear();
    }

    public void OnClickLogOpen()
    {
        // The log window being active also blocks ProcessDialogue, so dialogue cannot advance
        // behind it.
        speakLogUI.Show();
    }

    public void OnClickLogClose()
    {
        speakLogUI.Hide();
    }

    /// <summary>
    /// Sets the flag that IsSkipping checks and shows the day label and the skip control together.
    /// </summary>
    private void ShowUI() {
        _uiActive = true;
        dayUIRoot.SetActive(true);
        dialogueUI.ShowSkipUI();
    }

    /// <summary>
    /// Hides the day label and skip control and disables skipping until ShowUI runs again from a
    /// show_ui command, Init or LoadStory.
    /// </summary>
    private void HideUI() {
        _uiActive = false;
        dayUIRoot.SetActive(false);
        dialogueUI.HideSkipUI();
    }
    
    /// <summary>
    /// Only hides the option bar; Init and LoadStory make it visible again.
    /// </summary>
    private void HideOption()
    {
        optionUI.gameObject.SetActive(false);
    }

    /// <summary>
    /// Skipping needs the UI to be shown and then either the toggled skip mode or Left Shift held
    /// down, so Shift works as a temporary skip without changing the toggle.
    /// </summary>
    private bool IsSkipping() {
        if (!_uiActive) return false;
        return _skipping || Input.GetKey(KeyCode.LeftShift);
    }

    /// <summary>
    /// Drives the two time-based resumptions: the end of the ending video and the end of a wait
    /// command.
    /// </summary>
    private void Update() {
        if (!_bInit) return;

        if (_isPlayingVideo)
        {
            // For example, the frames before playback begins change nothing, the first playing
            // frame sets _videoStarted, and the first frame after playback stops sends VIDEO_END
            // to the current command.
            if (endingCanvas.vp.isPlaying)
                _videoStarted = true;
            else if (_videoStarted)
            {
                ProcessCommandEvent(StoryScriptCommandEventEnum.VIDEO_END);
            }
        }

        // 대기시간 타이머
        if (_waitTimer > 0.0f) {
            _waitTimer -= Time.deltaTime;
            if (_waitTimer <= 0.0f) {
                ProcessCommandEvent(StoryScriptCommandEventEnum.TIMER_END);
            }
        }
    }

    /// <summary>
    /// Runs the skip at the fixed physics rate, so skip speed follows the fixed timestep rather
    /// than the frame rate.
    /// </summary>
    private void FixedUpdate() {
        if (!_bInit) return;

        if (IsSkipping()) // 스킵은 FixedUpdate에서!
        {
            // Each tick acts like one dialogue click: a sentence still typing is completed on one
            // tick and the line is advanced on a later tick.
            ProcessDialogue();
        }
    }

    /// <summary>
    /// Maps each command data type to its handler; every handler has the CommandFunc signature and
    /// reads its own data from _curCmd.
    /// </summary>
    private void InitCommandTable() {
        _commandTable = new Dictionary<Type, CommandFunc>();
        _commandTable.Add(typeof(StoryScriptCommandList), Command_list);
        _commandTable.Add(typeof(StoryScriptCommand_call), Command_call);
        _commandTable.Add(typeof(StoryScriptCommand_wait), Command_wait);
        _commandTable.Add(typeof(StoryScriptCommand_character), Command_character);
        _commandTable.Add(typeof(StoryScriptCommand_bgm), Command_bgm);
        _commandTable.Add(typeof(StoryScriptCommand_sound), Command_sound);
        _commandTable.Add(typeof(StoryScriptCommand_camera_filter), Command_camera_filter);
        _commandTable.Add(typeof(StoryScriptCommand_add_filter_default), Command_add_filter);
        _commandTable.Add(typeof(StoryScriptCommand_remove_filter), Command_remove_filter);
        _commandTable.Add(typeof(StoryScriptCommand_background), Command_background);
        _commandTable.Add(typeof(StoryScriptCommand_move_background), Command_move_background);
        _commandTable.Add(typeof(StoryScriptCommand_cg), Command_cg);
        _commandTable.Add(typeof(StoryScriptCommand_remove_cg), Command_remove_cg);
        _commandTable.Add(typeof(StoryScriptCommand_postion), Command_position);
        _commandTable.Add(typeof(StoryScriptCommand_disappear), Command_disappear);
        _commandTable.Add(typeof(StoryScriptCommand_speak), Command_speak);
        _commandTable.Add(typeof(StoryScriptCommand_set_anim), Command_set_anim);
        _commandTable.Add(typeof(StoryScriptCommand_var_set), Command_var_set);
        _commandTable.Add(typeof(StoryScriptCommand_var_set_random), Command_var_set_random);
        _commandTable.Add(typeof(StoryScriptCommand_dialogue_box), Command_dialogue_box);
        _commandTable.Add(typeof(StoryScriptCommand_show_exdiag), Command_show_exdiag);
        _commandTable.Add(typeof(StoryScriptCommand_hide_exdiag), Command_hide_exdiag);
        _commandTable.Add(typeof(StoryScriptCommand_show_ui), Command_show_ui);
        _commandTable.Add(typeof(StoryScriptCommand_hide_ui), Command_hide_ui);
        _commandTable.Add(typeof(StoryScriptCommand_hide_option), Command_hide_option);
        _commandTable.Add(typeof(StoryScriptCommand_select), Command_select);
        _commandTable.Add(typeof(StoryScriptCommand_if), Command_if);
        _commandTable.Add(typeof(StoryScriptCommand_return_title), Command_return_title);
        _commandTable.Add(typeof(StoryScriptCommand_ending), Command_ending);
    }
    /// <summary>
    /// NONE exists only in the exclusive table and the fade and effect variants exist only in the
    /// add table, so a filter value used with the command that has no entry for it throws
    /// KeyNotFoundException.
    /// </summary>
    private void InitFilterTable() {
        _filterTable = new Dictionary<StoryScriptCameraFilter, CallbackFunc>();
        _filterTable.Add(StoryScriptCameraFilter.NONE, Filter_none);
        _filterTable.Add(StoryScriptCameraFilter.TV_DISTORTED, Filter_TV_distort);
        _filterTable.Add(StoryScriptCameraFilter.TV_TILES, Filter_TV_tiles);
        _filterTable.Add(StoryScriptCameraFilter.GRAYSCALE, Filter_Grayscale);
        _filterTable.Add(StoryScriptCameraFilter.COLOR_SEPIA, Filter_Color_sepia);

        _filterAddTable = new Dictionary<StoryScriptCameraFilter, AddFilterFunc>();
        _filterAddTable.Add(StoryScriptCameraFilter.TV_DISTORTED, Add_Filter_TV_distort);
        _filterAddTable.Add(StoryScriptCameraFilter.TV_DISTORTED_FADE, Add_Filter_TV_distort_fade);
        _filterAddTable.Add(StoryScriptCameraFilter.TV_TILES, Add_Filter_TV_tiles);
        _filterAddTable.Add(StoryScriptCameraFilter.GRAYSCALE, Add_Filter_Grayscale);
        _filterAddTable.Add(StoryScriptCameraFilter.COLOR_SEPIA, Add_Filter_Color_sepia);
        _filterAddTable.Add(StoryScriptCameraFilter.BLUR_BLOOM, Add_Filter_Blur_bloom);
        _filterAddTable.Add(StoryScriptCameraFilter.TV_OLD_MOVIE2, Add_Filter_TV_oldMovie_2);
        _filterAddTable.Add(StoryScriptCameraFilter.AAA_SUPER_HEXAGON, Add_Filter_AAA_super_hexagon);
        _filterAddTable.Add(StoryScriptCameraFilter.AAA_SUPER_COMPUTER, Add_Filter_AAA_super_computer);
        _filterAddTable.Add(StoryScriptCameraFilter.AAA_WATER_DROP, Add_Filter_AAA_water_drop);
        _filterAddTable.Add(StoryScriptCameraFilter.BLURE_TILT_SHIFT, Add_Filter_Blur_tilt_shift);
        _filterAddTable.Add(StoryScriptCameraFilter.VISION_RAINBOW, Add_Filter_Vision_Rainbow);
        _filterAddTable.Add(StoryScriptCameraFilter.AAA_BLOOD_HIT, Add_Filter_Blood_Hit);
        _filterAddTable.Add(StoryScriptCameraFilter.AAA_BLOOD, Add_Filter_Blood);
        _filterAddTable.Add(StoryScriptCameraFilter.TV_VIGNETTING, Add_TV_Vignetting);
        _filterAddTable.Add(StoryScriptCameraFilter.D_COMPUTER, Add_3d_computer);
        _filterAddTable.Add(StoryScriptCameraFilter.AAA_SUPER_COMPUTER1, Add_super_computer1);
        _filterAddTable.Add(StoryScriptCameraFilter.TV_ARCADE2, Add_tv_arcade2);
        _filterAddTable.Add(StoryScriptCameraFilter.NIGHTVISION3, Add_nightvision3);
        _filterAddTable.Add(StoryScriptCameraFilter.NOISE_TV1, Add_noise_tv1);
        _filterAddTable.Add(StoryScriptCameraFilter.NOISE_TV2, Add_noise_tv2);
        _filterAddTable.Add(StoryScriptCameraFilter.NOISE_TV3, Add_noise_tv3);
        _filterAddTable.Add(StoryScriptCameraFilter.TV_ARTEFACT1, Add_tv_artefact1);
        _filterAddTable.Add(StoryScriptCameraFilter.TV_ARTEFACT2, Add_tv_artefact2);
        _filterAddTable.Add(StoryScriptCameraFilter.MATRIX, Add_matrix);
        _filterAddTable.Add(StoryScriptCameraFilter.DISTORTION_WATER_DROP, Add_distortion_water_drop);
        _filterAddTable.Add(StoryScriptCameraFilter.ATMOSPHERE_RAIN_PRO, Add_atmosphere_rain_pro);
        _filterAddTable.Add(StoryScriptCameraFilter.EARTHQUAKE, Add_earthquake);
        _filterAddTable.Add(StoryScriptCameraFilter.EARTHQUAKE2, Add_earthquake2);
        _filterAddTable.Add(StoryScriptCameraFilter.DISTORTION_HEAT, Add_Distortion_Heat);
        _filterAddTable.Add(StoryScriptCameraFilter.DISTORTION_DREAM, Add_Distortion_Dream);
        _filterAddTable.Add(StoryScriptCameraFilter.DISTORTION_DREAM2, Add_Distortion_Dream2);
        _filterAddTable.Add(StoryScriptCameraFilter.LIGHT_WATER, Add_Light_Water);
        _filterAddTable.Add(StoryScriptCameraFilter.GLITCH_MOZAIC, Add_Glitch_Mozaic);
        _filterAddTable.Add(StoryScriptCameraFilter.TV_COMPRESSION, Add_Tv_Compression);
        _filterAddTable.Add(StoryScriptCameraFilter.FX_DRUNK, Add_Fx_Drunk);
        _filterAddTable.Add(StoryScriptCameraFilter.FX_DRUNK2, Add_Fx_Drunk2);
        _filterAddTable.Add(StoryScriptCameraFilter.FX_DRUNK3, Add_Fx_Drunk3);
        _filterAddTable.Add(StoryScriptCameraFilter.FX_GLITCH3, Add_Fx_Glitch3);
        _filterAddTable.Add(StoryScriptCameraFilter.FX_DRUNK4, Add_Fx_Drunk4);
        _filterAddTable.Add(StoryScriptCameraFilter.BLIZZARD, Add_Blizzard);
        _filterAddTable.Add(StoryScriptCameraFilter.ATMOSPHERE_RAIN, Add_Atmosphere_Rain);
        _filterAddTable.Add(StoryScriptCameraFilter.DISTORTION_SHOCKWAVE, Add_Distortion_Shockwave);
        _filterAddTable.Add(StoryScriptCameraFilter.BLUR_BLURRY, Add_Blur_Blurry);
        _filterAddTable.Add(StoryScriptCameraFilter.DISTORTION_FLAG, Add_Distortion_Flag);
        _filterAddTable.Add(StoryScriptCameraFilter.NOISE_TV_2, Add_Noise_Tv_2);
        _filterAddTable.Add(StoryScriptCameraFilter.BROKEN_SCREEN, Add_Broken_Screen);
        _filterAddTable.Add(StoryScriptCameraFilter.TV_BROKEN_GLASS, Add_Tv_Broken_Glass);
        _filterAddTable.Add(StoryScriptCameraFilter.DISTORTION_NOISE, Add_Distortion_Noise);
        _filterAddTable.Add(StoryScriptCameraFilter.TV_REWIND, Add_Tv_Rewind);
        _filterAddTable.Add(StoryScriptCameraFilter.BLUR_FOCUS, Add_Blur_Focus);
        _filterAddTable.Add(StoryScriptCameraFilter.WING, Add_Wing);
        _filterAddTable.Add(StoryScriptCameraFilter.FIRE_GRADIENT, Add_Fire_Gradient);
        _filterAddTable.Add(StoryScriptCameraFilter.TV_NOISE, Add_Tv_Noise);
        _filterAddTable.Add(StoryScriptCameraFilter.TV_VHS, Add_Tv_Vhs);

    }

    /// <summary>
    /// Called by End each time a story finishes; End invokes it without a null check, so it must be
    /// set before a story can reach its end.
    /// </summary>
    private StoryEndFunc _storyEndCallback;
    public delegate void StoryEndFunc();
    public void SetEndCallback(StoryEndFunc callback)
    {
        _storyEndCallback = callback;
    }
    
    /// <summary>
    /// Accepts several scene ids and plays their commands back to back in the order given; ids for
    /// which GetSceneData returns null are skipped.
    /// </summary>
    public void LoadStory(params string[] ids) {
        // Clear destroys the previous filters, characters, pending commands and CG resources
        // before the new story is set up.
        Clear();
        ShowUI();
        optionUI.gameObject.SetActive(true);
        CGCanvas.gameObject.SetActive(true);
        storyCanvas.gameObject.SetActive(true);
        endingCanvas.gameObject.SetActive(false);

        dialogueUI.SetDialogue(StoryDialogueBoxType.DEFAULT);
        dialogueUI.HideExDialogue();
        // Resets the background image with no fade at vertical position 0 and removes the front CG
        // immediately, so a new story never starts on the previous story's images.
        backgroundEffecter.ChangeCG("AngelaBackground", StoryCGFadeEffect.NONE, 0f);
        frontCGEffecter.RemoveCG(StoryCGFadeEffect.NONE);

        // For example ids ("a", "b") give all of scene a's top-level commands followed by all of
        // scene b's.
        var list = new List<StoryScriptCommandData>();
        foreach (var id in ids) {
            var script = StoryStaticDataModel.instance.GetSceneData(id);
            if (script != null) {
                list.AddRange(script.cmd.list);
            }
        }

        _cmdStack.Clear();
        // Pushed reversed, so the first command of the first scene ends up on top.
        PushCommandList(list);
        
        // Cleared so no event reaches the old command before LoadNextLine sets the first new one;
        // if every id was unknown the stack is empty and LoadNextLine ends the story at once.
        _curCmd = null;
        LoadNextLine();
    }

    /// <summary>
    /// Keeps popping and executing while each handler returns true; for example a bgm command
    /// returns true and runs straight into the next line, while a speak command returns false,
    /// leaving it as _curCmd to wait for a click.
    /// </summary>
    public void LoadNextLine() {
        bool notFinished = false;
        do {
            // Reached both when a story plays out and when return_title clears the stack; End then
            // sets _curCmd to null and calls the end callback.
            if (_cmdStack.Count == 0) // 스택이 비었다면 스토리가 끝난 것
            {
                End();
                break;
            }
            // Must be assigned before the handler runs, since every handler reads its data from
            // _curCmd rather than from a parameter.
            _curCmd = _cmdStack.Pop();
            notFinished = _commandTable[_curCmd.GetType()](StoryScriptCommandEventEnum.EXECUTE); // 명령어 실행 후 다음 줄로 넘어가야하는지 체크
        } while (notFinished);
    }

    /// <summary>
    /// Events a paused command can receive; EXECUTE is sent only by LoadNextLine, the rest through
    /// ProcessCommandEvent.
    /// </summary>
    public enum StoryScriptCommandEventEnum {
        EXECUTE,        // 명령어가 처음 실행할 때
        CLICK_DIALOGUE, // 대사창을 클릭했을 때
        SELECT1,        // 선택지 1
        SELECT2,        // 선택지 2
        SELECT3,        // 선택지 3
        TIMER_END,      // 대기시간이 끝났을 때
        VIDEO_END,      // 영상이 끝났을 때
    }

    /// <summary>
    /// Gives the event to the paused command; a true result means it has finished and the run
    /// continues with the next line, while events the command does not handle return false and are
    /// dropped, such as a dialogue click during a selection.
    /// </summary>
    public void ProcessCommandEvent(StoryScriptCommandEventEnum e) {
        if (_curCmd != null) {
            var notFinished = _commandTable[_curCmd.GetType()](e) ;
            if (notFinished) {
                LoadNextLine();
            }
        }
    }

    /// <summary>
    /// Flips the persistent skip mode; FixedUpdate then advances dialogue while it stays on.
    /// </summary>
    public void OnClickSkip() {
        if (!_bInit) return;

        _skipping = !_skipping; // true <-> false
    }

    /// <summary>
    /// A click while skipping only stops the skip and does not advance the line, so the player can
    /// stop fast-forwarding without losing a line.
    /// </summary>
    public void OnClickDialogue() {
        if (!_bInit) return;

        if (_skipping) {
            _skipping = false;
        } else {
            ProcessDialogue();
        }
    }

    /// <summary>
    /// Shared by clicks and skip ticks, and both are ignored while the speak log window is open.
    /// </summary>
    public void ProcessDialogue() {
        if (speakLogUI.gameObject.activeInHierarchy) return;

        ProcessCommandEvent(StoryScriptCommandEventEnum.CLICK_DIALOGUE);
    }

    /// <summary>
    /// Indexes 0, 1 and 2 map to the three selection events and any other index is ignored;
    /// skipping is turned off in every case.
    /// </summary>
    public void OnSelectSelection(int index) {
        _skipping = false;
        switch (index) {
            case 0:
                ProcessCommandEvent(StoryScriptCommandEventEnum.SELECT1);
                break;
            case 1:
                ProcessCommandEvent(StoryScriptCommandEventEnum.SELECT2);
                break;
            case 2:
                ProcessCommandEvent(StoryScriptCommandEventEnum.SELECT3);
                break;
        }
    }

    /// <summary>
    /// Returns the scene to an empty state without starting anything new; LoadStory calls this
    /// first.
    /// </summary>
    public void Clear() {
        _skipping = false;
        CGCanvas.gameObject.SetActive(true);
        storyCanvas.gameObject.SetActive(true);
        endingCanvas.gameObject.SetActive(false);
        // DestroyImmediate removes the components right away rather than at the end of the frame,
        // so a filter added straight afterwards does not share the camera with the old one.
        if (_currentCameraFilter != null) DestroyImmediate(_currentCameraFilter);
        _currentCameraFilter = null;

        if (_currentUICameraFilter != null) DestroyImmediate(_currentUICameraFilter);
        _currentUICameraFilter = null;

        foreach (var pair in _currentCameraFilterTable)
        {
            DestroyImmediate(pair.Value);
        }
        _currentCameraFilterTable.Clear();
        foreach (var pair in _currentUICameraFilterTable)
        {
            DestroyImmediate(pair.Value);
        }
        _currentUICameraFilterTable.Clear();

        // Only a select command has a visible selection panel to hide when the story is cleared
        // while it is waiting.
        if (_curCmd is StoryScriptCommand_select) {
            selectionUI.HideSelction();
        }

        _cmdStack.Clear();
        ClearCharacter();

        // Releases the images held by both CG layers.
        frontCGEffecter.UnloadResrouces();
        backgroundEffecter.UnloadResrouces();

    }
    /// <summary>
    /// Turns off skipping before the callback so a new story started from the callback does not
    /// begin in skip mode.
    /// </summary>
    public void End() {
        _skipping = false;
        _curCmd = null;
        _storyEndCallback();
    }

    // 대사 저장
    private List<SpeakLog> _speakLogs; // (캐릭터이름, 대사) 저장

    // 기타
    private int GetConstantValue(StoryScriptValue v) {
        // A VARIABLE value is read from StoryVariablesModel by its id; anything else uses the
        // literal stored in the value itself.
        if (v.valueType == StoryScriptValue.ValueType.VARIABLE) {
            return StoryVariablesModel.instance.GetVariable(v.id);
        }
        return v.value;
    }


    #region CAMERA_FILTER

    // parameter는 사실 의미가 없지만, func 통일을 위해 만들어 놓은 것!
    public delegate void AddFilterFunc(StoryFilterParameter param);
    /// <summary>
    /// The signature of the exclusive filter handlers, which take no parameter.
    /// </summary>
    public delegate void CallbackFunc();

    /// <summary>
    /// Used for NONE, so a camera_filter NONE command only removes the current exclusive filters,
    /// which Command_camera_filter destroys before calling the handler.
    /// </summary>
    private void Filter_none() {

    }

    /// <summary>
    /// Exclusive filters are added to Camera.main and stored in _currentCameraFilter so the next
    /// camera_filter command or Clear can destroy them.
    /// </summary>
    private void Filter_TV_distort() {
        var filter = Camera.main.gameObject.AddComponent<CameraFilterPack_TV_Distorted>();
        filter.Distortion = 3.0f;
        _currentCameraFilter = filter;
    }

    private void Filter_TV_tiles() {
        var filter = Camera.main.gameObject.AddComponent<CameraFilterPack_TV_Tiles>();
        _currentCameraFilter = filter;
    }

    /// <summary>
    /// Grayscale also covers the camera named exactly "UICamera"; only the first match gets a
    /// component, and if none exists only the main camera is filtered.
    /// </summary>
    private void Filter_Grayscale() {
        var filter = Camera.main.gameObject.AddComponent<CameraFilterPack_Color_GrayScale>();
        _currentCameraFilter = filter;

        foreach (var camera in Camera.allCameras)
        {
            if (camera.gameObject.name == "UICamera")
            {
                var filter2 = camera.gameObject.AddComponent<CameraFilterPack_Color_GrayScale>();
                _currentUICameraFilter = filter2;
                break;
            }
        }
    }

    private void Filter_Color_sepia(){
        var filter = Camera.main.gameObject.AddComponent<CameraFilterPack_Color_Sepia>();
        filter.blink = true;
        _currentCameraFilter = filter;
    }


    /// <summary>
    /// Additive version: recorded under its own enum key, so it coexists with an exclusive
    /// TV_DISTORTED filter from camera_filter, which is tracked separately.
    /// </summary>
    private void Add_Filter_TV_distort(StoryFilterParameter param) {
        var filter = Camera.main.gameObject.AddComponent<CameraFilterPack_TV_Distorted>();
        filter.Distortion = 3.0f;
        _currentCameraFilterTable[StoryScriptCameraFilter.TV_DISTORTED] = filter;

    }

    /// <summary>
    /// Adds a TVDistortedFadeEffecter on the same camera and points it at the new filter; the table
    /// records the filter under TV_DISTORTED_FADE.
    /// </summary>
    private void Add_Filter_TV_distort_fade(StoryFilterParameter param) {
        var filter = Camera.main.gameObject.AddComponent<CameraFilterPack_TV_Distorted>();
        var filterFader = Camera.main.gameObject.AddComponent<TVDistortedFadeEffecter>();
        filterFader.target = filter;

        _currentCameraFilterTable[StoryScriptCameraFilter.TV_DISTORTED_FADE] = filter;
    }

    private void Add_Filter_TV_tiles(StoryFilterParameter param) {
        var filter = Camera.main.gameObject.AddComponent<CameraFilterPack_TV_Tiles>();
        _currentCameraFilterTable[StoryScriptCameraFilter.TV_TILES] = filter;
    }

    private void Add_Filter_Grayscale(StoryFilterParameter param) {
        var filter = Camera.main.gameObject.AddComponent<CameraFilterPack_Color_GrayScale>();
        _currentCameraFilterTable[StoryScriptCameraFilter.GRAYSCALE] = filter;

        foreach (var camera in Camera.allCameras)
        {
            if (camera.gameObject.name == "UICamera")
            {
                var filter2 = camera.gameObject.AddComponent<CameraFilterPack_Color_GrayScale>();
                _currentUICameraFilterTable[StoryScriptCameraFilter.GRAYSCALE] = filter2;
                break;
            }
        }
    }

    private void Add_Filter_Color_sepia(StoryFilterParameter param)
    {
        var filter = Camera.main.gameObject.AddComponent<CameraFilterPack_Color_Sepia>();
        filter.blink = true;
        _currentCameraFilterTable[StoryScriptCameraFilter.COLOR_SEPIA] = filter;
    }

    /// <summary>
    /// The fader is added only when the parameter is a StoryFilterParameter_BlurBloom with fade
    /// set; a null parameter or any other parameter type keeps the fixed Amount set above.
    /// </summary>
    private void Add_Filter_Blur_bloom(StoryFilterParameter param)
    {
        var filter = Camera.main.gameObject.AddComponent<CameraFilterPack_Blur_Bloom>();
        filter.Amount = 10.0f;
        var fadeParam = param as StoryFilterParameter_BlurBloom;
        if (fadeParam != null && fadeParam.fade)
        {
            // 필터 변화 객체 추가 
            var filterFader = Camera.main.gameObject.AddComponent<BlurBloomEffecter>();
            filterFader.target = filter;
        }

        _currentCameraFilterTable[StoryScriptCameraFilter.BLUR_BLOOM] = filter;
    }
    /// <summary>
    /// Burn comes from the parameter only when it is a StoryFilterParameter_TvOldMovie2; otherwise
    /// the component's own default Burn is kept.
    /// </summary>
    private void Add_Filter_TV_oldMovie_2(StoryFilterParameter param)
    {
        var filter = Camera.main.gameObject.AddComponent<CameraFilterPack_TV_Old_Movie_2>();

        filter.FramePerSecond = 7.0f;
        filter.Fade = 0.35f;
        
        var filterParam = param as StoryFilterParameter_TvOldMovie2;
        if (filterParam != null)
        {
            filter.Burn = filterParam.burn;
        }

        _currentCameraFilterTable[StoryScriptCameraFilter.TV_OLD_MOVIE2] = filter;
    }

    /// <summary>
    /// The filter goes on the UI camera while its fader goes on the main camera; with no camera
    /// named "UICamera" nothing is added and no table entry is made.
    /// </summary>
    private void Add_Filter_AAA_super_hexagon(StoryFilterParameter param)
    {
        foreach (var camera in Camera.allCameras)
        {
            if (camera.gameObject.name == "UICamera")
            {
                var filter = camera.gameObject.AddComponent<CameraFilterPack_AAA_SuperHexagon>();
                var filterFader = Camera.main.gameObject.AddComponent<AAASuperHexagonEffecter>();
                filterFader.target = filter;

                _currentUICameraFilterTable[StoryScriptCameraFilter.AAA_SUPER_HEXAGON] = filter;
                break;
            }
        }
    }

    /// <summary>
    /// Same layout as the hexagon filter: filter on the UI camera, fader on the main camera,
    /// nothing added without a UI camera.
    /// </summary>
    private void Add_Filter_AAA_super_computer(StoryFilterParameter param)
    {
        foreach (var camera in Camera.allCameras)
        {
            if (camera.gameObject.name == "UICamera")
            {
                var filter = camera.gameObject.AddComponent<CameraFilterPack_AAA_SuperComputer>();
                var filterFader = Camera.main.gameObject.AddComponent<AAASuperComputerEffecter>();
                filterFader.target = filter;
                _currentUICameraFilterTable[StoryScriptCameraFilter.AAA_SUPER_COMPUTER] = filter;
                break;
            }
        }
    }

    /// <summary>
    /// Unlike the optional faders, this filter always gets an AAAWaterDropEffecter.
    /// </summary>
    private void Add_Filter_AAA_water_drop(StoryFilterParameter param)
    {
        var filter = Camera.main.gameObject.AddComponent<CameraFilterPack_AAA_WaterDrop>();
        filter.Distortion = 64;
        var filterFader = Camera.main.gameObject.AddComponent<AAAWaterDropEffecter>();
        filterFader.target = filter;

        _currentCameraFilterTable[StoryScriptCameraFilter.AAA_WATER_DROP] = filter;
    }

    private void Add_Filter_Blur_tilt_shift(StoryFilterParameter param)
    {
        var filter = Camera.main.gameObject.AddComponent<CameraFilterPack_Blur_Tilt_Shift>();
        filter.Size = 0.36f; 
        _currentCameraFilterTable[StoryScriptCameraFilter.BLURE_TILT_SHIFT] = filter;
    }

    private void Add_Filter_Vision_Rainbow(StoryFilterParameter param)
    {
        var filter = Camera.main.gameObject.AddComponent<CameraFilterPack_Vision_Rainbow>();
        _currentCameraFilterTable[StoryScriptCameraFilter.VISION_RAINBOW] = filter;
    }

    private void Add_Filter_Blood_Hit(StoryFilterParameter param)
    {
        var filter = Camera.main.gameObject.AddComponent<CameraFilterPack_AAA_Blood_Hit>();
        filter.Blood_Hit_Left = 0.43f;
        filter.Blood_Hit_Up = 0.64f;
        filter.Blood_Hit_Down = 0.51f;
        filter.Blood_Hit_Full_2 = 0.61f;
        filter.LightReflect = 0.32f;

        _currentCameraFilterTable[StoryScriptCameraFilter.AAA_BLOOD_HIT] = filter;
    }

    private void Add_Filter_Blood(StoryFilterParameter param)
    {
        var filter = Camera.main.gameObject.AddComponent<CameraFilterPack_AAA_Blood>();
        filter.Blood4 = 2.5f;
        _currentCameraFilterTable[StoryScriptCameraFilter.AAA_BLOOD] = filter;
    }

    private void Add_TV_Vignetting(StoryFilterParameter param)
    {
        var filter = Camera.main.gameObject.AddComponent<CameraFilterPack_TV_Vignetting>();
        filter.VignettingFull = 0.37f;
        filter.VignettingDirt = 0.27f;
        _currentCameraFilterTable[StoryScriptCameraFilter.TV_VIGNETTING] = filter;
    }

    private void Add_3d_computer(StoryFilterParameter param)
    {
        var filter = Camera.main.gameObject.AddComponent<CameraFilterPack_3D_Computer>();
        filter.MatrixSpeed = -2.92f;
        filter.MatrixSize = 2;
        filter.Fade = 0.39f;
        _currentCameraFilterTable[StoryScriptCameraFilter.D_COMPUTER] = filter;
    }

    /// <summary>
    /// Adds another SuperComputer component, on the main camera under its own key, unlike the
    /// AAA_SUPER_COMPUTER variant that goes on the UI camera.
    /// </summary>
    private void Add_super_computer1(StoryFilterParameter param)
    {
        var filter = Camera.main.gameObject.AddComponent<CameraFilterPack_AAA_SuperComputer>();
        filter.ShapeFormula = 9.5f;
        filter.Shape = 1.09f;
        filter._BorderSize = 0.29f;
        filter._SpotSize = 2.5f;
        Color borderColor = Color.white;
        // The out parameter is always assigned by TryParseHtmlString, so the initial Color.white
        // is replaced whether or not parsing succeeds.
        ColorUtility.TryParseHtmlString("#00FF37FF", out borderColor);
        filter._BorderColor = borderColor;
        _currentCameraFilterTable[StoryScriptCameraFilter.AAA_SUPER_COMPUTER1] = filter;
    }

    private void Add_tv_arcade2(StoryFilterParameter param) {
        var filter = Camera.main.gameObject.AddComponent<CameraFilterPack_TV_ARCADE_2>();
        filter.Contrast = 0.76f;
        _currentCameraFilterTable[StoryScriptCameraFilter.TV_ARCADE2] = filter;
    }

    private void Add_nightvision3(StoryFilterParameter param) {
        var filter = Camera.main.gameObject.AddComponent<CameraFilterPack_Oculus_NightVision3>();
        filter.Greenness = 0.52f;
        _currentCameraFilterTable[StoryScriptCameraFilter.NIGHTVISION3] = filter;
    }

    /// <summary>
    /// The three NOISE_TV variants differ only in Fade and use separate keys, so each adds its own
    /// component and they can be active together.
    /// </summary>
    private void Add_noise_tv1(StoryFilterParameter param) {
        var filter = Camera.main.gameObject.AddComponent<CameraFilterPack_Noise_TV>();
        filter.Fade = 0.167f;
        _currentCameraFilterTable[StoryScriptCameraFilter.NOISE_TV1] = filter;
    }

    private void Add_noise_tv2(StoryFilterParameter param) {
        var filter = Camera.main.gameObject.AddComponent<CameraFilterPack_Noise_TV>();
        filter.Fade = 0.26f;
        _currentCameraFilterTable[StoryScriptCameraFilter.NOISE_TV2] = filter;
    }
    
    private void Add_noise_tv3(StoryFilterParameter param) {
        var filter = Camera.main.gameObject.AddComponent<CameraFilterPack_Noise_TV>();
        filter.Fade = 0.33f;
        _currentCameraFilterTable[StoryScriptCameraFilter.NOISE_TV3] = filter;
    }

    /// <summary>
    /// Two artefact strengths under separate keys, like the noise variants.
    /// </summary>
    private void Add_tv_artefact1(StoryFilterParameter param) {
        var filter = Camera.main.gameObject.AddComponent<CameraFilterPack_TV_Artefact>();
        filter.Fade = 0.2f;
        _currentCameraFilterTable[StoryScriptCameraFilter.TV_ARTEFACT1] = filter;
    }

    private void Add_tv_artefact2(StoryFilterParameter param) {
        var filter = Camera.main.gameObject.AddComponent<CameraFilterPack_TV_Artefact>();
        filter.Fade = 0.5f;
        _currentCameraFilterTable[StoryScriptCameraFilter.TV_ARTEFACT2] = filter;
    }
    
    /// <summary>
    /// As with the border color above, the out parameter replaces the initial white.
    /// </summary>
    private void Add_matrix(StoryFilterParameter param) {
        var filter = Camera.main.gameObject.AddComponent<CameraFilterPack_3D_Matrix>();
        filter.MatrixSize = 0.09f;
        filter.MatrixSpeed = -0.97f;
        filter.Fade = 0.818f;
        Color matrixcolor = Color.white;
        ColorUtility.TryParseHtmlString("#FEFFE9FF", out matrixcolor);
        filter._MatrixColor = matrixcolor;
        _currentCameraFilterTable[StoryScriptCameraFilter.MATRIX] = filter;
    }

    private void Add_distortion_water_drop(StoryFilterParameter param)
    {
        var filter = Camera.main.gameObject.AddComponent<CameraFilterPack_Distortion_Water_Drop>();
        filter.WaveIntensity = 0.015f;
        filter.NumberOfWaves = 20;
        _currentCameraFilterTable[StoryScriptCameraFilter.DISTORTION_WATER_DROP] = filter;
    }

    private void Add_atmosphere_rain_pro(StoryFilterParameter param) {
        var filter = Camera.main.gameObject.AddComponent<CameraFilterPack_Atmosphere_Rain_Pro_3D>();
        filter.Size = 2f;
        filter.Speed = 0.013f;
        filter.Distortion = 0f;
        _currentCameraFilterTable[StoryScriptCameraFilter.ATMOSPHERE_RAIN_PRO] = filter;
    }

    /// <summary>
    /// Two shake strengths: EARTHQUAKE2 doubles the speed and raises both offsets, and each has its
    /// own key.
    /// </summary>
    private void Add_earthquake(StoryFilterParameter param) {
        var filter = Camera.main.gameObject.AddComponent<CameraFilterPack_FX_EarthQuake>();
        filter.Speed = 10f;
        filter.X = 0.0042f;
        filter.Y = 0.0042f;
        _currentCameraFilterTable[StoryScriptCameraFilter.EARTHQUAKE] = filter;
    }
    private void Add_earthquake2(StoryFilterParameter param) {
        var filter = Camera.main.gameObject.AddComponent<CameraFilterPack_FX_EarthQuake>();
        filter.Speed = 20f;
        filter.X = 0.0125f;
        filter.Y = 0.0125f;
        _currentCameraFilterTable[StoryScriptCameraFilter.EARTHQUAKE2] = filter;
    }

    /// <summary>
    /// The heat fader is added only when the parameter is a StoryFilterParameter_Distortion_Heat
    /// with fade set.
    /// </summary>
    private void Add_Distortion_Heat(StoryFilterParameter param) {
        var filter = Camera.main.gameObject.AddComponent<CameraFilterPack_Distortion_Heat>();
        filter.Distortion = 100f;
        var fadeParam = param as StoryFilterParameter_Distortion_Heat;
        if(fadeParam != null && fadeParam.fade) {
            // 필터 변화 객체 추가 
            var filterFader = Camera.main.gameObject.AddComponent<DistortionHeatEffecter>();
            filterFader.target = filter;
        }
        _currentCameraFilterTable[StoryScriptCameraFilter.DISTORTION_HEAT] = filter;
    }

    private void Add_Distortion_Dream(StoryFilterParameter param) {
        var filter = Camera.main.gameObject.AddComponent<CameraFilterPack_Distortion_Dream>();
        filter.Distortion = 10f;
        _currentCameraFilterTable[StoryScriptCameraFilter.DISTORTION_DREAM] = filter;
    }
    
    /// <summary>
    /// Starts with Speed 0; movement only comes from the fader, which is added when the parameter
    /// is a StoryFilterParameter_Distortion_Dream2 with fade set.
    /// </summary>
    private void Add_Distortion_Dream2(StoryFilterParameter param) {
        var filter = Camera.main.gameObject.AddComponent<CameraFilterPack_Distortion_Dream2>();
        filter.Speed = 0.0f;
        var fadeParam = param as StoryFilterParameter_Distortion_Dream2;
        if (fadeParam != null && fadeParam.fade) {
            // 필터 변화 객체 추가 
            var filterFader = Camera.main.gameObject.AddComponent<DistortionDream2Effecter>();
            filterFader.target = filter;
        }
        _currentCameraFilterTable[StoryScriptCameraFilter.DISTORTION_DREAM2] = filter;
    }

    private void Add_Light_Water(StoryFilterParameter param) {
        var filter = Camera.main.gameObject.AddComponent<CameraFilterPack_Light_Water>();
        filter.Size = 0.875f;
        filter.Alpha = 0.135f;
        filter.Distance = 15.7f;
        filter.Speed = 0.55f;
        _currentCameraFilterTable[StoryScriptCameraFilter.LIGHT_WATER] = filter;
    }

    private void Add_Glitch_Mozaic(StoryFilterParameter param) {
        var filter = Camera.main.gameObject.AddComponent<CameraFilterPack_Glitch_Mozaic>();
        filter.Intensity = 10f;
        _currentCameraFilterTable[StoryScriptCameraFilter.GLITCH_MOZAIC] = filter;
    }
    private void Add_Tv_Compression(StoryFilterParameter param) {
        var filter = Camera.main.gameObject.AddComponent<CameraFilterPack_TV_CompressionFX>();
        filter.Parasite = -10.0f;
        _currentCameraFilterTable[StoryScriptCameraFilter.TV_COMPRESSION] = filter;
    }

    /// <summary>
    /// The four drunk variants share the base values below; Drunk2 adds a ColoredChange and a Fade,
    /// Drunk3 only a larger ColoredChange, and Drunk4 keeps that ColoredChange with Wavy set to 0.
    /// </summary>
    private void Add_Fx_Drunk(StoryFilterParameter param) {
        var filter = Camera.main.gameObject.AddComponent<CameraFilterPack_FX_Drunk>();
        filter.Speed = 0.8f;
        filter.Wavy = 1f;
        filter.ChangeRed = 0.147f;
        filter.ColoredSaturate = 0.96f;
        filter.ColoredChange = 0f;
        _currentCameraFilterTable[StoryScriptCameraFilter.FX_DRUNK] = filter;
    }
    private void Add_Fx_Drunk2(StoryFilterParameter param) {
        var filter = Camera.main.gameObject.AddComponent<CameraFilterPack_FX_Drunk>();
        filter.Speed = 0.8f;
        filter.Wavy = 1f;
        filter.ChangeRed = 0.147f;
        filter.ColoredSaturate = 0.96f;
        filter.ColoredChange = 0.59f;
        filter.Fade = 0.42f;
        _currentCameraFilterTable[StoryScriptCameraFilter.FX_DRUNK2] = filter;
    }

    private void Add_Fx_Drunk3(StoryFilterParameter param) {
        var filter = Camera.main.gameObject.AddComponent<CameraFilterPack_FX_Drunk>();
        filter.Speed = 0.8f;
        filter.Wavy = 1f;
        filter.ChangeRed = 0.147f;
        filter.ColoredSaturate = 0.96f;
        filter.ColoredChange = 1.36f;
        _currentCameraFilterTable[StoryScriptCameraFilter.FX_DRUNK3] = filter;
    }

    private void Add_Fx_Glitch3(StoryFilterParameter param) {
        var filter = Camera.main.gameObject.AddComponent<CameraFilterPack_FX_Glitch3>();
        filter._Glitch = 0.184f;
        filter._Noise = 0.241f;
        _currentCameraFilterTable[StoryScriptCameraFilter.FX_GLITCH3] = filter;
    }

    private void Add_Fx_Drunk4(StoryFilterParameter param) {

        var filter = Camera.main.gameObject.AddComponent<CameraFilterPack_FX_Drunk>();
        filter.Speed = 0.8f;
        filter.Wavy = 0f;
        filter.ChangeRed = 0.147f;
        filter.ColoredSaturate = 0.96f;
        filter.ColoredChange = 1.36f;
        _currentCameraFilterTable[StoryScriptCameraFilter.FX_DRUNK4] = filter;
    }

    private void Add_Blizzard(StoryFilterParameter param)
    {
        var filter = Camera.main.gameObject.AddComponent<CameraFilterPack_Blizzard>();
        filter._Speed = 0.015f;
        filter._Size = 0.58f;
        filter._Fade = 0.159f;
        _currentCameraFilterTable[StoryScriptCameraFilter.BLIZZARD] = filter;
    }

    private void Add_Atmosphere_Rain(StoryFilterParameter param)
    {
        var filter = Camera.main.gameObject.AddComponent<CameraFilterPack_Atmosphere_Rain>();
        filter.Fade = 0.179f;
        filter.Intensity = 0.7f;
        filter.DirectionX = -0.111f;
        filter.Size = 2f;
        filter.Speed = 0.029f;
        filter.Distortion = 0.078f;
        _currentCameraFilterTable[StoryScriptCameraFilter.ATMOSPHERE_RAIN] = filter;
    }

    private void Add_Distortion_Shockwave(StoryFilterParameter param)
    {
        var filter = Camera.main.gameObject.AddComponent<CameraFilterPack_Distortion_ShockWave>();
        filter.PosX = -0.01f;
        filter.PosY = 1.5f;
        filter.Speed = 0.76f;
        _currentCameraFilterTable[StoryScriptCameraFilter.DISTORTION_SHOCKWAVE] = filter;
    }

    /// <summary>
    /// Here the fader is added when the parameter's amount flag is true, unlike the other filters,
    /// which check a fade flag.
    /// </summary>
    private void Add_Blur_Blurry(StoryFilterParameter param)
    {
        var filter = Camera.main.gameObject.AddComponent<CameraFilterPack_Blur_Blurry>();
        filter.Amount = 100f;
        
        var fadeParam = param as StoryFilterParameter_Blur_Blurry;
        if (fadeParam != null && fadeParam.amount)
        {
            // 필터 변화 객체 추가 
            var filterFader = Camera.main.gameObject.AddComponent<BlurBlurryEffecter>();
            filterFader.target = filter;
        }
        _currentCameraFilterTable[StoryScriptCameraFilter.BLUR_BLURRY] = filter;
    }

    private void Add_Distortion_Flag(StoryFilterParameter param)
    {
        var filter = Camera.main.gameObject.AddComponent<CameraFilterPack_Distortion_Flag>();
        filter.Distortion = 0.27f;
        _currentCameraFilterTable[StoryScriptCameraFilter.DISTORTION_FLAG] = filter;
    }

    private void Add_Noise_Tv_2(StoryFilterParameter param)
    {
        var filter = Camera.main.gameObject.AddComponent<CameraFilterPack_Noise_TV_2>();
        filter.Fade = 0.17f;
        filter.Fade_Distortion = 0.6f;

        _currentCameraFilterTable[StoryScriptCameraFilter.NOISE_TV_2] = filter;
    }

    /// <summary>
    /// Starts with Fade 0, so the effect only becomes visible if the fader is added from a
    /// StoryFilterParameter_Broken_Screen with fade set.
    /// </summary>
    private void Add_Broken_Screen(StoryFilterParameter param)
    {
        var filter = Camera.main.gameObject.AddComponent<CameraFilterPack_Broken_Screen>();
        filter.Fade = 0f;

        var fadeParam = param as StoryFilterParameter_Broken_Screen;
        if (fadeParam != null && fadeParam.fade)
        {
            // 필터 변화 객체 추가 
            var filterFader = Camera.main.gameObject.AddComponent<BrokenScreenEffecter>();
            filterFader.target = filter;
        }


        _currentCameraFilterTable[StoryScriptCameraFilter.BROKEN_SCREEN] = filter;
    }

    private void Add_Tv_Broken_Glass(StoryFilterParameter param)
    {
        var filter = Camera.main.gameObject.AddComponent<CameraFilterPack_TV_BrokenGlass>();
        filter.LightReflect = 0.00251f;

        var fadeParam = param as StoryFilterParameter_TV_Broken_Glass;
        if (fadeParam != null && fadeParam.fade)
        {
            // 필터 변화 객체 추가 
            var filterFader = Camera.main.gameObject.AddComponent<TVBrokenGlassEffecter>();
            filterFader.target = filter;
        }

        _currentCameraFilterTable[StoryScriptCameraFilter.TV_BROKEN_GLASS] = filter;
    }

    /// <summary>
    /// Starts with Distortion 0; the fader is added only for a
    /// StoryFilterParameter_Distortion_Noise with fade set.
    /// </summary>
    private void Add_Distortion_Noise(StoryFilterParameter param)
    {
        var filter = Camera.main.gameObject.AddComponent<CameraFilterPack_Distortion_Noise>();
        filter.Distortion = 0f;

        var fadeParam = param as StoryFilterParameter_Distortion_Noise;
        if (fadeParam != null && fadeParam.fade)
        {
            // 필터 변화 객체 추가 
            var filterFader = Camera.main.gameObject.AddComponent<DistortionNoiseEffecter>();
            filterFader.target = filter;
        }

        _currentCameraFilterTable[StoryScriptCameraFilter.DISTORTION_NOISE] = filter;
    }

    private void Add_Tv_Rewind(StoryFilterParameter param)
    {
        var filter = Camera.main.gameObject.AddComponent<CameraFilterPack_TV_VHS_Rewind>();
        filter.Cryptage = 1f;

        _currentCameraFilterTable[StoryScriptCameraFilter.TV_REWIND] = filter;
    }

    /// <summary>
    /// The focus fader is added only when the parameter is a StoryFilterParameter_Blur_Focus with
    /// fade set.
    /// </summary>
    private void Add_Blur_Focus(StoryFilterParameter param) {
        var filter = Camera.main.gameObject.AddComponent<CameraFilterPack_Blur_Focus>();
        filter._Size = 6.74f;
        filter.CenterX = 0.011f;
        filter.CenterY = 0.017f;
        filter._Eyes = 0.12f;

        var fadeParam = param as StoryFilterParameter_Blur_Focus;
        if (fadeParam != null && fadeParam.fade) {
            // 필터 변화 객체 추가 
            var filterFader = Camera.main.gameObject.AddComponent<BlurFocusEffecter>();
            filterFader.target = filter;
        }

        _currentCameraFilterTable[StoryScriptCameraFilter.BLUR_FOCUS] = filter;
    }

    /// <summary>
    /// Adds the component with its own defaults; no values are set here.
    /// </summary>
    private void Add_Wing(StoryFilterParameter param) {
        var filter = Camera.main.gameObject.AddComponent<WingFilter>();
        _currentCameraFilterTable[StoryScriptCameraFilter.WING] = filter;
    }

    /// <summary>
    /// Starts with Switch 0; the fader is added only for a StoryFilterParameter_Fire_Gradient with
    /// fade set.
    /// </summary>
    private void Add_Fire_Gradient(StoryFilterParameter param) {
        var filter = Camera.main.gameObject.AddComponent<CameraFilterPack_Gradients_FireGradient>();
        filter.Switch = 0f;

        var fadeParam = param as StoryFilterParameter_Fire_Gradient;
        if (fadeParam != null && fadeParam.fade) {
            // 필터 변화 객체 추가 
            var filterFader = Camera.main.gameObject.AddComponent<FireGradientEffecter>();
            filterFader.target = filter;
        }

        _currentCameraFilterTable[StoryScriptCameraFilter.FIRE_GRADIENT] = filter;
    }
    
    /// <summary>
    /// Starts with Fade 0; the fader is added only for a StoryFilterParameter_Tv_Noise with fade
    /// set.
    /// </summary>
    private void Add_Tv_Noise(StoryFilterParameter param) {
        var filter = Camera.main.gameObject.AddComponent<CameraFilterPack_TV_Noise>();
        filter.Fade = 0f;
        
        var fadeParam = param as StoryFilterParameter_Tv_Noise;
        if (fadeParam != null && fadeParam.fade) {
            // 필터 변화 객체 추가 
            var filterFader = Camera.main.gameObject.AddComponent<TvNoiseEffecter>();
            filterFader.target = filter;
        }

        _currentCameraFilterTable[StoryScriptCameraFilter.TV_NOISE] = filter;
    }

    private void Add_Tv_Vhs(StoryFilterParameter param)
    {
        var filter = Camera.main.gameObject.AddComponent<CameraFilterPack_TV_VHS>();
        filter.Cryptage = 82f;
        filter.Parasite = 2.1f;
        filter.Calibrage = 0f;
        filter.WhiteParasite = 0.274f;
        _currentCameraFilterTable[StoryScriptCameraFilter.TV_VHS] = filter;
    }

    #endregion CAMERA_FILTER

    #region COMMAND_FUNC

    /// <summary>
    /// Pushes in reverse so the list runs in its written order: for [A, B, C] it pushes C, B, A and
    /// the next pop returns A. A block pushed while other lines are pending sits above them, so it
    /// runs completely before the following lines.
    /// </summary>
    private void PushCommandList(List<StoryScriptCommandData> list) {
        foreach (var e in list.Reverse<StoryScriptCommandData>()) {
            _cmdStack.Push(e);
        }
    }

    /// <summary>
    /// Returning true means the command is done and LoadNextLine should run the next one now; false
    /// means it stays current and waits for a later event.
    /// </summary>
    public delegate bool CommandFunc(StoryScriptCommandEventEnum e);
    /// <summary>
    /// Expands a nested list in place; returning true makes LoadNextLine pop the list's first child
    /// right away, and an empty list simply moves on to the following line.
    /// </summary>
    private bool Command_list(StoryScriptCommandEventEnum e) {
        var curCmd = _curCmd as StoryScriptCommandList;
        if (e == StoryScriptCommandEventEnum.EXECUTE) {
            PushCommandList(curCmd.list);
            return true;
        }
        // 다른 이벤트는 처리하지 않음
        return false;
    }

    // 인라인 함수
    private bool Command_call(StoryScriptCommandEventEnum e) {
        // Finishes as soon as it is executed without doing anything else.
        if (e == StoryScriptCommandEventEnum.EXECUTE) {
            return true;
        }

        return false;
    }
    /// <summary>
    /// Shared with Update, which counts it down and sends TIMER_END when it crosses zero.
    /// </summary>
    private float _waitTimer = 0.0f;
    private bool Command_wait(StoryScriptCommandEventEnum e) {
        if (e == StoryScriptCommandEventEnum.EXECUTE) {
            var curCmd = _curCmd as StoryScriptCommand_wait;
            // Returns false for a positive time so the run stops here. Update then counts _waitTimer down in seconds
            // and sends TIMER_END.
            _waitTimer = curCmd.time;
            // A time of zero or less returns true, so the run continues at once and Update never
            // sends TIMER_END for it.
            return _waitTimer <= 0.0f;
        }
        // Ends the wait and lets ProcessCommandEvent continue with the next line.
        if (e == StoryScriptCommandEventEnum.TIMER_END) {
            return true;
        }
        return false;
    }

    /// <summary>
    /// A repeated id updates the existing entry instead of creating a new one; AddStandingCG is
    /// called on every execution, both for new and updated entries.
    /// </summary>
    private bool Command_character(StoryScriptCommandEventEnum e) {
        if (e == StoryScriptCommandEventEnum.EXECUTE) {
            var curCmd = _curCmd as StoryScriptCommand_character;
            CharacterVar cvar;
            if (!_characters.TryGetValue(curCmd.id, out cvar)) {
                cvar = new CharacterVar();
                _characters[curCmd.id] = cvar;
            }
            cvar.id = curCmd.id;
            cvar.name = curCmd.name;
            cvar.spriteResourceName = curCmd.spriteResourceName;
            // The name color comes from CharacterResourceDataModel by sprite resource name, not
            // from the script.
            cvar.color = CharacterResourceDataModel.instance.GetColor(curCmd.spriteResourceName);
            standingCGRootUI.AddStandingCG(cvar);
            return true;
        }
        return false;
    }


    private bool Command_bgm(StoryScriptCommandEventEnum e) {
        if (e == StoryScriptCommandEventEnum.EXECUTE) {
            var curCmd = _curCmd as StoryScriptCommand_bgm;
            // StoryBgm is a shared instance, so the music setting outlives Clear and the next
            // LoadStory.
            StoryBgm.instance.SetStoryBgm(curCmd.src);

            return true;
        }
        return false;
    }

    private bool Command_sound(StoryScriptCommandEventEnum e) {
        if (e == StoryScriptCommandEventEnum.EXECUTE) {
            var curCmd = _curCmd as StoryScriptCommand_sound;
            // One-shot sound at the origin; the returned player is not kept, so the sound cannot
            // be stopped from here.
            SoundEffectPlayer player = SoundEffectPlayer.PlayOnce(curCmd.src, new Vector2(0, 0));
            return true;
        }
        return false;
    }

    private bool Command_background(StoryScriptCommandEventEnum e) {
        if (e == StoryScriptCommandEventEnum.EXECUTE) {
            var curCmd = _curCmd as StoryScriptCommand_background;
            // The background layer applies the fade effect and vertical position given by the
            // command.
            backgroundEffecter.ChangeCG(curCmd.src, curCmd.effect, curCmd.posY);
            return true;
        }
        return false;
    }

    private bool Command_move_background(StoryScriptCommandEventEnum e)
    {
        if (e == StoryScriptCommandEventEnum.EXECUTE)
        {
            var curCmd = _curCmd as StoryScriptCommand_move_background;
            // Moves the background vertically over the given time; the run continues right away
            // without waiting for the movement.
            CGCanvas.MoveBackground(curCmd.time, curCmd.posY);
            return true;
        }
        return false;
    }

    /// <summary>
    /// Replaces the exclusive filters on both cameras; filters tracked by add_filter are left in
    /// place.
    /// </summary>
    private bool Command_camera_filter(StoryScriptCommandEventEnum e) {
        if (e == StoryScriptCommandEventEnum.EXECUTE) {
            var curCmd = _curCmd as StoryScriptCommand_camera_filter;
            if (_currentCameraFilter != null) DestroyImmediate(_currentCameraFilter);
            _currentCameraFilter = null;

            if (_currentUICameraFilter != null) DestroyImmediate(_currentUICameraFilter);
            _currentUICameraFilter = null;

            _filterTable[curCmd.filter]();

            return true;
        }
        return false;
    }


    /// <summary>
    /// Adding a kind that is already active replaces it instead of stacking a second component,
    /// because the old component is destroyed and unrecorded before the add handler runs.
    /// </summary>
    private bool Command_add_filter(StoryScriptCommandEventEnum e) {
        if (e == StoryScriptCommandEventEnum.EXECUTE) {
            var curCmd = _curCmd as StoryScriptCommand_add_filter_default;
            MonoBehaviour behaviour = null;

            // 이미 추가되어 있는 필터라면 제거
            if(_currentCameraFilterTable.TryGetValue(curCmd.filter, out behaviour))
            {
                DestroyImmediate(behaviour);
                _currentCameraFilterTable.Remove(curCmd.filter);
            }

            if (_currentUICameraFilterTable.TryGetValue(curCmd.filter, out behaviour))
            {
                DestroyImmediate(behaviour);
                _currentUICameraFilterTable.Remove(curCmd.filter);
            }

            // The command's parameter reaches the handler unchanged; handlers that look for a
            // specific parameter type fall back to their fixed settings when it does not match.
            _filterAddTable[curCmd.filter](curCmd.param);
            return true;
        }
        return false;
    }

    /// <summary>
    /// Removing a kind that is not active does nothing; the command still finishes and the run
    /// continues.
    /// </summary>
    private bool Command_remove_filter(StoryScriptCommandEventEnum e) {
        if (e == StoryScriptCommandEventEnum.EXECUTE) {
            var curCmd = _curCmd as StoryScriptCommand_remove_filter;
            MonoBehaviour behaviour = null;

            // 이미 추가되어 있는 필터라면 제거
            if (_currentCameraFilterTable.TryGetValue(curCmd.filter, out behaviour)) {
                DestroyImmediate(behaviour);
                _currentCameraFilterTable.Remove(curCmd.filter);
            }

            if (_currentUICameraFilterTable.TryGetValue(curCmd.filter, out behaviour)) {
                DestroyImmediate(behaviour);
                _currentUICameraFilterTable.Remove(curCmd.filter);
            }

            return true;
        }
        return false;
    }

    private bool Command_cg(StoryScriptCommandEventEnum e) {
        if (e == StoryScriptCommandEventEnum.EXECUTE) {
            var curCmd = _curCmd as StoryScriptCommand_cg;
            // Same call as the background command but on the front CG layer above it.
            frontCGEffecter.ChangeCG(curCmd.src, curCmd.effect, curCmd.posY);
            return true;
        }
        return false;
    }

    private bool Command_remove_cg(StoryScriptCommandEventEnum e) {
        if (e == StoryScriptCommandEventEnum.EXECUTE) {
            var curCmd = _curCmd as StoryScriptCommand_remove_cg;
            frontCGEffecter.RemoveCG(curCmd.effect);
            return true;
        }
        return false;
    }

    /// <summary>
    /// Finishes as soon as it is executed and does nothing else.
    /// </summary>
    private bool Command_move_cg(StoryScriptCommandEventEnum e) {
        if (e == StoryScriptCommandEventEnum.EXECUTE) {
            return true;
        }
        return false;
    }

    /// <summary>
    /// An undeclared character id is ignored, but the command still finishes so the story does not
    /// stall.
    /// </summary>
    private bool Command_position(StoryScriptCommandEventEnum e) {
        if (e == StoryScriptCommandEventEnum.EXECUTE) {
            var curCmd = _curCmd as StoryScriptCommand_postion;
            CharacterVar cvar;
            if (_characters.TryGetValue(curCmd.character, out cvar)) {
                if (curCmd.settingPosY)
                {
                    // The vertical offset is applied before SetPosition so the placement uses the
                    // new offset.
                    standingCGRootUI.SetPositionYAdder(cvar, curCmd.posY);
                }
                standingCGRootUI.SetPosition(cvar, curCmd.to, curCmd.direction, curCmd.position); // SetPositionToMove를 사용할 수도 있음
            }
            return true;
        }
        return false;
    }

    private bool Command_disappear(StoryScriptCommandEventEnum e) {
        if (e == StoryScriptCommandEventEnum.EXECUTE) {
            var curCmd = _curCmd as StoryScriptCommand_disappear;
            CharacterVar cvar;
            if (_characters.TryGetValue(curCmd.character, out cvar)) {
                // The character stays in _characters, so a later position command can bring it
                // back without a new character command.
                standingCGRootUI.Disappear(cvar, curCmd.position);
            }

            return true;
        }
        return false;
    }

    private bool Command_speak(StoryScriptCommandEventEnum e) {

        if (e == StoryScriptCommandEventEnum.EXECUTE) {
            var curCmd = _curCmd as StoryScriptCommand_speak;

            CharacterVar cvar = null;
            // The dialogue blink is turned on only for ONLY_TEXT lines and off for every other
            // speak type.
            if (curCmd.speakType == StoryScriptSpeakType.ONLY_TEXT)
            {
                dialogueUI.OnOffBlink(true);
            }
            else
            {
                dialogueUI.OnOffBlink(false);
            }
            // An undeclared speaker shows the text without a name, and the highlight and the log
            // entry below both receive a null character.
            if (_characters.TryGetValue(curCmd.speaker, out cvar)) {
                dialogueUI.Speak(cvar, curCmd.text);
                // An empty anim string means the standing CG keeps its current animation.
                if (curCmd.anim != String.Empty) {
                    standingCGRootUI.SetAnimation(cvar, curCmd.anim);
                }
            }
            else {
                dialogueUI.Speak(null, curCmd.text); // 해당 캐릭터가 없는 경우
            }

            standingCGRootUI.HighlightCharacter(cvar);
            // Every executed line is logged, including lines passed over while skipping, so the
            // log window shows everything that was displayed.
            var speakLog = new SpeakLog(cvar, curCmd.text);
            _speakLogs.Add(speakLog);
            speakLogUI.AddLog(speakLog);

            // AUTO lines return true and the next line runs in the same call, so the text appears
            // without waiting for a click.
            if (curCmd.speakType == StoryScriptSpeakType.AUTO)
                return true;

            return false;
        }
        else if (e == StoryScriptCommandEventEnum.CLICK_DIALOGUE) {
            // The first click while text is still typing only completes the sentence and returns
            // false; a click after it is fully shown advances the line.
            if (dialogueUI.dialogueNowProcessing) { // 출력 중이면 갑자기 넘기기
                dialogueUI.SkipSentence();
            }
            else {
                // The click sound plays only for a manual advance, not for skip ticks or Left
                // Shift.
                if (!IsSkipping()) storyClick.OnPlay();
                return true;
            }
        }
        return false;
    }

    private bool Command_set_anim(StoryScriptCommandEventEnum e) {
        if (e == StoryScriptCommandEventEnum.EXECUTE) {
            var curCmd = _curCmd as StoryScriptCommand_set_anim;
            CharacterVar cvar = null;
            // An unknown character or an empty anim string leaves everything unchanged, and the
            // command still finishes.
            if (_characters.TryGetValue(curCmd.character, out cvar)) {
                if (curCmd.anim != String.Empty) {
                    standingCGRootUI.SetAnimation(cvar, curCmd.anim);
                }
            }
            return true;
        }
        return false;
    }

    private bool Command_var_set(StoryScriptCommandEventEnum e) {
        if (e == StoryScriptCommandEventEnum.EXECUTE) {
            var curCmd = _curCmd as StoryScriptCommand_var_set;
            // The value may be a literal or another variable: if it names variable x holding 4,
            // the target variable is set to 4.
            StoryVariablesModel.instance.SetLocalVariable(curCmd.id, GetConstantValue(curCmd.value));
            return true;
        }
        return false;
    }

    private bool Command_var_set_random(StoryScriptCommandEventEnum e) {
        if (e == StoryScriptCommandEventEnum.EXECUTE) {
            var curCmd = _curCmd as StoryScriptCommand_var_set_random;
            // Random.Range with int arguments excludes the maximum, so the +1 makes max inclusive:
            // min 1 and max 3 give 1, 2 or 3.
            StoryVariablesModel.instance.SetLocalVariable(curCmd.id, UnityEngine.Random.Range(curCmd.min, curCmd.max + 1));
            return true;
        }
        return false;
    }

    private bool Command_dialogue_box(StoryScriptCommandEventEnum e) {
        if (e == StoryScriptCommandEventEnum.EXECUTE) {
            var curCmd = _curCmd as StoryScriptCommand_dialogue_box;
            // Switches the dialogue box style; LoadStory resets it to DEFAULT for every new story.
            dialogueUI.SetDialogue(curCmd.type);
            return true;
        }
        return false;
    }

    private bool Command_show_exdiag(StoryScriptCommandEventEnum e) {
        if (e == StoryScriptCommandEventEnum.EXECUTE) {
            var curCmd = _curCmd as StoryScriptCommand_show_exdiag;
            // Shows the extra dialogue text until a hide_exdiag command or the next LoadStory
            // hides it.
            dialogueUI.ShowExDialogue(curCmd.text);
            return true;
        }
        return false;
    }

    private bool Command_hide_exdiag(StoryScriptCommandEventEnum e) {
        if (e == StoryScriptCommandEventEnum.EXECUTE) {
            var curCmd = _curCmd as StoryScriptCommand_hide_exdiag;
            dialogueUI.HideExDialogue();
            return true;
        }
        return false;
    }

    private bool Command_show_ui(StoryScriptCommandEventEnum e) {
        if (e == StoryScriptCommandEventEnum.EXECUTE) {
            var curCmd = _curCmd as StoryScriptCommand_show_ui;
            // Also enables skipping again, since ShowUI sets _uiActive.
            ShowUI();
            return true;
        }
        return false;
    }

    private bool Command_hide_ui(StoryScriptCommandEventEnum e) {
        if (e == StoryScriptCommandEventEnum.EXECUTE) {
            var curCmd = _curCmd as StoryScriptCommand_hide_ui;
            // Disables skipping until the UI is shown again, because IsSkipping checks _uiActive.
            HideUI();
            return true;
        }
        return false;
    }

    private bool Command_hide_option(StoryScriptCommandEventEnum e) {
        if (e == StoryScriptCommandEventEnum.EXECUTE) {
            var curCmd = _curCmd as StoryScriptCommand_hide_option;
            // Only hides the option bar; no script command shows it again within the story.
            HideOption();
            return true;
        }
        return false;
    }
    /// <summary>
    /// The cast happens before the event check because the SELECT branches also read the options.
    /// </summary>
    private bool Command_select(StoryScriptCommandEventEnum e) {
        var curCmd = _curCmd as StoryScriptCommand_select;
        // 선택지가 표시될 때
        if (e == StoryScriptCommandEventEnum.EXECUTE) {
            // The blink stops and skipping turns off before the options appear, so a skip in
            // progress never picks or passes a choice.
            dialogueUI.dialogueDisplay.StopBlink();
            _skipping = false; // 선택지가 표시되면 자동 스킵 끄기

            List<string> optionStrings = new List<string>();
            foreach (var op in curCmd.options) {
                optionStrings.Add(op.text);
            }
            // Option texts keep their script order, so button index 0 matches options[0].
            selectionUI.ShowSelection(optionStrings.ToArray());
            return false; // 넘기지 않음. 사용자의 선택을 기다림
        }
        // 1번 선택지를 선택했으며?
        if (e == StoryScriptCommandEventEnum.SELECT1) {
            // Picks the first option's block and continues into it; selecting an option that does
            // not exist, such as SELECT3 with two options, returns false and leaves the panel
            // waiting.
            if (curCmd.options.Count > 0) {
                PushCommandList(curCmd.options[0].cmd.list);
                selectionUI.HideSelction();
                return true; // 바로 넘어감
            }
        }
        // 2번 선택지를 선택했으며?
        else if (e == StoryScriptCommandEventEnum.SELECT2) {
            if (curCmd.options.Count > 1) {
                PushCommandList(curCmd.options[1].cmd.list);
                selectionUI.HideSelction();
                return true;
            }
        }
        // 3번째 선택지를 선택했으며?
        else if (e == StoryScriptCommandEventEnum.SELECT3) {
            if (curCmd.options.Count > 2) {
                PushCommandList(curCmd.options[2].cmd.list);
                selectionUI.HideSelction();
                return true;
            }
        }
        // 다른 경우는 신경쓰지 않는다
        return false;
    }

    /// <summary>
    /// The body is pushed only when the comparison holds; there is no else branch, and the command
    /// finishes either way.
    /// </summary>
    private bool Command_if(StoryScriptCommandEventEnum e) {
        if (e == StoryScriptCommandEventEnum.EXECUTE) {
            var curCmd = _curCmd as StoryScriptCommand_if;

            // Starts as true, so an operator not listed in the switch runs the body.
            var cond = true;
            switch (curCmd.op) {
                case StoryScriptOperator.EQUAL:
                    // Each side may be a literal or a variable; with val1 a variable holding 3 and
                    // val2 the literal 5, LESS gives true and GREATER gives false.
                    cond = GetConstantValue(curCmd.val1) == GetConstantValue(curCmd.val2);
                    break;
                case StoryScriptOperator.NOT_EQUAL:
                    cond = !(GetConstantValue(curCmd.val1) == GetConstantValue(curCmd.val2));
                    break;
                case StoryScriptOperator.GREATER:
                    cond = (GetConstantValue(curCmd.val1) > GetConstantValue(curCmd.val2));
                    break;
                case StoryScriptOperator.GREATER_EQUAL:
                    cond = (GetConstantValue(curCmd.val1) >= GetConstantValue(curCmd.val2));
                    break;
                case StoryScriptOperator.LESS:
                    cond = (GetConstantValue(curCmd.val1) < GetConstantValue(curCmd.val2));
                    break;
                case StoryScriptOperator.LESS_EQUAL:
                    cond = (GetConstantValue(curCmd.val1) <= GetConstantValue(curCmd.val2));
                    break;
            }
            if (cond) {
                PushCommandList(curCmd.cmd.list);
            }
            return true;
        }
        return false;
    }

    /// <summary>
    /// Clearing the stack and returning true makes LoadNextLine find it empty, so the story ends
    /// through End and the end callback; nothing here loads another scene.
    /// </summary>
    private bool Command_return_title(StoryScriptCommandEventEnum e) {
        if (e == StoryScriptCommandEventEnum.EXECUTE) {
            _cmdStack.Clear(); // 스토리를 종료함
            return true;
        }
        return false;
    }

    private bool Command_ending(StoryScriptCommandEventEnum e)
    {
        if(e == StoryScriptCommandEventEnum.EXECUTE)
        {
            // Hides both story canvases and shows the ending canvas; _isPlayingVideo makes Update
            // watch the player on the ending canvas.
            CGCanvas.gameObject.SetActive(false);
            storyCanvas.gameObject.SetActive(false);
            endingCanvas.gameObject.SetActive(true);

            // Returning false keeps this command current until Update sends VIDEO_END.
            _isPlayingVideo = true;
        }
        else if(e == StoryScriptCommandEventEnum.VIDEO_END)
        {
            return true;
        }

        return false;
    }
    #endregion

    /// <summary>
    /// One shared object per character id; a later character command for the same id updates this
    /// object, so earlier SpeakLog entries that reference it see the new values too.
    /// </summary>
    public class CharacterVar {
        public string id;
        public string name;
        public string spriteResourceName;
        /// <summary>
        /// White unless the character command sets a color from CharacterResourceDataModel, which
        /// it always does on creation and update.
        /// </summary>
        public Color color = Color.white;
    }    

    /// <summary>
    /// One logged line; speaker is null when the line had no declared speaker.
    /// </summary>
    public class SpeakLog {
        public CharacterVar speaker;
        public string text;
        public SpeakLog(CharacterVar speaker, string text) {
            this.speaker = speaker;
            this.text = text;
        }
    }

} // end of class
