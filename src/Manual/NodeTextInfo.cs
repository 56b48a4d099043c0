using System.Collections.Generic;

namespace Manual
{
    /// <summary>
    /// Pairs a list of text data with a list of label layouts.
    /// </summary>
    public class NodeTextInfo
    {
        public List<TextData> textList = new List<TextData>();
        public List<LabelData> labelList = new List<LabelData>();
    }
}
