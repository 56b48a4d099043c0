/*
 * Holds one department's level, where 0 means not yet opened, and save and load round-trip only
 * the "level" key.
 */
using System.Collections.Generic;

public class SefiraCharacterModel {

	public SefiraEnum sefira;

	public bool bInit;
	public int level;

	public SefiraCharacterModel(SefiraEnum sefira) {
		this.sefira = sefira;
	}

	public void OnOpenSefira() {
		// Only a level of 0 is raised, so opening again never resets a loaded level.
		if(level == 0) {
			level = 1;
		}
	}


	public Dictionary<string, object> GetSaveData() {
		Dictionary<string, object> dic = new Dictionary<string, object>();
		dic.Add("level", level);
		return dic;
	}

	public void LoadData(Dictionary<string, object> dic) {
		GameUtil.TryGetValue<int>(dic, "level", ref level);
	}

}
