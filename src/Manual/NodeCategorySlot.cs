/*
 * Keeps the title a category has after loading its text, then shows the plain title with the
 * outline off in the normal state, or the title with a marker in front and the outline on when
 * selected.
 */
using Assets.Scripts.UI.Utils;
using UnityEngine.UI;

namespace Manual
{
    public class NodeCategorySlot : CategorySlot
    {
        public Outline outline;

        private string originalTitle = string.Empty;

        private const string prefix = "▶ ";

        public override void Init(Category category)
        {
            // LoadText runs before the title is read, so originalTitle holds the loaded text that
            // both states rebuild from.
            category.LoadText();
            originalTitle = category.Title;
            base.Init(category);
        }

        public override void SetNormal()
        {
            base.SetNormal();
            outline.enabled = false;
            Title.text = originalTitle;
        }

        public override void SetSelected()
        {
            base.SetSelected();
            Title.text = "▶ " + originalTitle;
            outline.enabled = true;
        }
    }
}
