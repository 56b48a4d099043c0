/*
 * Drives a creature's feeling panel: it shows work icons and three feeling buttons (GOOD, NORM,
 * BAD at menu indexes 0 to 2) and turns an energy change into an arrow sprite and tint.
 * SetCreature stores the target, reads its feeling state and builds the chart. OnClick maps the
 * selected button back to a feeling and rebuilds the chart. StartInit must run first, so that the
 * WorkIcon objects sit under this panel hidden until SetChart shows them.
 */
using UnityEngine;
using UnityEngine.UI;

public class CreatureFeelingPreferScript : MenuScript
{
	private long[] id = new long[]
	{
        1,2,3,4,5
	};
	private string energyGenSrc = "Sprites/UI/Icons/EnergyGen/";
	private Color downColor = new Color(0.5039f, 0.04296f, 0.9453f, 0.5195f);
	private Color upColor = new Color(0.2304f, 0.9492f, 0.9804f, 0.5f);
    private Color normalColor = new Color(1f, 1f, 1f, 1f);
	public UnityEngine.RectTransform[] PreferParent;
	public UnityEngine.RectTransform[] WorkIcon;
	public Image[] EnergyGenIcon;
	public Color NormalColor;
	public Color ClickedColor;
	public Color disabledColor;
	private CreatureFeelingState currentState = CreatureFeelingState.NORM;
	public CreatureModel currentCreatureTarget
	{
		get
		{
			return this._currentCreatureTarget;
		}
		set
		{
			this._currentCreatureTarget = value;
		}
	}
	public void StartInit()
	{
		base.Start();
		// Every work icon is reparented under this panel and hidden until SetChart activates it.
		foreach (RectTransform rectTransform in this.WorkIcon)
		{
			rectTransform.SetParent(base.transform);
			rectTransform.gameObject.SetActive(false);
		}
	}
	public void SetCreature(CreatureModel target)
	{
		// Init reads the feeling state from the stored target, so the target must be assigned
		// before it runs and must not be null.
		this._currentCreatureTarget = target;
		this.Init();
		this.SetChart(target.GetFeelingState());
	}
	public void SetChart(CreatureFeelingState state)
	{
		this.currentState = state;
		// Shows one work icon per id entry, so WorkIcon needs at least five elements.
		for (int i = 0; i < this.id.Length; i++)
		{
			this.WorkIcon[i].gameObject.SetActive(true);
			SkillTypeInfo data = SkillTypeList.instance.GetData(this.id[i]);
		}
	}
	public static CreatureFeelingPreferScript.FeelingPrefer GetWorkEfficientSection(float val)
	{
		// Bands: above 1 is VERYGOOD, (0,1] is GOOD, exactly 0 is NORMAL, (-1,0) is BAD, and -1 or
		// less is VERYBAD. For example, 1.0 gives GOOD and -1.0 gives VERYBAD. NaN fails every
		// test and also gives VERYBAD.
		if (val > 1f)
		{
			return CreatureFeelingPreferScript.FeelingPrefer.VERYGOOD;
		}
		if (val > 0f)
		{
			return CreatureFeelingPreferScript.FeelingPrefer.GOOD;
		}
		if (val == 0f)
		{
			return CreatureFeelingPreferScript.FeelingPrefer.NORMAL;
		}
		if (val > -1f)
		{
			return CreatureFeelingPreferScript.FeelingPrefer.BAD;
		}
		return CreatureFeelingPreferScript.FeelingPrefer.VERYBAD;
	}
	public void SetEnergyGenSprite(Image targetRenderer, float val, CreatureFeelingState state)
	{
		Sprite sprite = null;
		string arg = string.Empty;
		// -100 is treated as no change: it is drawn as the stay icon and also activates the
		// renderer.
		if (val == -100f)
		{
			val = 0f;
			targetRenderer.gameObject.SetActive(true);
		}
		Color color;
		// Positive bands are (0,5], (5,10] and above 10. For example, 7 loads
		// "Sprites/UI/Icons/EnergyGen/up_2" with the cyan upColor. Negative bands are narrower:
		// [-3,0), [-6,-3) and below -6, tinted with downColor.
		if (val > 0f)
		{
			arg = "up";
			if (val <= 5f)
			{
				sprite = Resources.Load<Sprite>(this.energyGenSrc + arg + "_1");
			}
			else if (val > 5f && val <= 10f)
			{
				sprite = Resources.Load<Sprite>(this.energyGenSrc + arg + "_2");
			}
			else if (val > 10f)
			{
				sprite = Resources.Load<Sprite>(this.energyGenSrc + arg + "_3");
			}
			color = this.upColor;
		}
		else if (val < 0f)
		{
			arg = "down";
			if (val >= -3f)
			{
				sprite = Resources.Load<Sprite>(this.energyGenSrc + arg + "_1");
			}
			else if (val < -3f && val >= -6f)
			{
				sprite = Resources.Load<Sprite>(this.energyGenSrc + arg + "_2");
			}
			else if (val < -6f)
			{
				sprite = Resources.Load<Sprite>(this.energyGenSrc + arg + "_3");
			}
			color = this.downColor;
		}
		else
		{
			sprite = Resources.Load<Sprite>(this.energyGenSrc + "stay_0");
			color = this.normalColor;
		}
		targetRenderer.sprite = sprite;
		targetRenderer.color = color;
	}
	public void Init()
	{
		this.currentState = this.currentCreatureTarget.GetFeelingState();
        this.EnergyGenIcon[2].gameObject.SetActive(true);
    }
	private void LengthTwoCreature()
	{
		// Menu 1 is the NORM button by GetFeelingIndex, so this blocks choosing NORM and greys it.
		// LengthThreeCreature restores it.
		this.menus[1].button.interactable = false;
		this.menus[1].button.image.color = this.disabledColor;
	}
	private void LengthThreeCreature()
	{
		this.menus[1].button.interactable = true;
		this.menus[1].button.image.color = this.NormalColor;
	}
	public static int GetFeelingIndex(CreatureFeelingState state)
	{
		switch (state)
		{
		case CreatureFeelingState.GOOD:
			return 0;
		case CreatureFeelingState.NORM:
			return 1;
		case CreatureFeelingState.BAD:
			return 2;
		default:
			// The two mappings are not exact inverses outside 0 to 2: an unknown state gives -1,
			// but an unknown index gives GOOD.
			return -1;
		}
	}
	public static CreatureFeelingState GetIndexOfFeeling(int index)
	{
		switch (index)
		{
		case 0:
			return CreatureFeelingState.GOOD;
		case 1:
			return CreatureFeelingState.NORM;
		case 2:
			return CreatureFeelingState.BAD;
		default:
			return CreatureFeelingState.GOOD;
		}
	}
    public override void OnClick(Button target)
    {
        // The base class records the selection first, so GetCurrentSelectedIndex reads the button
        // that was just clicked.
        base.OnClick(target);
        int currentSelectedIndex = GetCurrentSelectedIndex();
        SetButtonColor(currentIndex,!menus[1].button.interactable);
        CreatureFeelingState indexOfFeeling = GetIndexOfFeeling(currentSelectedIndex);
        SetChart(indexOfFeeling);
    }
    public void SetButtonColor(int index,bool isDisabled)
    {
        for (int i = 0; i < menus.Length; i++)
        {
            Menu menu = menus[i];
            // The clicked colour takes priority, so a clicked menu 1 shows ClickedColor even when
            // it is disabled.
            if (i == index) { menu.button.image.color = ClickedColor;}
            else if(isDisabled && i == 1)
            {
                    menu.button.image.color = disabledColor;
            }
            else
            {
                menu.button.image.color = NormalColor;
            }
        }
    }
	private CreatureModel _currentCreatureTarget;
	public enum FeelingPrefer
	{
		VERYGOOD,
		GOOD,
		NORMAL,
		BAD,
		VERYBAD,
		DUMMY
	}
}
