/// <summary>
/// Maps a rating level, or a rate taken in steps of 0.2, to a localized label from Lowest to
/// Highest.
/// </summary>
public class UICommonTextConverter
{
	public static string GetPercentText(int level)
	{
		string key = "ui_";
		if (level < 1)
		{
			key += "Lowest";
		}
		else if (level < 2)
		{
			key += "Low";
		}
		else if (level < 3)
		{
			key += "Middle";
		}
		else if (level < 4)
		{
			key += "High";
		}
		else
		{
			key += "Highest";
		}
		return LocalizeTextDataModel.instance.GetText(key);
	}

	public static string GetPercentText(float rate)
	{
		// A rate of 0.5 gives level 2, which is the Middle key.
		return GetPercentText((int)(rate / 0.2f));
	}
}
