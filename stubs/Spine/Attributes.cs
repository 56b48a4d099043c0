// Stand-in for the Spine runtime: the inspector picker attributes (they only carry their settings).
// SpineAttributeBase (dataField, startsWith, includeNone) is the project's own, in src/Spine/Unity/.
namespace Spine.Unity
{
    public class SpineSlot : SpineAttributeBase
    {
        /// <summary>
        /// Internal here, where the Spine runtime's field is public, so only code in this assembly
        /// can read it.
        /// </summary>
        internal bool containsBoundingBoxes;
        public SpineSlot(string startsWith = "", string dataField = "", bool containsBoundingBoxes = false, bool includeNone = true)
        {
            this.startsWith = startsWith; this.dataField = dataField;
            this.containsBoundingBoxes = containsBoundingBoxes; this.includeNone = includeNone;
        }
    }

    public class SpineAttachment : SpineAttributeBase
    {
        internal bool returnAttachmentPath, currentSkinOnly, placeholdersOnly;
        internal string slotField = "", skinField = "";
        public SpineAttachment(bool currentSkinOnly = true, bool returnAttachmentPath = false, bool placeholdersOnly = false,
            string slotField = "", string dataField = "", string skinField = "", bool includeNone = true)
        {
            this.currentSkinOnly = currentSkinOnly; this.returnAttachmentPath = returnAttachmentPath; this.placeholdersOnly = placeholdersOnly;
            this.slotField = slotField; this.dataField = dataField; this.skinField = skinField; this.includeNone = includeNone;
        }
    }

    public class SpineAnimation : SpineAttributeBase
    {
        public SpineAnimation(string startsWith = "", string dataField = "", bool includeNone = true)
        {
            this.startsWith = startsWith; this.dataField = dataField; this.includeNone = includeNone;
        }
    }
}
