/*
 * Drives one inventory slot that shows which staff member holds an item. SetAgent fills the
 * portrait, grade, name and title, or falls back to SetEmpty, and UpdateTexture then tints the
 * frame and, for an empty slot, writes the equippable label. Between AttachNotice and
 * DetachNotice, empty slots listen for OnInventoryAgentChanged. They recolour themselves through
 * SetState by testing the newly selected agent against the slot's item, which needs SetInfo to
 * have supplied that slot first. AttachOnClickEvent wires click, hover-enlarge and hover-restore
 * handlers into an EventTrigger on the same object.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

namespace Inventory
{
    public class InventoryAgentSlot : MonoBehaviour, IObserver
    {
        /// <summary>
        /// Look of a slot with no holder: EMPTY means no agent is selected or the selected agent
        /// may take the item; CANNOT means the selected agent fails the item's requirements.
        /// </summary>
        public enum EquipState : int
        {
            EMPTY,
            CANNOT
        }

        public delegate void OnClickEvent();
        public delegate void OnClickEventByAgent(InventoryAgentSlot slot);

        /// <summary>
        /// Uniform x/y scale applied while the pointer is over the slot; z stays 1 so the flat UI
        /// is only enlarged in-plane.
        /// </summary>
        private const float _overScaleFactor = 1.1f;

        /// <summary>
        /// Holder of the item, written only by SetAgent and cleared by SetEmpty and SetDisabled;
        /// excluded from Unity serialization, so it is never restored from a scene or prefab.
        /// </summary>
        [System.NonSerialized] private AgentModel _model;
        public AgentModel Model { get { return _model; } }

        public Image Texture;
        public Image Grade;
        public Text GradeText;
        public Text AgentName;
        public Text AgentTitle;

        public WorkerPortraitSetter portrait;

        /// <summary>
        /// Tracks whether AttachNotice is in effect so OnDestroy only unregisters a slot that
        /// registered.
        /// </summary>
        private bool noticeObserving = false;

        /// <summary>
        /// When true, require is used without a null check, and SetEmpty also uses defDataRoot
        /// unchecked, so both must be assigned.
        /// </summary>
        public bool HasRequireComponents = false;
        public InventoryRequireLayout require;
        public GameObject defDataRoot;
        
        /// <summary>
        /// Looked up with GetComponent on every access; null when the image has no Outline, which
        /// SetTextureColor tolerates.
        /// </summary>
        private Outline outline { get { return Texture.GetComponent<Outline>(); } }

        private InventorySlot slot;

        public void Init() { }

        /// <summary>
        /// Passes the item type to the requirement layout; does nothing on slots built without
        /// those components.
        /// </summary>
        public void SetRequireInfo(EquipmentTypeInfo info)
        {
            if(!HasRequireComponents)
                return;

            require.Init(info);
        }

        public void AttachNotice()
        {
            noticeObserving = true;
            // Notices arrive in OnNotice until DetachNotice or OnDestroy removes this observer.
            Notice.instance.Observe(NoticeName.OnInventoryAgentChanged, this);
        }

        public void DetachNotice()
        {
            noticeObserving = false;
            Notice.instance.Remove(NoticeName.OnInventoryAgentChanged, this);
        }

        void Start()
        {
            if (AgentTitle != null)
                AgentTitle.enabled = true;
        }

        /// <summary>
        /// Null routes to SetEmpty. Otherwise it shows the detail root, hides the requirement panel
        /// and fills each optional image or text only when assigned; AgentName and portrait have no
        /// null checks and must be assigned.
        /// </summary>
        public void SetAgent(AgentModel agent)
        {
            if (agent == null)
            {
                SetEmpty();
                return;
            }

            // 인벤토리 요구치 정보창 끔.
            if(defDataRoot != null)
                defDataRoot.gameObject.SetActive(true);
            
            if(HasRequireComponents)
                require.ActiveControl.SetActive(false);

            // 이미지 켬.
            portrait.gameObject.SetActive(true);

            _model = agent;

            if (Grade != null)
            {
                Grade.enabled = true;
                Grade.sprite = DeployUI.GetAgentGradeSprite(agent);
            }
            if(GradeText != null)
            {
                GradeText.enabled = true;
                GradeText.text = AgentModel.GetLevelGradeText(agent);
            }

            AgentName.text = agent.GetUnitName();

            if(agent != null)
            {
                portrait.SetWorker(agent);
            }

            if (AgentTitle != null)
            {
                AgentTitle.text = agent.GetTitle();
            }
        }

        void OnDestroy()
        {
            if(noticeObserving)
            {
                DetachNotice();
            }
        }

        /// <summary>
        /// Picks the frame colour in priority order: the agent currently selected in the window
        /// gets SelectedColor, any other holder gets its department colour from UIColorManager, and
        /// a holder with no department or an empty slot gets CurrentColor.
        /// InventoryUI.CurrentWindow must be set.
        /// </summary>
        public void UpdateTexture()
        {
            if (Model != null)
            {
                // 현재 선택한 인물이 나인 경우 
                if (Model == InventoryUI.CurrentWindow.AgentController.CurrentAgent)
                {
                    SetTextureColor(InventoryUI.CurrentWindow.SefiraController.SelectedColor);
                }
                // 근무지정칸의 텍스쳐 색을 그 사람의 지부 색으로.             
                else
                {
                    Sefira left = null;
                    if ((left = Model.GetCurrentSefira()) != null)
                    {
                        SetTextureColor(UIColorManager.instance.GetSefiraColor(left).imageColor);
                    }
                    else
                    {
                        SetTextureColor(InventoryUI.CurrentWindow.SefiraController.CurrentColor);
                    }
                }
            }
            else
            {
                // SetEmpty leaves the label and grade widgets untouched, so the empty case resets
                // the label and hides the grade widgets that SetAgent enabled.
                AgentName.text = LocalizeTextDataModel.instance.GetText("Inventory_Equippable");
                SetTextureColor(InventoryUI.CurrentWindow.SefiraController.CurrentColor);

                if (Grade != null)
                    Grade.enabled = false;
                if (GradeText != null)
                    GradeText.enabled = false;
            }
        }

        /// <summary>
        /// Hides the portrait and drops the holder but leaves name and colour as they were;
        /// UpdateTexture or SetState rewrites those.
        /// </summary>
        public void SetEmpty()
        {
            portrait.gameObject.SetActive(false);
            _model = null;

            if (HasRequireComponents)
            {
                // Shows the requirement panel in place of the holder details, the reverse of what
                // SetAgent does.
                require.ActiveControl.SetActive(true);
                defDataRoot.SetActive(false);
            }
        }

        /// <summary>
        /// Unlike SetEmpty, this hides the whole slot object rather than showing it as open.
        /// </summary>
        public void SetDisabled()
        {
            _model = null;
            this.gameObject.SetActive(false);
        }

        public void SetActive(bool state)
        {
            this.gameObject.SetActive(state);
        }

        public void OnEnter()
        {
            // Sets the scale absolutely rather than multiplying it, so repeated enter events do
            // not compound.
            this.gameObject.transform.localScale = new Vector3(_overScaleFactor, _overScaleFactor, 1f);
        }
        public void OnExit()
        {
            // Restores unit scale, not any scale the slot had before the pointer entered.
            this.gameObject.transform.localScale = Vector3.one;
        }
        
        /// <summary>
        /// Hands this slot to the department controller as the chosen agent slot and plays entry 1
        /// of the window's clip list.
        /// </summary>
        public void OnClickSefiraController()
        {
            InventoryUI.CurrentWindow.SefiraController.OnSelectAgent(this);
            InventoryUI.CurrentWindow.audioClipPlayer.OnPlayInList(1);
        }


        /// <summary>
        /// Tints the image and, when present, its Outline with the same colour so frame and border
        /// always match.
        /// </summary>
        public void SetTextureColor(Color c)
        {
            Texture.color = c;
            if (outline != null)
            {
                outline.effectColor = c;
            }

        }
        
        /// <summary>
        /// Makes the slot clickable for a handler that receives this slot. raycastTarget is forced
        /// on because an Image ignores pointer events without it. The method reuses an existing
        /// EventTrigger and its first PointerClick entry, creating each only when missing. It then
        /// appends the handler unless a persistent listener already carries a method of the same
        /// name.
        /// </summary>
        public void AttachOnClickEvent(OnClickEventByAgent c)
        {
            if (!this.Texture.raycastTarget)
            {
                this.Texture.raycastTarget = true;
            }

            // EventTrigger에 PointerClick 이벤트가 있는지 확인하고, 없으면 추가하는 과정.
            bool add = false;
            EventTrigger eventTrigger = this.gameObject.GetComponent<EventTrigger>();
            if (eventTrigger == null)
            {
                add = true;
                eventTrigger = gameObject.AddComponent<EventTrigger>();
            }
            
            EventTrigger.Entry entry = null;
            foreach (EventTrigger.Entry item in eventTrigger.triggers)
            {
                if (item.eventID == EventTriggerType.PointerClick)
                {
                    entry = item;
                    break;
                }
            }

            if (entry == null)
                add = true;

            bool haveSameEvent = false;

            if (add)
            {
                entry = new EventTrigger.Entry { eventID = EventTriggerType.PointerClick };
            }
            else
            {
                // GetPersistentEventCount sees only listeners assigned in the Inspector; listeners
                // added by earlier AddListener calls are not counted, so calling this twice with
                // the same handler adds it twice.
                int listener = entry.callback.GetPersistentEventCount();
                for (int i = 0; i < listener; ++i)
                {
                    // 메소드 이름이 같을 경우.
                    string methodName = entry.callback.GetPersistentMethodName(i);
                    if (methodName == c.Method.Name)
                    {
                        haveSameEvent = true;
                        break;
                    }
                }
            }

            if (!haveSameEvent)
                entry.callback.AddListener((newEvent) => c(this));

            // A new entry is appended only after its listener is attached; an existing entry is
            // already in the list.
            if (add)
                eventTrigger.triggers.Add(entry);

            // Every click registration also installs the hover-scale handlers.
            AttachInteractionEvent(eventTrigger);
        }

        /// <summary>
        /// Same registration as the overload above, for handlers that take no argument.
        /// </summary>
        public void AttachOnClickEvent(OnClickEvent c)
        {
            if (!this.Texture.raycastTarget)
            {
                this.Texture.raycastTarget = true;
            }

            // EventTrigger에 PointerClick 이벤트가 있는지 확인하고, 없으면 추가하는 과정.
            bool add = false;
            EventTrigger eventTrigger = this.gameObject.GetComponent<EventTrigger>();
            if (eventTrigger == null)
            {
                add = true;
                eventTrigger = gameObject.AddComponent<EventTrigger>();
            }

            EventTrigger.Entry entry = null;
            foreach (EventTrigger.Entry item in eventTrigger.triggers)
            {
                if (item.eventID == EventTriggerType.PointerClick)
                {
                    entry = item;
                    break;
                }
            }

            if (entry == null)
                add = true;

            bool haveSameEvent = false;

            if (add)
            {
                entry = new EventTrigger.Entry { eventID = EventTriggerType.PointerClick };
            }
            else
            {
                int listener = entry.callback.GetPersistentEventCount();
                for (int i = 0; i < listener; ++i)
                {
                    // 메소드 이름이 같을 경우.
                    string methodName = entry.callback.GetPersistentMethodName(i);
                    if (methodName == c.Method.Name)
                    {
                        haveSameEvent = true;
                        break;
                    }
                }
            }

            if (!haveSameEvent)
                entry.callback.AddListener((newEvent) => c());

            if (add)
                eventTrigger.triggers.Add(entry);

            AttachInteractionEvent(eventTrigger);
        }

        /// <summary>
        /// Finds or creates the PointerEnter and PointerExit entries, binds OnEnter and OnExit to
        /// them, and appends only the entries it created.
        /// </summary>
        private void AttachInteractionEvent(EventTrigger eventTrigger)
        {
            EventTrigger.Entry pointerEnter = eventTrigger.triggers.Find(x => x.eventID == EventTriggerType.PointerEnter);
            EventTrigger.Entry pointerExit = eventTrigger.triggers.Find(x => x.eventID == EventTriggerType.PointerExit);
            bool pointerEnterEvent = false;
            bool pointerExitEvent = false;
            if (pointerEnter == null)
            {
                pointerEnter = new EventTrigger.Entry { eventID = EventTriggerType.PointerEnter };
                pointerEnterEvent = true;
            }
            this.AttachInteraction(pointerEnter, this.OnEnter);

            if (pointerExit == null)
            {
                pointerExit = new EventTrigger.Entry { eventID = EventTriggerType.PointerExit };
                pointerExitEvent = true;
            }
            this.AttachInteraction(pointerExit, this.OnExit);

            if (pointerEnterEvent)
                eventTrigger.triggers.Add(pointerEnter);

            if (pointerExitEvent)
                eventTrigger.triggers.Add(pointerExit);
        }

        /// <summary>
        /// Skips binding when a persistent listener already uses the same method name; otherwise
        /// adds a runtime listener that discards the event data.
        /// </summary>
        private void AttachInteraction(EventTrigger.Entry entry, OnClickEvent voidEvent)
        {
            int listener = entry.callback.GetPersistentEventCount();
            for (int i = 0; i < listener; ++i)
            {
                string methodName = entry.callback.GetPersistentMethodName(i);
                if (methodName == voidEvent.Method.Name)
                    return;
            }

            entry.callback.AddListener((newEvent) => voidEvent());
        }

        /// <summary>
        /// Reacts only to OnInventoryAgentChanged, and only while this slot has no holder. A null
        /// first parameter means no agent is selected, so the slot reads as equippable. An
        /// AgentModel is checked against the slot's dummy equipment model: EMPTY if CheckRequire
        /// passes, CANNOT if not. Slots with a holder keep their look, and other parameter types
        /// are ignored.
        /// </summary>
        public void OnNotice(string notice, params object[] param)
        {
            if(notice == NoticeName.OnInventoryAgentChanged)
            {
                if(param[0] == null)
                {
                    if(Model == null)
                    {
                        SetState(EquipState.EMPTY);
                    }
                }
                else if(param[0] is AgentModel)
                {
                    AgentModel agent = param[0] as AgentModel;
                    if(Model == null)
                    {
                        // Uses the InventorySlot given to SetInfo, so SetInfo must run before any
                        // notice arrives.
                        if(this.slot.GetDummyEquipmentModel().CheckRequire(agent))
                        {
                            SetState(EquipState.EMPTY);
                        }
                        else
                        {
                            SetState(EquipState.CANNOT);
                        }
                    }
                }
            }
        }
        public void SetInfo(InventorySlot i)
        {
            this.slot = i;
        }
        /// <summary>
        /// Sets only the label and colour, taken from the current window's ItemController; the
        /// grade widgets keep whatever state they had.
        /// </summary>
        public void SetState(EquipState state)
        {
            switch (state)
            {
                case EquipState.EMPTY:
                    AgentName.text = LocalizeTextDataModel.instance.GetText("Inventory_Equippable");
                    SetTextureColor(InventoryUI.CurrentWindow.ItemController.NormalEquip);
                    break;

                case EquipState.CANNOT:
                    AgentName.text = LocalizeTextDataModel.instance.GetText("Inventory_CannotEquippable");
                    SetTextureColor(InventoryUI.CurrentWindow.ItemController.FailEqiup);
                    break;
            }
        }
    }
}
