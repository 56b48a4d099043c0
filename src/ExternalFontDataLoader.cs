/*
 * Applies per-language font choices from the external Font XML to the game manager. For each font
 * element under fonts that has a lang attribute, each non-blank title, subtitle, context or
 * antique child is passed to GlobalGameManager.instance.ChangeFont for that language.
 */
using System;
using System.Xml;
using UnityEngine;

public class ExternalFontDataLoader
{
	public void Load()
	{
		// Fonts are applied through the manager, so without one nothing is read, and a missing
		// Font document also ends the load with no change.
		if(GlobalGameManager.instance==null) return;
		XmlDocument document = AssetLoader.LoadExternalXML("Font");
		if(document == null) return;
		XmlNode top = ((XmlNode)document).SelectSingleNode("fonts");
		foreach (XmlNode node in top.SelectNodes("font"))
		{
			XmlNode lang = node.Attributes.GetNamedItem("lang");
			// Entries without a lang attribute are skipped because ChangeFont needs a language.
			if(lang == null) continue;
			string language = lang.InnerText;
			//title 상위/기본 Font 설정
			XmlNode title = node.SelectSingleNode("title");
			
			// Blank or whitespace-only text leaves that font type unchanged, and the text that is
			// passed on is not trimmed.
			if(title != null 
				&& title.InnerText.Trim() != string.Empty)
				GlobalGameManager.instance.ChangeFont(language, FontType.TITLE, title.InnerText);
			
			//subtitle 하위/강조 Font 설정
			XmlNode sub = node.SelectSingleNode("subtitle");
			if(sub != null 
				&& sub.InnerText.Trim() != string.Empty)
				GlobalGameManager.instance.ChangeFont(language, FontType.SUBTITLE, sub.InnerText);
				
			//context 본문 Font 설정
			XmlNode context = node.SelectSingleNode("context");
			if(context != null 
				&& context.InnerText.Trim() != string.Empty)
				GlobalGameManager.instance.ChangeFont(language, FontType.CONTEXT, context.InnerText);
				
			//antique 보조 아이템 Font 설정
			XmlNode antique = node.SelectSingleNode("antique");
			if(antique != null
				&& antique.InnerText.Trim() != string.Empty)
				GlobalGameManager.instance.ChangeFont(language, FontType.ANTIQUE, antique.InnerText);
		}
	}
}
