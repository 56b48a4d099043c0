/*
 * Shows one gift equipped by an agent in a region slot. SetGift fills in the name and description,
 * reads the display and lock state from the agent's gift equipment, and updates the button sprite,
 * overlay and tooltips to match. The lock and display buttons flip the local state and write it
 * back to the agent; display also updates the unit's visible gift. Resizing is deferred to the
 * next LateUpdate through the _setLayout flag.
 */
using UnityEngine;
using UnityEngine.UI;

namespace InGameUI
{
	public class AgentGiftSlot : MonoBehaviour
	{
		/// <summary>
		/// Fixed height added to the description height to size the whole slot.
		/// </summary>
		private const float _additionalHeight = 90f;

		private const float _spacing = 5f;

		public int region;

		public bool IsLocked;

		public bool IsDisplayed;

		[Header("UI")]
		public Text RegionName;

		public Image Frame;

		public Text GiftName;

		public Button LockButton;

		public Button DisplayButton;

		public Image DisplayActive;

		public Text GiftDescription;

		public TooltipMouseOver lockTooltip;

		public TooltipMouseOver dispTooltip;

		[Header("Param")]
		public Sprite Lock_Close;

		public Sprite Lock_Open;

		private bool _setLayout;

		private RectTransform rectTransform;

		private AgentModel _currentAgent;

		private bool _dispState;

		private bool _lockState;

		public EGOgiftModel CurrentModel { get; private set; }

		private void Awake()
		{
			rectTransform = base.gameObject.GetComponent<RectTransform>();
		}

		private void Start()
		{
			SetRegionName();
			// Removes runtime listeners added earlier, so each click runs SetLock or SetDisplay
			// only once.
			LockButton.onClick.RemoveAllListeners();
			DisplayButton.onClick.RemoveAllListeners();
			LockButton.onClick.AddListener(SetLock);
			DisplayButton.onClick.AddListener(SetDisplay);
		}

		public void SetButtonInteractable(bool disp, bool lockS)
		{
			// Region 210 always has both buttons disabled, whatever states are requested.
			if (region == 210)
			{
				LockButton.interactable = false;
				DisplayButton.interactable = false;
			}
			else
			{
				LockButton.interactable = lockS;
				DisplayButton.interactable = disp;
			}
		}

		public void SetGift(AgentModel agent, EGOgiftModel gift)
		{
			CurrentModel = gift;
			// A null gift hides the slot and clears the agent, so later toggles skip the
			// write-back.
			if (CurrentModel == null)
			{
				_currentAgent = null;
				base.gameObject.SetActive(value: false);
				return;
			}
			base.gameObject.SetActive(value: true);
			_currentAgent = agent;
			SetData();
		}

		private void SetData()
		{
			if (CurrentModel != null)
			{
				GiftName.text = CurrentModel.metaInfo.Name;
				GiftDescription.text = CurrentModel.metaInfo.Description;
				_setLayout = true;
				if (_currentAgent != null)
				{
					_dispState = _currentAgent.Equipment.gifts.GetDisplayState(CurrentModel);
					_lockState = _currentAgent.Equipment.gifts.GetLockStateUI(CurrentModel.metaInfo);
					SetDisplayButton(_dispState);
					SetLockButton(_lockState);
				}
			}
		}

		public void SetDisplayButton(bool state)
		{
			((Component)DisplayActive).gameObject.SetActive(state);
			// The tooltip names the action a click would take: Display while the gift is hidden,
			// Disappear while it is shown. The text is pushed at once only when the tooltip is in
			// the hierarchy and the overlay is active.
			dispTooltip.SetDynamicTooltip(LocalizeTextDataModel.instance.GetText((!state) ? "Tooltip_Gift_Display" : "Tooltip_Gift_Disappear"));
			if (((Component)dispTooltip).gameObject.activeInHierarchy && OverlayManager.Instance.IsActivated)
			{
				dispTooltip.ForcelySetText();
			}
		}

		public void SetLockButton(bool state)
		{
			LockButton.image.sprite = ((!state) ? Lock_Open : Lock_Close);
			// The open sprite and the Lock tooltip mean unlocked; the closed sprite and the Locked
			// tooltip mean locked.
			lockTooltip.SetDynamicTooltip(LocalizeTextDataModel.instance.GetText((!state) ? "Tooltip_Gift_Lock" : "Tooltip_Gift_Locked"));
			if (((Component)lockTooltip).gameObject.activeInHierarchy && OverlayManager.Instance.IsActivated)
			{
				lockTooltip.ForcelySetText();
			}
		}

		public void SetDisplay()
		{
			// Local state flips before the agent is updated, so the button changes even when no
			// agent or gift is set.
			_dispState = !_dispState;
			SetDisplayButton(_dispState);
			if (!(_currentAgent == null) && CurrentModel != null)
			{
				_currentAgent.Equipment.gifts.SetDisplayState(CurrentModel, _dispState);
				_currentAgent.GetUnit().SetGiftModel(CurrentModel, _dispState);
			}
		}

		public void SetLock()
		{
			// Unlike SetDisplay, this writes only to the equipment, not to the unit.
			_lockState = !_lockState;
			SetLockButton(_lockState);
			if (!(_currentAgent == null) && CurrentModel != null)
			{
				_currentAgent.Equipment.gifts.SetLockState(CurrentModel, _lockState);
			}
		}

		private void LateUpdate()
		{
			if (_setLayout)
			{
				_setLayout = false;
				SetLayout();
			}
		}

		private void SetLayout()
		{
			// Example: a preferred height of 100 gives a description height of 105 and a slot
			// height of 195. The Frame gets the same size as the slot.
			float y = GiftDescription.preferredHeight + 5f;
			Vector2 sizeDelta = ((Graphic)GiftDescription).rectTransform.sizeDelta;
			sizeDelta = new Vector2(sizeDelta.x, y);
			((Graphic)GiftDescription).rectTransform.sizeDelta = sizeDelta;
			Vector2 sizeDelta2 = rectTransform.sizeDelta;
			sizeDelta2.y = y + 90f;
			rectTransform.sizeDelta = sizeDelta2;
			((Graphic)Frame).rectTransform.sizeDelta = sizeDelta2;
		}

		private void SetRegionName()
		{
			RegionName.text = UnitEGOgiftSpace.GetRegionName(region);
		}
	}
}
