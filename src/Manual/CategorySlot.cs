/*
 * Drives one selectable category button in the manual. Init binds a Category and shows its title
 * in the deselected look; a click selects the slot, reports it to ManualUI by category kind, and
 * switches to the selected look. The look is either colors plus toggled selected/non-selected
 * objects, or, with UseAnimation, only the button's interactable state. Text objects added at
 * runtime are shown or hidden with selection and destroyed together with the slot.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Manual
{
    public class CategorySlot : MonoBehaviour
    {
        public Category category;

        public Text Title;
        
        public List<MaskableGraphic> coloredTargets;

        public List<GameObject> selectedObjects, nonSelectedObjects;
        /// <summary>
        /// Filled at runtime through AddText; these objects are shown only while the slot is
        /// selected.
        /// </summary>
        [System.NonSerialized]
        public List<GameObject> textList = new List<GameObject>();

        /// <summary>
        /// Child slots searched by GetSlotInChild.
        /// </summary>
        public List<CategorySlot> childs;

        public bool UseAnimation;

        public Button button;

        private bool _initText;
        public bool InitText
        {
            get
            {
                return _initText;
            }
        }

        protected bool _isSelected;
        public virtual bool IsSelected
        {
            get
            {
                return _isSelected;
            }
            set
            {
                _isSelected = value;
            }
        }

        public RectTransform RectTransform
        {
            get
            {
                return gameObject.GetComponent<RectTransform>();
            }
        }

        /// <summary>
        /// Resets the slot to the deselected look and clears the text-ready flag, so a reused slot
        /// must be marked again with ComeleteTextInit.
        /// </summary>
        public virtual void Init(Category category)
        {
            this.category = category;
            category.LoadText();
            this.Title.text = category.Title;
            OnDeselect();
            _initText = false;

            button.interactable = true;
        }

        void Awake()
        {
            if (button == null)
                button = gameObject.GetComponent<Button>();
        }

        protected virtual void OnEnable()
        {
            // Restores unit scale every time the slot is enabled.
            transform.localScale = Vector3.one;
        }

        protected virtual void SetColor(Color c)
        {
            for (int i = 0; i < coloredTargets.Count; i++)
            {
                coloredTargets[i].color = c;
            }
        }

        public virtual void SetNormal()
        {
            SetObjects(false);

            if (UseAnimation)
            {
                button.interactable = true;
            }
            else
            {
                SetColor(ManualUI.Instance._normalColor);
            }
        }

        public virtual void SetSelected()
        {
            SetObjects(true);

            if (UseAnimation)
            {
                // With animation on, a selected button is made non-interactable, which is its only
                // visual change here.
                button.interactable = false;
            }
            else
            {
                SetColor(ManualUI.Instance._selectedColor);
            }
        }

        public void ComeleteTextInit()
        {
            _initText = true;
        }

        /// <summary>
        /// Runtime text objects always follow the state; the selected and non-selected object lists
        /// are swapped only when animation is off.
        /// </summary>
        public void SetObjects(bool state)
        {
            for (int i = 0; i < textList.Count; i++)
            {
                textList[i].SetActive(state);
            }

            if (!UseAnimation)
            {
                for (int i = 0; i < selectedObjects.Count; i++)
                {
                    selectedObjects[i].SetActive(state);
                }
                for (int i = 0; i < nonSelectedObjects.Count; i++)
                {
                    nonSelectedObjects[i].SetActive(!state);
                }
            }
        }

        public void AddText(GameObject text)
        {
            textList.Add(text);
        }


        /// <summary>
        /// Clicks on an already selected slot are ignored, so ManualUI is not notified twice.
        /// </summary>
        public virtual void OnClick()
        {
            if(IsSelected)
            {
                return;
            }

            OnSelected();
        }

        

        public virtual void OnDeselect()
        {
            IsSelected = false;
            SetNormal();
        }

        /// <summary>
        /// IsSelected is set before ManualUI is told, and the slot's look changes only after; a
        /// category of any other kind is marked selected without notifying ManualUI.
        /// </summary>
        public virtual void OnSelected()
        {
            IsSelected = true;

            if (category is MainCategory)
            {
                ManualUI.Instance.SetMainCategory(this);
            }
            else if (category is SubCategory)
            {
                ManualUI.Instance.SetSubCategory(this);
            }
            else if (category is NodeCategory)
            {
                ManualUI.Instance.SetNodeCategory(this);
            }

            SetSelected();
        }

        /// <summary>
        /// Matches by reference to the Category object and returns null when no child holds it.
        /// </summary>
        public CategorySlot GetSlotInChild(Category category)
        {
            CategorySlot categorySlot = null;
            for (int i = 0; i < this.childs.Count; i++)
            {
                if (this.childs[i].category == category)
                {
                    categorySlot = childs[i];
                    break;
                }
            }
            return categorySlot;
        }

        /// <summary>
        /// Destroys the runtime text objects first, then the slot's own object.
        /// </summary>
        public void Destory()
        {
            foreach (GameObject go in textList)
            {
                GameObject.Destroy(go);
            }
            GameObject.Destroy(gameObject);
        }
    }
}
