/*
 * Saves a string-keyed dictionary with BinaryFormatter so that an interrupted write can be
 * recovered, and also holds small Unity helpers. A write serializes to ".backup", then to
 * "._temp", writes the marker byte 64 to ".val.txt", copies the temp over the main file, and
 * deletes the marker and the temp. A read first uses a temp whose marker holds 64, then the main
 * file, then the backup. AutoTimer listens for Notice's FixedUpdate and Update and fires a
 * callback when its Timer elapses, on the notice that matches its mode.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;
using UnityEngine.UI;
using Random = UnityEngine.Random;

public class SaveUtil {
	#region Serializable 
	/// <summary>
	/// Removes the main file and its marker and temp companions but leaves the ".backup" copy in
	/// place.
	/// </summary>
	public static void DeleteSerializableFile (string fileName) {
		if (File.Exists(fileName)) {
			File.Delete(fileName);
		}
		if (File.Exists(fileName + ".val.txt")) {
			File.Delete(fileName+ ".val.txt");
		}
		if (File.Exists(fileName + "._temp")) {
			File.Delete(fileName+ "._temp");
		}
	}

	/// <summary>
	/// A marker of 64 means the temp was fully written but may not yet have been copied over the
	/// main file, so the temp is tried first. Any failure there is logged and the read falls
	/// through to the main file. If the main file fails to deserialize and a backup exists, the
	/// backup is read, the main file is kept as name plus a random five-digit number plus
	/// ".error_back", and the backup replaces it. Other failures are rethrown as FileReadException
	/// carrying the file name.
	/// </summary>
	public static Dictionary<string, object> ReadSerializableFile (string fileName) {
		BinaryFormatter bf;
		FileStream file = null;
		Dictionary<string, object> dic = null;
		try {
			if (File.Exists(fileName + ".val.txt")) {
				FileStream tfile = null;
				try {
					tfile = File.Open(fileName + ".val.txt", FileMode.Open);
					if (tfile.ReadByte() == 64) {
						bf = new BinaryFormatter();
						file = File.Open(fileName + "._temp", FileMode.Open);
						dic = (Dictionary<string, object>)bf.Deserialize(file);
						file.Close();

						Debug.LogError("Read done 1 " + fileName);

						tfile.Close();
						return dic;
					}
					tfile.Close();
				}  catch (System.Exception e) {
					if (file != null) {
						file.Close();
					}
					file = null;
					if (tfile != null) {
						tfile.Close();
					}
					tfile = null;
					Debug.LogError(e);
				}
			}
		
			bf = new BinaryFormatter();
			// A missing main file throws here, outside the inner try, so it reaches the outer
			// catch without trying the backup.
			file = File.Open(fileName, FileMode.Open);
			try {
				dic = (Dictionary<string, object>)bf.Deserialize(file);
				file.Close();
			} catch (System.Exception e) {
				Debug.LogError(e);
				if (File.Exists(fileName + ".backup")) {
					file.Close();
					{
						file = File.Open(fileName + ".backup", FileMode.Open);
						dic = (Dictionary<string, object>)bf.Deserialize(file);
						file.Close();
						file = null;

						File.Copy(fileName, fileName + Random.Range(10000, 99999) + ".error_back" , true);
						File.Copy(fileName + ".backup", fileName , true);
					}
				}
				else
					throw e;
			}
			return dic;
		} catch (System.Exception e) {
			if (file != null) {
				file.Close();
			}
			Debug.LogError(e);
			FileReadException readerr = new FileReadException(e);
			readerr.fileName = fileName;
			throw readerr;
		}
	}

	/// <summary>
	/// The backup is written first, so a failure in any later step still leaves a complete copy
	/// that ReadSerializableFile can fall back to.
	/// </summary>
	public static void WriteSerializableFile (string fileName, Dictionary<string, object> dic) {
		BinaryFormatter bf = new BinaryFormatter();
		{
			FileStream file = File.Create(fileName + ".backup");
			try {
				bf.Serialize(file, dic);
			} finally {
				file.Close();
			}
		}

		BinaryFormatter bf2 = new BinaryFormatter();
		// Completes an earlier write that stopped partway. If the marker holds 64 and the temp
		// exists, that temp is promoted to the main file before the new data is saved. Otherwise
		// the stale marker is simply removed.
		if (File.Exists(fileName + ".val.txt")) {
			FileStream file = File.Open(fileName + ".val.txt", FileMode.Open);
			if ((file.ReadByte() == 64) && File.Exists(fileName + "._temp")) {
				file.Close();

				File.Copy(fileName + "._temp", fileName, true);
				File.Delete(fileName + ".val.txt");
				File.Delete(fileName + "._temp");
			} else {
				file.Close();
				File.Delete(fileName + ".val.txt");
			}
		}

		{
			FileStream file = File.Create(fileName + "._temp");
			bf2.Serialize(file, dic);
			file.Close();
		}

		{
			// The marker is created only after the temp is serialized and closed, so a reader that
			// sees 64 can rely on the temp.
			FileStream file = File.Create(fileName + ".val.txt");
			file.WriteByte((byte)64);
			file.Close();
		}
		File.Copy(fileName + "._temp", fileName,true);

		// The marker goes before the temp, so a stop between these two deletes leaves an unmarked
		// temp, which readers ignore.
		File.Delete(fileName + ".val.txt");
		File.Delete(fileName + "._temp");
	}
	#endregion
}
public class GameUtil {
	/// <summary>
	/// Assigns only when the key exists and the value is a T; a stored null fails the "is" test. On
	/// failure the field keeps its value and the method returns false.
	/// </summary>
	public static bool TryGetValue<T>(Dictionary<string, object> dic , string name, ref T field) {
		object content;
		if (dic.TryGetValue(name, out content) && content is T) {
			field = (T)content;
			return true;
		}
		return false;
	}
	/// <summary>
	/// Color is a struct, so it is copied, changed and assigned back; the alpha of renderer.color
	/// cannot be set in place.
	/// </summary>
	public static void SetRendererAlpha(SpriteRenderer renderer, float alpha) {
		Color color = renderer.color;
		color.a = alpha;
		renderer.color = color;
	}
	public static string h = "f4a5be541320dc5";
	public static string h2 = "6e799cf51482e2d2f";
}
public class AnimatorUtil {
	/// <summary>
	/// Scans linearly and matches names exactly, including case.
	/// </summary>
	public static bool HasParameter(Animator animator, string name) {
		foreach (var param in animator.parameters) {
			if (param.name == name)
				return true;
		}
		return false;
	}
}
public class DistanceUnitUtil {
	/// <summary>
	/// Game distance is the Unity distance times 4/3, so 3 Unity units are 4 game units.
	/// </summary>
	public const float distanceScale = 4.0f / 3.0f;

	public static float UnityToGame(float v) {
		return v * distanceScale;
	}

	public static float GameToUnity(float v) {
		return v / distanceScale;
	}

	/// <summary>
	/// Returns null for an empty list. Only a strictly smaller distance replaces the current pick,
	/// so on a tie the earlier list entry wins.
	/// </summary>
	public static UnitModel SelectNearestUnit(UnitModel model, List<UnitModel> list) {
		if (list.Count == 0)
			return null;
		UnitModel minModel = list[0];
		float minDistance = MovableObjectNode.GetDistance(model.GetMovableNode(), minModel.GetMovableNode());
		for (int i = 1; i < list.Count; ++i) {
			float distance = MovableObjectNode.GetDistance(model.GetMovableNode(), list[i].GetMovableNode());
			if (distance < minDistance) {
				minDistance = distance;
				minModel = list[i];
			}
		}
		return minModel;
	}

}
[System.Serializable]
public class MinMax {
	public float min, max;

	public MinMax(float min, float max) {
		this.min = min;
		this.max = max;
	}

	public float GetRandomFloat() {
		return UnityEngine.Random.Range(min, max);
	}

	/// <summary>
	/// Both bounds are truncated toward zero, and Unity's integer Range excludes max, so min 1 and
	/// max 4 yield 1 to 3. The float version includes both ends.
	/// </summary>
	public int GetRandomInt() {
		return UnityEngine.Random.Range((int)min, (int)max);
	}

	/// <summary>
	/// This is the midpoint: min 2 and max 6 give 4.
	/// </summary>
	public float GetMedian() {
		return (min + max) * 0.5f;
	}

	/// <summary>
	/// Mathf.Lerp clamps rate to 0..1, so 1.5 returns max.
	/// </summary>
	public float GetLerp(float rate) {
		return UnityEngine.Mathf.Lerp(min, max, rate);
	}

}
public class Prefab {
	/// <summary>
	/// Looks under "Prefabs/" in Resources and returns a new instance, or null when no asset
	/// exists.
	/// </summary>
	public static GameObject LoadPrefab(string name) {
		var src = "Prefabs/" + name;
		var prefab = Resources.Load<GameObject>(src);
		if (prefab == null) return null;
		return GameObject.Instantiate(prefab);
	}

}
public class ResourceLoader {

	/// <summary>
	/// Inserts "SD/" before the file name, so "UI/Icons/a" becomes "UI/Icons/SD/a".
	/// </summary>
	static string GetLowQualityPath(string src) {
		string name = System.IO.Path.GetFileName(src);
		string dirpath = src.Substring(0, src.Length - name.Length);
		return dirpath + "SD/" + name;
	}
	
	/// <summary>
	/// At quality level 0 the SD variant is tried first; if it is absent, the normal path is used.
	/// </summary>
	public static Sprite LoadSprite(string src) {
		var quality = QualitySettings.GetQualityLevel();
		if (quality == 0) {
			var sprite = Resources.Load<Sprite>(GetLowQualityPath(src));
			if (sprite != null) {
				return sprite;
			}
		}
		return Resources.Load<Sprite>(src);
	}

	/// <summary>
	/// Goes through Prefab.LoadPrefab, so both paths get the "Prefabs/" prefix.
	/// </summary>
	public static GameObject LoadPrefab(string src) {
		var quality = QualitySettings.GetQualityLevel();
		if (quality == 0) {
			var pref = Prefab.LoadPrefab(GetLowQualityPath(src));
			if (pref != null) {
				return pref;
			}
		}
		return Prefab.LoadPrefab(src);
	}
		
}

public class UnscaledTimer : Timer {
	/// <summary>
	/// Uses unscaled delta time, so the timer advances even when Time.timeScale is 0. Without
	/// autoStop it returns true on every call once maxTime is reached.
	/// </summary>
	public override bool RunTimer () {
		if (!started) return false;
		elapsed += Time.unscaledDeltaTime;
		if (elapsed >= maxTime) {
			if (autoStop) {
				elapsed = 0.0f;
				started = false;
			}
			return true;
		}
		return false;
	}
}

// Timer Script
public class AutoTimer : Timer, IObserver {
	/// <summary>
	/// Set by Init and cleared by OnDestroy; Destroy checks it so that only a subscribed timer is
	/// unsubscribed.
	/// </summary>
	public bool isInitialized = false;

	public delegate void TargetMethod();

	TargetMethod del1 = null;
	TargetMethod updateCalled = null;
	private bool removeAfterRun = true;

	UpdateMode mode;
	
	public enum UpdateMode {
		FIXEDUPDATE, UPDATE
	}

	/// <summary>
	/// Starts the base timer, then stores the callback and mode. removeAfterRun keeps its current
	/// value, which is true unless an earlier call changed it.
	/// </summary>
	public void StartTimer(float time, TargetMethod method, UpdateMode mode = UpdateMode.FIXEDUPDATE) {
		StartTimer(time);
		del1 = method;
		this.mode = mode;
	}
    
	public void StartTimer(float time, TargetMethod method, bool remove, UpdateMode mode = UpdateMode.FIXEDUPDATE) {
		StartTimer(time);
		del1 = method;
		this.removeAfterRun = remove;
		this.mode = mode;
	}

	/// <summary>
	/// The update callback runs on each tick while the timer is started, until the main callback
	/// fires and clears it.
	/// </summary>
	public void StartTimer(float time, TargetMethod method, TargetMethod update, UpdateMode mode = UpdateMode.FIXEDUPDATE) {
		StartTimer(time);
		del1 = method;
		updateCalled = update;
		this.mode = mode;
	}
		
	/// <summary>
	/// Subscribes to both notices; OnNotice then passes through only the notice that matches mode.
	/// </summary>
	public void Init() {
		Notice.instance.Observe(NoticeName.FixedUpdate, this);
		Notice.instance.Observe(NoticeName.Update, this);
		isInitialized = true;
	}

	public void OnDestroy() {
		Notice.instance.Remove(NoticeName.FixedUpdate, this);
		Notice.instance.Remove(NoticeName.Update, this);
		isInitialized = false;
	}

	/// <summary>
	/// When the timer fires with a callback set, updateCalled is cleared first, so it does not run
	/// on that tick. If del1 is null, updateCalled keeps running.
	/// </summary>
	public void FixedUpdate() {
		if (started) {
			if (RunTimer() && del1 != null) {
				del1();
				if (removeAfterRun){
                    del1 = null;
                }
				updateCalled = null;
			}
			if (updateCalled != null) updateCalled();
		}
	}

	/// <summary>
	/// Same as the unscaled base tick, but when autoStop stops it, endCmd runs once and is cleared.
	/// </summary>
	public bool UnscaledRunTimer() {
		if (!started) return false;
		elapsed += Time.unscaledDeltaTime;
		if (elapsed >= maxTime) {
			if (autoStop) {
				elapsed = 0.0f;
				started = false;
				if (endCmd != null) {
					endCmd();
					endCmd = null;
				}
			}
			return true;
		}
		return false;
	}

	public void Update() {
		if (started) {
			if (UnscaledRunTimer() && del1 != null) {
				del1();
				if (removeAfterRun) del1 = null;
				updateCalled = null;
			}
			if (updateCalled != null) updateCalled();
		}
	}

	/// <summary>
	/// Exceptions thrown by the callbacks are logged here instead of propagating back into Notice.
	/// </summary>
	public void OnNotice(string notice, params object[] param) {
		try {
			if (mode == UpdateMode.FIXEDUPDATE) {
				if (notice == NoticeName.FixedUpdate) FixedUpdate();
			} else {
				if (mode == UpdateMode.UPDATE && notice == NoticeName.Update) Update();
			}
		} catch (Exception e) {
			Debug.LogError(e);
		}
	}

	/// <summary>
	/// Unsubscribes from Notice only when the timer was initialized.
	/// </summary>
	public static void Destroy(AutoTimer timer) {
		if (timer != null && timer.isInitialized) {
			timer.OnDestroy();
		}
		timer = null;
		GC.Collect(0, GCCollectionMode.Optimized);
	}

}
