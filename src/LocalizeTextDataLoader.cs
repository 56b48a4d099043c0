/*
 * Builds the full id-to-text table for one language and hands it to
 * LocalizeTextDataModel.instance.Init. Base files named in LocalizeList are read first, each from
 * the language folder or else from English or Korean. Then add-on Localize folders for the current
 * language and add-on Equipment xmls for _lang override entries, so the last source that is read
 * wins for an id.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;

public class LocalizeTextDataLoader
{
	public string _lang;

	public LocalizeTextDataLoader(string lang)
	{
		_lang = lang;
	}

	public void LoadLocalizeTextData()
	{
        Dictionary<string, string> dic = new Dictionary<string, string>();
        string[] list = GetLocalizeList();

        foreach (string file in list)
        {
            // Fallback is per file: an entry missing in _lang is read from en and then kr, while
            // the other entries still come from _lang.
            XmlDocument doc = AssetLoader.LoadExternalXML("Language/Localize/" + _lang + "/" + file + "_" + _lang);
            if (doc == null)
            {
                doc = AssetLoader.LoadExternalXML("Language/Localize/en/" + file + "_en");
            }
            if (doc == null)
            {
                doc = AssetLoader.LoadExternalXML("Language/Localize/kr/" + file + "_kr");
            }
            if (doc != null)
            {
                Dictionary<string, string> temp = LoadText(doc);
                foreach (var pair in temp)
                {
                    // Among the base files, the first file that lists an id keeps it and later
                    // duplicates are ignored.
                    if (!dic.ContainsKey(pair.Key))
                        dic.Add(pair.Key, pair.Value);
                }
            }
        }
        //add-on 언어 파일 로드 교체
        try
        {
            foreach (var path in Add_On.instance.DirList)
            {
                if(Directory.Exists(path.FullName+"/Localize/"+GlobalGameManager.instance.GetCurrentLanguage()))
                {
                    DirectoryInfo dir = new DirectoryInfo(path.FullName + "/Localize/" + GlobalGameManager.instance.GetCurrentLanguage());
                    CheckDirText(dir, dic);
                }
            }
        }
        catch (Exception e)
        {
            // Any failure in this stage, such as a file that is not valid XML, stops the remaining
            // folders and writes the message and stack trace to LTDerror.txt. Entries already
            // merged stay.
            File.WriteAllText(Add_On.Error_Report + "LTDerror.txt", e.Message + Environment.NewLine + e.StackTrace);
        }

        //add-on 교체
        foreach (var path in Add_On.instance.DirList)
        {
            DirectoryInfo dir = EquipmentDataLoader.CheckNamedDir(path, "Equipment");
            if (dir != null)
            {
                if (Directory.Exists(dir.FullName+"/xmls/"+_lang))
                {
                    foreach (FileInfo file in new DirectoryInfo(dir.FullName+"/xmls/"+_lang).GetFiles())
                    {
                        // The name is matched by substring, so a file like "names.xml.bak" is also
                        // read.
                        if (file.Name.Contains(".xml")||file.Name.Contains(".txt"))
                        {
                            string load = File.ReadAllText(file.FullName);
                            XmlDocument doc = new XmlDocument();
                            doc.LoadXml(load);
                            Dictionary<string, string> temp = LoadText(doc);
                            foreach (var pair in temp)
                            {
                                // Remove followed by Add overwrites the entry, so Equipment add-on
                                // texts win over everything read before them.
                                if (dic.ContainsKey(pair.Key))
                                    dic.Remove(pair.Key);
                                dic.Add(pair.Key, pair.Value);
                            }
                        }
                    }
                }
            }
        }
        LocalizeTextDataModel.instance.Init(dic);
	}

	private string[] GetLocalizeList()
	{
		List<string> ret = new List<string>();
        XmlDocument doc = AssetLoader.LoadExternalXML("Language/Localize/LocalizeList");
		XmlNode list = ((XmlNode)doc).SelectSingleNode("localize_list");
        foreach (XmlNode node in list.SelectNodes("localize"))
		{
			ret.Add(node.InnerText);
		}
		return ret.ToArray();
	}
	
	/// <summary>
	/// Reads every text element under localize into id-to-inner-text pairs. A repeated id within
	/// one document throws ArgumentException on Add, which is swallowed, so the first occurrence
	/// stays.
	/// </summary>
	public Dictionary<string, string> LoadText(XmlDocument document)
	{
		Dictionary<string, string> ret = new Dictionary<string, string>();

		XmlNode top = ((XmlNode)document).SelectSingleNode("localize");
        foreach (XmlNode node in top.SelectNodes("text"))
		{
			string id = node.Attributes.GetNamedItem("id").InnerText;
			string text = node.InnerText;
			try
			{
				ret.Add(id, text);
			}
			catch (ArgumentException)
			{
			}
		}
        return ret;
    }

    /// <summary>
    /// Merges every file under dir into dic by recursing into subfolders before reading this
    /// folder's own files, so a file directly in dir overrides the same id from a subfolder. Every
    /// file is parsed as XML whatever its extension.
    /// </summary>
    public void CheckDirText(DirectoryInfo dir, Dictionary<string, string> dic)
    {
        //하위폴더 검색
        if (dir.GetDirectories().Length > 0)
        {
            foreach (var directory in dir.GetDirectories())
            {
                //하위 폴더 재귀
                CheckDirText(directory, dic);
            }
        }
        if (dir.GetFiles().Length > 0)
        {
            foreach (var file in dir.GetFiles())
            {
                string load = File.ReadAllText(file.FullName);
                XmlDocument doc = new XmlDocument();
                doc.LoadXml(load);
                Dictionary<string, string> temp = LoadText(doc);
                foreach (var pair in temp)
                {
                    dic[pair.Key] = pair.Value;
                }
            }
        }
    }
}
