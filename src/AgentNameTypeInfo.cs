/*
 * Localized agent name keyed by language code, with nameId offset bands marking credit names
 * (10000–19999) and custom names (20000 and up).
 */
using System;
using System.Collections.Generic;

public class AgentNameTypeInfo {
	public int nameId;
	public Dictionary<string, string> nameDic = new Dictionary<string, string>();
	public bool isCustom;

	public static string CurrentLangage {
		get { return GlobalGameManager.instance.GetCurrentLanguage(); }
	}

	public string GetName() {
		string res = string.Empty;
		// Falls back to "en". If that is also absent, the exception is swallowed and res stays
		// null, as TryGetValue left it.
		if(!nameDic.TryGetValue(CurrentLangage, out res)) {
			try {
				res = nameDic["en"];
			}
			catch(Exception) {
			}
		}
		return res;
	}

	public void SetAsCreditName() {
		// Offsets stack: calling both setters on id 5 gives 30005, which counts as custom, not
		// credit.
		nameId += 10000;
	}

	public void SetAsCustomName() {
		nameId += 20000;
	}

	public bool IsCreditName() {
		return (nameId >= 10000 && nameId < 20000);
	}

	public bool IsCustomName() {
		return (nameId >= 20000);
	}
}
