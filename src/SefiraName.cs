/*
 * Translates between SefiraEnum values and several string forms: internal names, character names,
 * localization keys resolved through LocalizeTextDataModel, and names or numeric codes read back
 * into the enum. GetSefiraByEnum and GetSefiraEnum undo each other for named departments, while
 * the other methods map in one direction only. Every method is a stateless static switch, but the
 * localized ones need LocalizeTextDataModel.instance to be set before they are called.
 */
using UnityEngine;
using UnityEngine.Events;

public class SefiraName
{
	public const string Malkut     = "Malkut";
	public const string Yesod      = "Yesod";
	public const string Hod        = "Hod";
	public const string Netzach    = "Netzach";
	public const string Tiphereth  = "Tiphereth";
	public const string Tiphereth1 = "Tiphereth1";
	public const string Tiphereth2 = "Tiphereth2";
	public const string Geburah    = "Geburah";
	public const string Chesed     = "Chesed";

	public const string Binah = "Binah";
	public const string Chokhmah = "Chokhmah";
	public const string Kether = "Kether";
	public const string Daat = "Daat";
	public const string Dummy = "Dummy";

	/// <summary>
	/// These character names differ from the internal names above only for Malkut and Tiphereth;
	/// the other five spellings match.
	/// </summary>
	public const string cv_Malkut    = "Malkuth";
	public const string cv_Yesod     = "Yesod";      
	public const string cv_Netzach   = "Netzach";    
	public const string cv_Hod       = "Hod";        
	public const string cv_Tiphereth = "Tiphereths"; 
	public const string cv_Geburah   = "Geburah";    
	public const string cv_Chesed    = "Chesed";


	/// <summary>
	/// Both Tiphereth halves share cv_Tiphereth, and Binah, Chokhmah, Kether, Daat and any value
	/// not listed, such as DUMMY, all fall back to cv_Malkut.
	/// </summary>
	public static string GetSefiraCharacter(SefiraEnum sefira)
	{
		switch (sefira)
		{
			case SefiraEnum.MALKUT:
				return cv_Malkut;
			case SefiraEnum.YESOD:
				return Yesod;
			case SefiraEnum.HOD:
				return Hod;
			case SefiraEnum.NETZACH:
				return Netzach;
			case SefiraEnum.TIPERERTH1:
				return cv_Tiphereth;
			case SefiraEnum.TIPERERTH2:
				return cv_Tiphereth;
			case SefiraEnum.GEBURAH:
				return Geburah;
			case SefiraEnum.CHESED:
				return Chesed;
			case SefiraEnum.BINAH:
				return cv_Malkut;
			case SefiraEnum.CHOKHMAH:
				return cv_Malkut;
			case SefiraEnum.KETHER:
				return cv_Malkut;
			case SefiraEnum.DAAT:
				return cv_Malkut;
        }
		
		return cv_Malkut;
	}

	/// <summary>
	/// Returns the internal name constant for each department, so GetSefiraEnum can map the result
	/// back; DUMMY and unlisted values return string.Empty.
	/// </summary>
	public static string GetSefiraByEnum(SefiraEnum sefira)
	{
		switch (sefira)
		{
			case SefiraEnum.MALKUT:
				return Malkut;
			case SefiraEnum.YESOD:
				return Yesod;
			case SefiraEnum.HOD:
				return Hod;
			case SefiraEnum.NETZACH:
				return Netzach;
			case SefiraEnum.TIPERERTH1:
				return Tiphereth1;
			case SefiraEnum.TIPERERTH2:
				return Tiphereth2;
			case SefiraEnum.GEBURAH:
				return Geburah;
			case SefiraEnum.CHESED:
				return Chesed;
			case SefiraEnum.BINAH:
				return Binah;
			case SefiraEnum.CHOKHMAH:
				return Chokhmah;
			case SefiraEnum.KETHER:
				return Kether;
			case SefiraEnum.DAAT:
				return Daat;
		}

		return string.Empty;
	}
	
	/// <summary>
	/// Each case looks up its key through LocalizeTextDataModel.instance at call time, so the
	/// result follows the currently loaded language; the two Tiphereth halves use separate a and b
	/// keys.
	/// </summary>
	public static string GetLocalizingSefiraName(SefiraEnum sefira)
	{
		switch (sefira)
		{
			case SefiraEnum.MALKUT:
				return LocalizeTextDataModel.instance.GetText("malkuth_name");
			case SefiraEnum.YESOD:
				return LocalizeTextDataModel.instance.GetText("yesod_name");
			case SefiraEnum.HOD:
				return LocalizeTextDataModel.instance.GetText("hod_name");
			case SefiraEnum.NETZACH:
				return LocalizeTextDataModel.instance.GetText("netzach_name");
			case SefiraEnum.TIPERERTH1:
				return LocalizeTextDataModel.instance.GetText("tiphereth_a_name");
			case SefiraEnum.TIPERERTH2:
				return LocalizeTextDataModel.instance.GetText("tiphereth_b_name");
			case SefiraEnum.GEBURAH:
				return LocalizeTextDataModel.instance.GetText("gebura_name");
			case SefiraEnum.CHESED:
				return LocalizeTextDataModel.instance.GetText("chesed_name");
			case SefiraEnum.BINAH:
				return LocalizeTextDataModel.instance.GetText("binah_name");
			case SefiraEnum.CHOKHMAH:
				return LocalizeTextDataModel.instance.GetText("hokma_name");
			case SefiraEnum.KETHER:
				return LocalizeTextDataModel.instance.GetText(string.Empty);
			case SefiraEnum.DAAT:
				return LocalizeTextDataModel.instance.GetText(string.Empty);
		}

		return string.Empty;
	}
	
	/// <summary>
	/// Accepts either an internal name or a numeric code written as text; matching is exact and
	/// case-sensitive, so "malkut" or " 1" falls through to DUMMY.
	/// </summary>
	public static SefiraEnum GetSefiraEnum(string name)
	{
		if (name != null)
		{
			switch (name)
			{
				// The numeric codes do not follow enum declaration order: for example, Netzach is
				// "2", Hod is "3" and Yesod is "4".
				case Malkut	:
				case "1" 	: return SefiraEnum.MALKUT; 
				
				case Yesod	:
				case "4" 	: return SefiraEnum.YESOD; 
				
				case Hod		:
				case "3" 	: return SefiraEnum.HOD; 
				
				case Netzach	:
				case "2" 	: return SefiraEnum.NETZACH; 
				
// Both "Tiphereth1" and the plain "Tiphereth" map to TIPERERTH1, so only "Tiphereth2" or "6"
// produce TIPERERTH2.
case Tiphereth1	:
				case Tiphereth	:
				case "5" 	: return SefiraEnum.TIPERERTH1; 
				
case Tiphereth2	:
				case "6" 	: return SefiraEnum.TIPERERTH2; 
				
case Geburah	:
				case "7" 	: return SefiraEnum.GEBURAH; 
				
				case Chesed	:
				case "8" 	: return SefiraEnum.CHESED; 
				
				case Binah	:
				case "9" 	: return SefiraEnum.BINAH; 
				
				case Chokhmah	:
				case "10" 	: return SefiraEnum.CHOKHMAH; 
				
				case Kether		:
				case "11" 	: return SefiraEnum.KETHER; 

				case Daat	:
				case "12" 	: return SefiraEnum.DAAT; 
				
				case Dummy	:
				case "13" 	: return SefiraEnum.DUMMY; 
			}
		}

		// Null and unrecognized names end here with the same DUMMY value that the explicit "Dummy"
		// and "13" cases return.
		return SefiraEnum.DUMMY;
	}

	/// <summary>
	/// Uses the same keys as GetLocalizingSefiraName, except that both Tiphereth halves read the a
	/// key, and Kether, Daat and DUMMY skip the lookup and return string.Empty.
	/// </summary>
	public static string GetSefiraCharName(SefiraEnum sefira)
	{
		switch (sefira)
		{
			case SefiraEnum.MALKUT:
				return LocalizeTextDataModel.instance.GetText("malkuth_name");
			case SefiraEnum.YESOD:
				return LocalizeTextDataModel.instance.GetText("yesod_name");
			case SefiraEnum.HOD:
				return LocalizeTextDataModel.instance.GetText("hod_name");
			case SefiraEnum.NETZACH:
				return LocalizeTextDataModel.instance.GetText("netzach_name");
			case SefiraEnum.TIPERERTH1:
				return LocalizeTextDataModel.instance.GetText("tiphereth_a_name");
			case SefiraEnum.TIPERERTH2:
				return LocalizeTextDataModel.instance.GetText("tiphereth_a_name");
			case SefiraEnum.GEBURAH:
				return LocalizeTextDataModel.instance.GetText("gebura_name");
			case SefiraEnum.CHESED:
				return LocalizeTextDataModel.instance.GetText("chesed_name");
			case SefiraEnum.BINAH:
				return LocalizeTextDataModel.instance.GetText("binah_name");
			case SefiraEnum.CHOKHMAH:
				return LocalizeTextDataModel.instance.GetText("hokma_name");
		}

		return string.Empty;
	}
}
