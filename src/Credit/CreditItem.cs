/*
 * Describes one credit entry: a number, a name and the list of names printed under it.
 */
using System;
using System.Collections.Generic;

namespace Credit
{
    public class CreditItem
    {
        public int num = 0;
        public string name = string.Empty;
        public List<string> nameList = new List<string>();

        /// <summary>
        /// Sorts by num in descending order. For example, a.num 1 and b.num 3 gives 3.CompareTo(1)
        /// = 1, so b goes first.
        /// </summary>
        public static int Compare(CreditItem a,CreditItem b)
        {
            return b.num.CompareTo(a.num);
        }
    }
}
