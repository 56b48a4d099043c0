/*
 * Defines the manual's category tree: main categories hold sub categories, which hold node
 * categories, and each node can link to prev, next and parent. Each kind builds a localization key
 * from its index and loads its title from the localized text model. Titles load lazily on first
 * read and can be forced to reload.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Manual
{
    public class Category
    {
        public string id;
        public Category prev, next, parent;

        protected string title = string.Empty;

        public Category(string id)
        {
            this.id = id;
        }

        /// <summary>
        /// An empty title triggers LoadText; the base LoadText sets nothing, so a plain Category
        /// returns an empty title and retries the load on every read.
        /// </summary>
        public virtual string Title
        {
            get
            {
                if (title == string.Empty)
                {
                    LoadText();
                }

                return title;
            }
        }

        public virtual void LoadText()
        {

        }

        /// <summary>
        /// Clears the cached title before loading, so changed localized text is picked up.
        /// </summary>
        public void Reload()
        {
            title = string.Empty;
            LoadText();
        }
    }

    public class MainCategory : Category
    {
        /// <summary>
        /// With index 2 the key is "Manual_MainCategory_2".
        /// </summary>
        public const string localizeTextFormat = "Manual_MainCategory_{0}";

        public List<SubCategory> subCategories;
        public int index = -1;

        public MainCategory(string id, int index) : base(id)
        {
            this.index = index;
        }

        public override void LoadText()
        {
            title = LocalizeTextDataModel.instance.GetText(string.Format(localizeTextFormat, index));
        }
    }

    public class SubCategory : Category
    {
        public const string localizeTextFormat = "Manual_SubCategory_{0}";

        public List<NodeCategory> nodeCategories;
        public int index = -1;

        /// <summary>
        /// Starts true and is changed only through the setter.
        /// </summary>
        private bool _isOnlyOne = true;
        public bool IsOnlyOne
        {
            get
            {
                return _isOnlyOne;
            }
            set
            {
                _isOnlyOne = value;
            }
        }

        public SubCategory(string id, int index) : base(id)
        {
            this.index = index;
        }

        public override void LoadText()
        {
            title = LocalizeTextDataModel.instance.GetText(string.Format(localizeTextFormat, index));
        }
    }

    public class NodeCategory : Category
    {
        public NodeTextInfo textInfo;
        public const string localizeTextFormat = "Manual_Node_{0}";

        public string spriteId = string.Empty;
        public int index = -1;

        public NodeCategory(string id, int index, string spriteId) : base(id)
        {
            this.spriteId = spriteId;
            this.index = index;
        }

        /// <summary>
        /// This constructor leaves index at -1, so LoadText gives the title "none" without a
        /// lookup.
        /// </summary>
        public NodeCategory(string id, string spriteId) : base(id)
        {
            this.spriteId = spriteId;
            
        }

        public override void LoadText()
        {
            if (index == -1)
            {
                title = "none";
                return;
            }

            title = LocalizeTextDataModel.instance.GetText(string.Format(localizeTextFormat, index));
        }

    }
}
