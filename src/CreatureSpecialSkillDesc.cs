/*
 * A creature skill description whose text stays hidden until revealed; revealing fills its
 * placeholders once, and Reset restores the unfilled text from original.
 */
using System;
using UnityEngine;

[Serializable]
public class CreatureSpecialSkillDesc
{
	public int currentTipRevealCount;

	public int openLevel;

	public int index;

	public string key;

	public string desc;

	public string original;

	public bool isRevealed;

	public void ActivateDesc(CreatureModel model, params object[] param)
	{
		if (this.isRevealed)
		{
			Debug.Log("Already Revealed");
			return;
		}
		this.isRevealed = true;
		string text = this.desc;
		int placeholderIndex = 0;
		// Fills "#0", "#1" and so on with fake agent names, stopping at the first missing index.
		// For example, "#0 met #1" gets two names, then the search for "#2" ends the loop.
		for (;;)
		{
			int placeholderPos = text.IndexOf("#" + placeholderIndex);
			if (text == string.Empty || text == null)
			{
				break;
			}
			if (placeholderPos == -1)
			{
				break;
			}
			AgentName fakeNameByInfo = AgentNameList.instance.GetFakeNameByInfo();
			text = text.Replace("#" + placeholderIndex, fakeNameByInfo.GetName());
			placeholderIndex++;
		}
		// "$0" becomes the creature's collection name.
		text = text.Replace("$0", model.metaInfo.collectionName);
		this.desc = text;
	}

	public void Reset()
	{
		this.desc = this.original;
		this.isRevealed = false;
	}
}
