/*
 * Turns one credit section's items into the plain text shown under its heading, appending it to
 * the caller's StringBuilder.
 */
using System.Collections.Generic;
using System.Text;
using UnityEngine;

namespace Credit {
    public class CreditSection
    {
        public string SectionName = string.Empty;
        public CreditSectionType sectionType = CreditSectionType.SUPPORT;
        public List<CreditItem> list = new List<CreditItem>(); 
        public void BuildText(ref StringBuilder builder)
        {
            //ハングル最初、English Last
            int count = list.Count;
            Debug.Log(count);
            if (count == 0) return;
            // Walks the list from last to first. For each item it writes num and two line breaks
            // when num is not zero, then one line per name, then three line breaks. An empty list
            // writes nothing, and a null entry ends the walk early.
            for (int i = count - 1; i >= 0; i--)
            {
                Debug.Log(i);
                CreditItem item = list[i];
                if(item == null) return;
                if(item.num!=0) {
                    builder.Append(item.num);
                    builder.AppendLine();
                    builder.AppendLine();
                }
                foreach (string strF in item.nameList) {
                    builder.Append(strF);
                    builder.AppendLine();
                }
                builder.AppendLine();
                builder.AppendLine();
                builder.AppendLine();
            }
        }
    }
}
