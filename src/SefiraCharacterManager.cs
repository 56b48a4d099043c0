/*
 * Keeps one level record per department in a lazily created singleton, holding each record both in
 * a dictionary keyed by enum and in a list that keeps insertion order. Init rebuilds both
 * collections with eleven fresh records and opens MALKUT so it starts at level 1. LoadData always
 * calls Init first and then overlays saved levels, so departments missing from the save keep their
 * fresh defaults. GetSaveData writes the records in list order, nested under one "sefiraChars"
 * key.
 */
using System.Collections.Generic;

public class SefiraCharacterManager {

	private static SefiraCharacterManager _instance = null;

	private Dictionary<SefiraEnum, SefiraCharacterModel> _characters;
	private List<SefiraCharacterModel> _charactersList;

	/// <summary>
	/// Both collections start empty, so lookups return null until Init or LoadData has run.
	/// </summary>
	private SefiraCharacterManager() {
		_characters = new Dictionary<SefiraEnum,SefiraCharacterModel>();
		_charactersList = new List<SefiraCharacterModel>();
	}

	public static SefiraCharacterManager instance {
		get {
			if( _instance == null ) {
				_instance = new SefiraCharacterManager();
			}
			return _instance;
		}
	}

	private void AddSefiraInfo(SefiraEnum sefira) {
		SefiraCharacterModel model = new SefiraCharacterModel(sefira);
		// Dictionary.Add throws on a duplicate enum, so each department can be registered only
		// once per Init.
		_characters.Add(sefira, model);
		_charactersList.Add(model);
	}

	public void Init() {
		_characters = new Dictionary<SefiraEnum, SefiraCharacterModel>();
		_charactersList = new List<SefiraCharacterModel>();

		AddSefiraInfo(SefiraEnum.MALKUT);
		AddSefiraInfo(SefiraEnum.HOD);
		AddSefiraInfo(SefiraEnum.NETZACH);
		AddSefiraInfo(SefiraEnum.YESOD);
		AddSefiraInfo(SefiraEnum.TIPERERTH1);
		AddSefiraInfo(SefiraEnum.GEBURAH);
		AddSefiraInfo(SefiraEnum.CHESED);
		AddSefiraInfo(SefiraEnum.BINAH);
		AddSefiraInfo(SefiraEnum.CHOKHMAH);
		AddSefiraInfo(SefiraEnum.KETHER);
		AddSefiraInfo(SefiraEnum.DAAT);

		OnOpenSefira(SefiraEnum.MALKUT);
	}

	public void LoadData(Dictionary<string, object> dic) {
		Init();
		foreach (KeyValuePair<string, object> dicPair in dic) {
			// Keys that resolve to an unregistered department give null and are skipped, as are
			// values that are not nested dictionaries.
			SefiraCharacterModel sefiraCharModel = GetSefiraCharacter(SefiraName.GetSefiraEnum(dicPair.Key));
			if (sefiraCharModel != null && dicPair.Value is Dictionary<string, object>) {
				sefiraCharModel.LoadData( (Dictionary<string, object>)dicPair.Value );
			}
		}
	}

	public Dictionary<string, object> GetSaveData() {
		Dictionary<string, object> dic = new Dictionary<string, object>();
		Dictionary<string, Dictionary<string, object>> sefiraCharDic = new Dictionary<string, Dictionary<string, object>>();
		foreach (SefiraCharacterModel sefiraCharModel in _charactersList) {
			sefiraCharDic.Add(SefiraName.GetSefiraByEnum(sefiraCharModel.sefira), sefiraCharModel.GetSaveData());
		}
		dic.Add("sefiraChars", sefiraCharDic);
		return dic;
	}

	public void OnOpenSefira(SefiraEnum sefira) {
		SefiraCharacterModel sefiraCharModel = null;
		// Departments that are not registered are ignored.
		if (_characters.TryGetValue(sefira, out sefiraCharModel)) {
			sefiraCharModel.OnOpenSefira();
		}
	}

	public SefiraCharacterModel GetSefiraCharacter(SefiraEnum sefira) {
		SefiraCharacterModel sefiraCharModel = null;
		if (_characters.TryGetValue(sefira, out sefiraCharModel)) return sefiraCharModel;
		return null;
	}

	public IList<SefiraCharacterModel> GetList() {
		// Callers cannot add or remove entries through this view, but the models it returns stay
		// mutable.
		return _charactersList.AsReadOnly();
	}

}
