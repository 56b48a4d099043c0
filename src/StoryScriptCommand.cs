using System.Collections.Generic;

/// <summary>
/// 스크립트의 최상위 타입. 언제나 묶음 형태로 등장한다.
/// </summary>
public class StoryScriptScene {
    /// <summary>
    /// 씬의 이름.
    /// </summary>
    public string id;
    /// <summary>
    /// 씬 내에서 실행해야 하는 커맨드의 묶음.
    /// </summary>
    public StoryScriptCommandList cmd;

    /// <summary>
    /// 스크립트 씬 생성자.
    /// </summary>
    public StoryScriptScene() {
        // The list is created up front so a scene parsed with no commands still has an empty list
        // and callers can iterate cmd without a null check.
        cmd = new StoryScriptCommandList ();
    }
}

/// <summary>
/// 캐릭터 데이터.
/// </summary>
public class StoryCharacter {
    /// <summary>
    /// 캐릭터의 ID.
    /// </summary>
    public string id;
    /// <summary>
    /// 캐릭터의 이름.
    /// </summary>
    public string name;
    /// <summary>
    /// 캐릭터 화자표시시 사용할 CG 이름.
    /// </summary>
    public string cg;
}

/// <summary>
/// 필터 파라미터.
/// </summary>
public class StoryFilterParameter {
}
/// <summary>
/// 필터 파라미터.
/// </summary>
public class StoryFilterParameter_BlurBloom : StoryFilterParameter {
    /// <summary>
    /// 필터 종료 표시.
    /// </summary>
    public bool fade;
}
/// <summary>
/// 필터 파라미터.
/// </summary>
public class StoryFilterParameter_Distortion_Heat : StoryFilterParameter {
    /// <summary>
    /// 필터 종료 표시.
    /// </summary>
    public bool fade;
}

/// <summary>
/// 필터 파라미터.
/// </summary>
public class StoryFilterParameter_Distortion_Dream2 : StoryFilterParameter {
    /// <summary>
    /// 필터 종료 표시.
    /// </summary>
    public bool fade;
}

/// <summary>
/// 필터 파라미터.
/// </summary>
public class StoryFilterParameter_TvOldMovie2 : StoryFilterParameter {
    /// <summary>
    /// 번짐 정도.
    /// </summary>
    public float burn;
}
/// <summary>
/// 필터 파라미터.
/// </summary>
public class StoryFilterParameter_Blur_Blurry : StoryFilterParameter
{
    /// <summary>
    /// 도트 강조 정도.
    /// </summary>
    public bool amount;
}

/// <summary>
/// 필터 파라미터.
/// </summary>
public class StoryFilterParameter_Broken_Screen : StoryFilterParameter
{
    /// <summary>
    /// 필터 종료 표시.
    /// </summary>
    public bool fade;
}

/// <summary>
/// 필터 파라미터.
/// </summary>
public class StoryFilterParameter_TV_Broken_Glass : StoryFilterParameter
{
    /// <summary>
    /// 필터 종료 표시.
    /// </summary>
    public bool fade;
}

/// <summary>
/// 필터 파라미터.
/// </summary>
public class StoryFilterParameter_Distortion_Noise : StoryFilterParameter
{
    /// <summary>
    /// 필터 종료 표시.
    /// </summary>
    public bool fade;
}

/// <summary>
/// 필터 파라미터.
/// </summary>
public class StoryFilterParameter_Blur_Focus : StoryFilterParameter
{
    /// <summary>
    /// 필터 종료 표시.
    /// </summary>
    public bool fade;
}

/// <summary>
/// Like the other filter parameter types, fade is the only setting here; subclasses carry no shared
/// fields, so the base type only groups them.
/// </summary>
public class StoryFilterParameter_Fire_Gradient : StoryFilterParameter
{
    /// <summary>
    /// 필터 종료 표시.
    /// </summary>
    public bool fade;
}

/// <summary>
/// Holds a single fade flag like the other filter parameter types; the base class has no fields of
/// its own.
/// </summary>
public class StoryFilterParameter_Tv_Noise : StoryFilterParameter
{
    /// <summary>
    /// 필터 종료 표시.
    /// </summary>
    public bool fade;
}

/// <summary>
/// 등장 커맨드.
/// </summary>
public class StoryScriptCommand_postion : StoryScriptCommandData {
    /// <summary>
    /// 등장할 캐릭터.
    /// </summary>
    public string character;
    /// <summary>
    /// 등장 방식.
    /// </summary>
    public StoryScriptPosEnum to;
    /// <summary>
    /// 등장 위치.
    /// </summary>
    public StoryScriptDirectionEnum position;
    /// <summary>
    /// 바라볼 방향.
    /// </summary>
    public StoryScriptDirectionEnum direction = StoryScriptDirectionEnum.LEFT;
    /// <summary>
    /// 높이를 지정할 지 여부.
    /// </summary>
    public bool settingPosY;
    /// <summary>
    /// Y축 절대 좌표.
    /// </summary>
    public float posY;
}

/// <summary>
/// 퇴장 커맨드.
/// </summary>
public class StoryScriptCommand_disappear : StoryScriptCommandData {
    /// <summary>
    /// 퇴장할 캐릭터.
    /// </summary>
    public string character;
    /// <summary>
    /// 퇴장 위치.
    /// </summary>
    public StoryScriptDirectionEnum position;
}
/// <summary>
/// 애니메이션 변경 커맨드.
/// </summary>
public class StoryScriptCommand_set_anim : StoryScriptCommandData {
    /// <summary>
    /// 애니메이션을 변경할 캐릭터.
    /// </summary>
    public string character;
    /// <summary>
    /// 변경할 애니메이션명.
    /// </summary>
    public string anim;
}
/// <summary>
/// 화자교체 커맨드.
/// 화자는 마지막 실행된 화자 CG.
/// </summary>
public class StoryScriptCommand_speak : StoryScriptCommandData {
    /// <summary>
    /// 타입.
    /// </summary>
    public StoryScriptSpeakType speakType;
    /// <summary>
    /// 말하는 캐릭터.
    /// </summary>
    public string speaker = string.Empty;
    /// <summary>
    /// 표정.
    /// </summary>
    public string anim = string.Empty;
    /// <summary>
    /// 텍스트.
    /// </summary>
    public string text;
}
/// <summary>
/// 선택지.
/// </summary>
public class StoryScriptCommand_select_option : StoryScriptCommandData {
    /// <summary>
    /// 텍스트.
    /// </summary>
    public string text;
    /// <summary>
    /// 실행할 커맨드.
    /// </summary>
    public StoryScriptCommandList cmd;

    /// <summary>
    /// 선택지 생성자.
    /// </summary>
    public StoryScriptCommand_select_option() {
        // An option with no commands still gets an empty list, so choosing it runs nothing instead
        // of failing on null.
        cmd = new StoryScriptCommandList ();
    }
}
/// <summary>
/// 변수 설정 커맨드.
/// </summary>
public class StoryScriptCommand_var_set : StoryScriptCommandData {
    /// <summary>
    /// 변수 ID.
    /// </summary>
    public string id;
    /// <summary>
    /// 변수에 설정할 값.
    /// </summary>
    public StoryScriptValue value;
}

/// <summary>
/// 무작위 변수 설정 커맨드.
/// </summary>
public class StoryScriptCommand_var_set_random : StoryScriptCommandData
{
    /// <summary>
    /// 변수 ID.
    /// </summary>
    public string id;

    /// <summary>
    /// 변수에 설정할 최대값.
    /// </summary>
    public int max;
    /// <summary>
    /// 변수에 설정할 최소값.
    /// </summary>
    public int min = 1;
}

/// <summary>
/// 대화창 변경 커맨드.
/// </summary>
public class StoryScriptCommand_dialogue_box : StoryScriptCommandData {
    /// <summary>
    /// 대화창 종류.
    /// </summary>
    public StoryDialogueBoxType type;
}
/// <summary>
/// 확장 대화창 표시 커맨드.
/// </summary>
public class StoryScriptCommand_show_exdiag : StoryScriptCommandData {
    /// <summary>
    /// 출력할 텍스트.
    /// </summary>
    public string text;
}
/// <summary>
/// 확장 대화창 숨김 커맨드.
/// </summary>
public class StoryScriptCommand_hide_exdiag : StoryScriptCommandData {
}
/// <summary>
/// UI 표시 커맨드.
/// </summary>
public class StoryScriptCommand_show_ui : StoryScriptCommandData {
}
/// <summary>
/// UI 숨김 커맨드.
/// </summary>
public class StoryScriptCommand_hide_ui : StoryScriptCommandData {
}
/// <summary>
/// 선택지 숨김 커맨드.
/// </summary>
public class StoryScriptCommand_hide_option : StoryScriptCommandData {
}
/// <summary>
/// 선택 커맨드.
/// </summary>
public class StoryScriptCommand_select : StoryScriptCommandData {
    /// <summary>
    /// 선택지 목록.
    /// </summary>
    public List<StoryScriptCommand_select_option> options;

    /// <summary>
    /// 선택 커맨드 생성자.
    /// </summary>
    public StoryScriptCommand_select() {
        // Starts empty; a select with zero options is representable, and callers must handle an
        // empty list themselves.
        options = new List<StoryScriptCommand_select_option> ();
    }
}
/// <summary>
/// 조건부 커맨드.
/// </summary>
public class StoryScriptCommand_if : StoryScriptCommandData {
    /// <summary>
    /// 검사 연산자.
    /// </summary>
    public StoryScriptOperator op;
    /// <summary>
    /// 피연산자1.
    /// </summary>
    public StoryScriptValue val1;
    /// <summary>
    /// 피연산자2.
    /// </summary>
    public StoryScriptValue val2;
    /// <summary>
    /// 실행할 커맨드.
    /// </summary>
    public StoryScriptCommandList cmd;

    /// <summary>
    /// 조건부 커맨드 생성자.
    /// </summary>
    public StoryScriptCommand_if() {
        // Created here so a condition with no body holds an empty list rather than null.
        cmd = new StoryScriptCommandList ();
    }
}
/// <summary>
/// 제목 화면으로 돌아가기 커맨드.
/// </summary>
public class StoryScriptCommand_return_title : StoryScriptCommandData {
}
/// <summary>
/// 엔딩 커맨드.
/// </summary>
public class StoryScriptCommand_ending : StoryScriptCommandData
{
}
/// <summary>
/// 커맨드의 묶음.
/// </summary>
public class StoryScriptCommandList : StoryScriptCommandData {
    /// <summary>
    /// 커맨드 목록
    /// </summary>
    public List<StoryScriptCommandData> list;

    /// <summary>
    /// 커맨드 목록 생성자.
    /// </summary>
    public StoryScriptCommandList() {
        // The list is always non-null after construction; nested command lists rely on this when
        // parsed recursively.
        list = new List<StoryScriptCommandData> ();
    }
}
