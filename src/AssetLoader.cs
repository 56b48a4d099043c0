/*
 * Loads XML from the external data folder when the file exists there, otherwise from bundled
 * Resources. The localized loader builds a language-specific name and retries with English when
 * the first load yields null.
 */
using System;
using UnityEngine;
using System.IO;
using System.Xml;
using Random = System.Random;

public class AssetLoader{
	public static XmlDocument LoadExternalXML(string src){

		//拡張子付属にして書くように変更
		string path =Application.dataPath+"/ExternalData/xml/"+src+".xml";

		// An existing external file takes priority: if it fails to read or parse, the method
		// returns null without trying Resources.
		if (File.Exists (path)) {

			try{
				string xmlString = File.ReadAllText(path);

				XmlDocument document = new XmlDocument ();
				document.LoadXml (xmlString);
				
				return document;
			}catch(Exception){
				return null;}
			
			
		}else{
			
			
			
			// Resources paths take no extension.
			TextAsset asset= Resources.Load<TextAsset>("xml/" + src);
			
			if(asset==null)return null;
			
			XmlDocument document=new XmlDocument();
			// Unlike the external branch, a parse error here is not caught and reaches the caller.
			document.LoadXml(asset.text);
			
			
			
			return document;
		}



	
	}

	/// <summary>
	/// 軽量XML辞書形式の言語ファイルをロードする
	/// </summary>
	/// <param name="fileName"> origin file name</param>
	/// <param name="language"> a origin of file name</param>
	/// <param name="languageFolderExist">is there language folder in 'external data folder'?</param>
	/// <param name="prefix"> separator </param>
	public static XmlDocument LoadExternalXmlSafe(string fileName, string language,bool languageFolderExist, string prefix = "Language/"){
		// Example: "Items", "ja", true gives "Language/ja/Items_ja", which is read from
		// ExternalData/xml/Language/ja/Items_ja.xml.
		string path = string.Format("{0}{1}{2}_{3}",prefix,languageFolderExist? language+"/":string.Empty,fileName,language);
		XmlDocument doc = LoadExternalXML(path);
		
		// fallback localization failed or default language then
		if (doc == null)
		{
			// If language was already "en", this repeats the same lookup.
			language = "en";
			path = string.Format("{0}{1}{2}_{3}", prefix, languageFolderExist ? language + "/" : string.Empty, fileName, language);
			
			doc = LoadExternalXML(path);
			
			if (doc == null)
			{
				Debug.LogError("Could Not found : " + path);
			}
		}
		return doc;
	}

}
