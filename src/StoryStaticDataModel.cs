using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 스토리 정적 인게임 데이터를 가진다.
/// 
/// 스크립트 데이터는 모든 실행이 끝난다도 삭제되지 않음.
/// </summary>
public class StoryStaticDataModel {
    /// <summary>
    /// 글로벌 인스턴스.
    /// </summary>
    static StoryStaticDataModel _instance;

    /// <summary>
    /// 모든 씬 데이터.
    /// </summary>
    Dictionary <string, StoryScriptScene> _scenes;

    /// <summary>
    /// 로드 여부.
    /// </summary>
    bool _loaded;
    /// <summary>
    /// 게임 인스턴스의 생성자.
    /// </summary>
    StoryStaticDataModel() {
        // Starts with an empty map so GetSceneData and GetSceneList work before Init, returning
        // null and an empty array respectively.
        _scenes = new Dictionary<string, StoryScriptScene> ();
    }
    /// <summary>
    /// 인스턴스의 getter
    /// </summary>
    public static StoryStaticDataModel instance {
        get {
			if (_instance == null) {
				// Lazily created on first access with no locking, so this assumes access from a
				// single thread.
				_instance = new StoryStaticDataModel ();
			}
			return _instance;
        }
    }
    /// <summary>
    /// 파싱수행여부를 확인한다.
    /// </summary>
    public bool loaded {
        get {
            return _loaded;
        }
    }
    /// <summary>
    /// 파싱 결과를 적용한다.
    /// </summary>
    /// <param name="data">파싱한 씬 데이터</param>
    public void Init(Dictionary<string, StoryScriptScene> data) {
        // Replaces the whole map with the caller's dictionary instead of merging; scenes from an
        // earlier Init are dropped, and later edits to that dictionary show up here.
        _scenes = data;
        _loaded = true;
    }
    /// <summary>
    /// 씬 데이터 하나를 얻는다.
    /// </summary>
    /// <returns>스토리 씬 스크립트 데이터</returns>
    /// <param name="id">스토리 씬 id</param>
    public StoryScriptScene GetSceneData(string id) {
        StoryScriptScene result;
		// A missing id yields null rather than an exception, so callers must check the result.
		if (_scenes.TryGetValue (id, out result)) {
			return result;
		}
		return null;
	}

    /// <summary>
    /// 전체 씬 데이터 목록을 리스트로 얻는다.
    /// </summary>
    /// <returns>전체 씬 리스트</returns>
    public StoryScriptScene[] GetSceneList() {
        // Copies the values into a new array so callers can't alter the stored map; order follows
        // dictionary enumeration and is not guaranteed.
        List<StoryScriptScene> scenes = new List<StoryScriptScene> ();
        foreach (StoryScriptScene script in _scenes.Values) {
            scenes.Add (script);
        }
        return scenes.ToArray ();
    }
}
