/*
 * The languages the game offers, by code, and each one's name as shown in the options.
 */
using System.Collections.Generic;

public class SupportedLanguage
{
    static readonly string[] codes = { "en", "kr", "jp", "cn", "cn_tr", "ru", "vn" };
    static readonly string[] names = { "English", "한국어", "日本語", "简体中文", "繁體中文", "Русский", "Tiếng Việt" };

    public static List<string> GetSupprotedList()
    {
        return new List<string>(codes);
    }

    /// <summary>
    /// The name of a language code in its own language; an unknown code is returned as it is.
    /// </summary>
    public static string GetCurrentLanguageName(string code)
    {
        int index = System.Array.IndexOf(codes, code);
        return index < 0 ? code : names[index];
    }
}
