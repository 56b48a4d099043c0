/*
 * Turns defense and RWBP categories into display text and parses RWBP names back into the enum.
 */
namespace Assets.Scripts.UI.Utils
{
	public static class EnumTextConverter
	{
		/// <summary>
		/// Names come from localization keys, so they follow the current language; any value not
		/// listed gets the DefenseType_NotSpecific text.
		/// </summary>
		public static string GetDefenseType(DefenseInfo.Type type)
		{
			switch (type)
			{
			case DefenseInfo.Type.NONE:
				return LocalizeTextDataModel.instance.GetText("DefenseType_None");
			case DefenseInfo.Type.WEAKNESS:
				return LocalizeTextDataModel.instance.GetText("DefenseType_Weak");
			case DefenseInfo.Type.SUPER_WEAKNESS:
				return LocalizeTextDataModel.instance.GetText("DefenseType_SuperWeak");
			case DefenseInfo.Type.RESISTANCE:
				return LocalizeTextDataModel.instance.GetText("DefenseType_Resist");
			case DefenseInfo.Type.IMMUNE:
				return LocalizeTextDataModel.instance.GetText("DefenseType_Immune");
			case DefenseInfo.Type.ENDURE:
				return LocalizeTextDataModel.instance.GetText("DefenseType_Endure");
			default:
				return LocalizeTextDataModel.instance.GetText("DefenseType_NotSpecific");
			}
		}

		/// <summary>
		/// These are fixed English strings, not localized; N or any unlisted value gives "None".
		/// </summary>
		public static string GetRwbpType(RwbpType type)
		{
			switch (type)
			{
			case RwbpType.R:
				return "Red";
			case RwbpType.W:
				return "White";
			case RwbpType.B:
				return "Black";
			case RwbpType.P:
				return "Pale";
			default:
				return "None";
			}
		}

	    /// <summary>
	    /// Matching ignores case and accepts full or one-letter names. For example, "Pale" lowers
	    /// to "pale" and returns P, so "Red" from the method above parses back to R; any other text
	    /// returns N.
	    /// </summary>
	    public static RwbpType GetRwbpType(string type)
	    {
	        switch (type.ToLower())
	        {
	            case "red":
	            case "r":
	                return RwbpType.R;
	            case "white":
	            case "w":
	                return RwbpType.W;
	            case "black":
	            case "b":
	                return RwbpType.B;
	            case "pale":
	            case "p":
	                return RwbpType.P;
	            default:
	                return RwbpType.N;
	        }
	    }
	}
}
