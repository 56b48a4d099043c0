/*
 * Fills one row of the department leader list from a SefiraCharacterModel: its portrait, frame
 * colour, name and mission summary. If the sefira's boss mission is finished, only the localized
 * finish line in qliphothText is shown. Otherwise the row shows the current mission, or else the
 * next one, as a title line plus a description. If neither exists, it shows a no-mission message
 * instead.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class StorySefiraInfoItemUI : MonoBehaviour
{
	public GameObject barPrefab;
	public Image frame;
	public Image portrait;
	public Image nameFrame;
	public Text nameText;
	public Text missionText;
	public Text missionContext;
	public Text qliphothText;
	private SefiraCharacterModel _model;

	public void Init(SefiraCharacterModel model)
	{
		this._model = model;
		this.portrait.sprite = CharacterResourceDataModel.instance.GetSefiraPortrait(model.sefira, true);
		// Without a UIColorManager, the frame and name frame keep their prefab colours.
		if (UIColorManager.instance != null)
		{
			this.frame.color = UIColorManager.instance.GetSefiraColor(model.sefira).imageColor;
			this.nameFrame.color = this.frame.color;
		}
		this.nameText.text = CharacterResourceDataModel.instance.GetName(SefiraName.GetSefiraByEnum(model.sefira));
		string text = LocalizeTextDataModel.instance.GetText("Mission@Mission");
		// The localized label loses its colons and is trimmed so the level number can follow it
		// directly, as in label plus level 3 giving "<label>3: 'title'".
		text = text.Replace(":", string.Empty);
		text = text.Trim();
		if (MissionManager.instance.ExistsFinishedBossMission(model.sefira))
		{
			// These null checks appear only in this branch. The other branch uses all three texts
			// directly, so the prefab must assign them.
			if (this.qliphothText)
			{
				this.qliphothText.gameObject.SetActive(true);
			}
			if (this.missionText)
			{
				this.missionText.gameObject.SetActive(false);
			}
			if (this.missionContext)
			{
				this.missionContext.gameObject.SetActive(false);
			}
			// The key is built from the lowercased enum name, giving boss_<name>_story_finish.
			string text2 = LocalizeTextDataModel.instance.GetText(string.Format("boss_{0}_story_finish", model.sefira.ToString().ToLower()));
			if (this.qliphothText)
			{
				this.qliphothText.text = text2;
			}
		}
		else
		{
			this.qliphothText.gameObject.SetActive(false);
			this.missionText.gameObject.SetActive(true);
			this.missionContext.gameObject.SetActive(true);
			string text3 = string.Empty;
			string text4 = string.Empty;
			Mission currentSefiraMission = MissionManager.instance.GetCurrentSefiraMission(model.sefira);
			if (currentSefiraMission == null)
			{
				List<string> list;
				bool flag;
				currentSefiraMission = MissionManager.instance.GetNextMission(model.sefira, out list, out flag);
				// A next mission at sefira level 1 is treated the same as no mission at all.
				if (currentSefiraMission == null || currentSefiraMission.metaInfo.sefira_Level == 1)
				{
					this.qliphothText.gameObject.SetActive(true);
					this.missionText.gameObject.SetActive(false);
					this.missionContext.gameObject.SetActive(false);
					this.qliphothText.text = LocalizeTextDataModel.instance.GetText("Mission@NoMission");
				}
				else
				{
					// The next-mission line has no clear suffix. Its description is the first
					// string GetNextMission returned, and it stays empty when that list is empty.
					text3 = string.Format("{0}{1}: '{2}'", text, currentSefiraMission.metaInfo.sefira_Level, LocalizeTextDataModel.instance.GetText(currentSefiraMission.metaInfo.title));
					if (list.Count > 0)
					{
						text4 = list[0];
					}
				}
			}
			else
			{
				string text5 = string.Empty;
				// For an uncleared mission the suffix is empty, which leaves a trailing space
				// after the quoted title.
				if (currentSefiraMission.isCleared)
				{
					text5 = LocalizeTextDataModel.instance.GetText("MissionUI@Clear");
				}
				text3 = string.Format("{0}{1}: '{2}' {3}", new object[]
				{
					text,
					currentSefiraMission.metaInfo.sefira_Level,
					LocalizeTextDataModel.instance.GetText(currentSefiraMission.metaInfo.title),
					text5
				});
				text4 = LocalizeTextDataModel.instance.GetText(currentSefiraMission.metaInfo.shortDesc);
			}
			this.missionText.text = text3;
			this.missionContext.text = text4;
		}
	}

	/// <summary>
	/// A click on the row starts the department's next mission or closes its cleared one.
	/// </summary>
	public void OnClick()
	{
		MissionManager.instance.OnClickSefira(this._model.sefira);
		this.Init(this._model);
	}
}
