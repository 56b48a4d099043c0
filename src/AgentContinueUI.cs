/*
 * Fills a staff badge from an agent. It shows up to three service-level marks according to
 * thresholds, then tints the marks, the letter and the background pieces with the colours of the
 * agent's current department. SetAgent must run first, because SetSefiraColor reads the agent it
 * stores.
 */
using UnityEngine;
using UnityEngine.UI;

public class AgentContinueUI : MonoBehaviour
{
	public void SetAgent(AgentModel agent)
	{
		this._agent = agent;
		int num = agent.GetContinuousServiceLevel();
		this.Cont_1.gameObject.SetActive(false);
		this.Cont_2.gameObject.SetActive(false);
		this.Special.gameObject.SetActive(false);
		// Thresholds are cumulative: level 4 lights Special, Cont_2 and Cont_1; level 3 lights
		// Cont_2 and Cont_1; level 2 lights only Cont_1; anything below 2 leaves all three hidden.
		if (num >= 4)
		{
			this.Special.gameObject.SetActive(true);
		}
		if (num >= 3)
		{
			this.Cont_2.gameObject.SetActive(true);
		}
		if (num >= 2)
		{
			this.Cont_1.gameObject.SetActive(true);
		}
		// The marks are already set by this point, so an agent with no department hides the whole
		// badge, and its colours and letter keep their earlier values.
		Sefira currentSefira = agent.GetCurrentSefira();
		if (currentSefira == null)
		{
			base.gameObject.SetActive(false);
			return;
		}
		SefiraUIColor sefiraColor = UIColorManager.instance.GetSefiraColor(currentSefira);
		// Service marks take the second department colour, while the letter, frame and background
		// pieces share the first.
		this.Cont_1.color = (this.Cont_2.color = sefiraColor.ui_2);
		this.SefiraText.color = (this.BlackField.color = (this.Special.color = (this.Default.color = sefiraColor.ui_1)));
		this.SefiraText.text = AgentContinueUI.GetSefiraText(currentSefira);
	}

	public void SetSefiraColor()
	{
		Sefira currentSefira = this._agent.GetCurrentSefira();
		if (currentSefira == null)
		{
			base.gameObject.SetActive(false);
		}
		SefiraUIColor sefiraColor = UIColorManager.instance.GetSefiraColor(currentSefira);
		this.Cont_1.color = (this.Cont_2.color = sefiraColor.ui_2);
		this.SefiraText.color = (this.BlackField.color = (this.Special.color = (this.Default.color = sefiraColor.ui_1)));
	}

	/// <summary>
	/// Recolours only the letter and background pieces; the Cont_1 and Cont_2 marks keep their
	/// current colour.
	/// </summary>
	public void SetColor(Color c)
	{
		this.SefiraText.color = (this.BlackField.color = (this.Special.color = (this.Default.color = c)));
	}

	/// <summary>
	/// Maps the department to a single letter. Both TIPERERTH values give T, and any value not
	/// listed gives an empty string.
	/// </summary>
	private static string GetSefiraText(Sefira sefira)
	{
		switch (sefira.sefiraEnum)
		{
		case SefiraEnum.MALKUT:
			return "M";
		case SefiraEnum.YESOD:
			return "Y";
		case SefiraEnum.HOD:
			return "H";
		case SefiraEnum.NETZACH:
			return "N";
		case SefiraEnum.TIPERERTH1:
			return "T";
		case SefiraEnum.TIPERERTH2:
			return "T";
		case SefiraEnum.CHESED:
			return "C";
		case SefiraEnum.GEBURAH:
			return "G";
		case SefiraEnum.BINAH:
			return "B";
		case SefiraEnum.CHOKHMAH:
			return "H";
		case SefiraEnum.KETHER:
			return "K";
		case SefiraEnum.DAAT:
			return "D";
		default:
			return string.Empty;
		}
	}

	public Image Default;

	public Image Cont_1;

	public Image Cont_2;

	public Image Special;

	public Image BlackField;

	public Text SefiraText;

	private AgentModel _agent;
}
