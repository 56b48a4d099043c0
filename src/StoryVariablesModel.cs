using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 스토리 진행 중에만 사용하는 변수 데이터.
/// 
/// 메모리에서만 저장.
/// 게임 진행 정보 메모리와 별도로 관리함.
/// 전역 변수와 지역 변수가 관리됨.
/// 
/// 변수는 모든 정수형.
/// </summary>
public class StoryVariablesModel {
    /// <summary>
    /// 글로벌 인스턴스.
    /// </summary>
    static StoryVariablesModel _instance;

    /// <summary>
    /// Name of a story variable; it is not registered among the predefined values below, so reading
    /// it goes through local variables.
    /// </summary>
    public const string AGENT_DIE_COUNT = "AgentDieCount";
    

    delegate int PredefinedVar();

    Dictionary<string, PredefinedVar> _predefinedVariables;
    /// <summary>
    /// 현재 사용 중인 전역 변수들
    /// </summary>
    Dictionary<string, int> _globalVariables;
    /// <summary>
    /// 현재 사용 중인 지역 변수들
    /// </summary>
    Dictionary<string, int> _localVariables;

    /// <summary>
    /// 인스턴스 생성자.
    /// </summary>
    StoryVariablesModel() {
        _predefinedVariables = new Dictionary<string, PredefinedVar> ();
        _globalVariables = new Dictionary<string, int> ();
        _localVariables = new Dictionary<string, int> ();

        // Predefined variables are computed from live game state on every read and can't be set or
        // added to through this class.
        _predefinedVariables.Add("malkuth_open", () => SefiraManager.instance.GetSefiraOpenLevel (SefiraEnum.MALKUT));
        _predefinedVariables.Add("netzach_open", () => SefiraManager.instance.GetSefiraOpenLevel (SefiraEnum.NETZACH));
        _predefinedVariables.Add("hod_open", () => SefiraManager.instance.GetSefiraOpenLevel (SefiraEnum.HOD));
        _predefinedVariables.Add("yesod_open", () => SefiraManager.instance.GetSefiraOpenLevel (SefiraEnum.YESOD));
        _predefinedVariables.Add("tiphereth_open", () => SefiraManager.instance.GetSefiraOpenLevel (SefiraEnum.TIPERERTH1));
        _predefinedVariables.Add("gebura_open", () => SefiraManager.instance.GetSefiraOpenLevel (SefiraEnum.GEBURAH));
        _predefinedVariables.Add("chesed_open", () => SefiraManager.instance.GetSefiraOpenLevel (SefiraEnum.CHESED));
        // Shifted by one, so the value is GetDay() plus 1; for example GetDay() 0 reads as day 1.
        _predefinedVariables.Add("day", () => PlayerModel.instance.GetDay() + 1);
    }

    /// <summary>
    /// 글로벌 인스턴스의 접근자.
    /// </summary>
    public static StoryVariablesModel instance {
        get {
            if (_instance == null) {
                _instance = new StoryVariablesModel ();
            }
            return _instance;
        }
    }
	/// <summary>
	/// 초기화.
	/// </summary>
	public void Init() {
		// Clears both stores; predefined variables are untouched since they're computed, not
		// stored.
		_globalVariables.Clear ();
		_localVariables.Clear ();
	}
    /// <summary>
    /// 새로운 로드 작업.
    /// </summary>
    public void LoadData() {
        // Only local variables are reset on a new load; global ones survive.
        _localVariables.Clear ();
    }
    /// <summary>
    /// 변수들을 얻는다.
    /// </summary>
    /// <returns>변수들</returns>
    public Dictionary<string, object> SaveData() {
        return null;
    }
    /// <summary>
    /// 로컬 변수 초기화 요청. 아무 작업도 하지 않는다.
    /// </summary>
    public void ClearLocalVariables() {
    }
    /// <summary>
    /// 로컬 변수를 설정한다.
    /// </summary>
    /// <param name="id">변수 id</param>
    /// <param name="val">변수 값</param>
    public void SetLocalVariable(string id, int val) {
        // Writes to a predefined name are refused with an error log so the computed value can't be
        // shadowed.
        if (_predefinedVariables.ContainsKey(id)) {
            Debug.LogError(id + " is predefined.");
            return;
        }

        _localVariables[id] = val;
        
	}
	/// <summary>
	/// 변수 값을 얻는다.
	/// </summary>
	/// <returns>변수의 값</returns>
	/// <param name="id">변수 id</param>
    public int GetVariable(string id) {
        PredefinedVar pVar;
        // Predefined names take priority over locals, and unknown ids read as 0 rather than
        // failing.
        if (_predefinedVariables.TryGetValue(id, out pVar))
            return pVar();

        int result;
        if (_localVariables.TryGetValue (id, out result))
            return result;

        return 0;
    }

    /// <summary>
    /// Adds operand to a local variable; a missing variable counts as 0, so the first add stores
    /// operand itself.
    /// </summary>
    public void AddVariable(string id, int operand) {
        if (_predefinedVariables.ContainsKey(id)) {
            Debug.LogError(id + " is predefined.");
            return;
        }

        int value;
        if (_localVariables.TryGetValue(id, out value)) {
            _localVariables[id] = value + operand;
        } else {
            _localVariables[id] = operand;
        }
    }
}
