/*
 * Shows the skill icon and the finale, ending and play screens by instantiating their prefabs.
 * Only the play screen instance is kept, so that HidePlayUI can remove it.
 */
using UnityEngine;

public class AuthorNoteAnim : CreatureAnimScript
{
	public SpriteRenderer iconRenderer;
	public GameObject finaleUIPrefab;
	public GameObject finUIPrefab;
	public GameObject contUIPrefab;
	public GameObject playUIPrefab;
	GameObject currentPlayUI;

	public void ChangeSkillIcon(int skillTypeId)
	{
		SkillTypeInfo info = SkillTypeList.instance.GetData (skillTypeId);
		// The skill type is mapped to a work icon id, and that icon's BLACK variant becomes the
		// sprite.
		Sprite sprite = IconManager.instance.GetWorkIcon (AgentModel.GetWorkIconId(info)).GetIcon(ManageWorkIconState.BLACK).icon;
		this.iconRenderer.sprite = sprite;
	}

	public AuthorNoteFinaleUI ShowFinaleUI()
	{
		GameObject obj = GameObject.Instantiate (this.finaleUIPrefab);
		// The caller gets the finale component so it can drive that screen itself.
		return obj.GetComponent<AuthorNoteFinaleUI> ();
	}

	public void ShowTrueEndingFinUI()
	{
		GameObject.Instantiate (this.finUIPrefab);
	}

	public void ShowOtherEndingFinUI()
	{
		GameObject.Instantiate (this.contUIPrefab);
	}

	public void ShowPlayUI()
	{
		this.currentPlayUI = GameObject.Instantiate (this.playUIPrefab);
	}

	public void HidePlayUI()
	{
		if (this.currentPlayUI != null) {
			GameObject.Destroy (this.currentPlayUI);
			this.currentPlayUI = null;
		}
	}
}
