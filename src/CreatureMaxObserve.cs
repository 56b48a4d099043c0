/*
 * Holds a creature's observation script: numbered description blocks, numbered choice menus whose
 * options point onward by target id, and lines for Angela. Lookups by id scan the lists in order
 * and return the first match or null, so ids are expected to be unique. The constructor leaves
 * descs and selects empty, so callers must fill them before reading initialDesc. Desc and Angela
 * collect text by appending arrays through Init and can print it with Log.
 */
using System.Collections.Generic;
using UnityEngine;

public class CreatureMaxObserve
{
    public bool isHasSelect = true;

    public CreatureMaxObserve.Desc desc = null;

    public CreatureMaxObserve.Select select = null;

    public CreatureMaxObserve.Angela angela = null;

    public bool init = false;

    /// <summary>
    /// The single desc, select and angela objects are separate from the descs and selects lists;
    /// filling one does not fill the other.
    /// </summary>
    public CreatureMaxObserve()
    {
        this.desc = new CreatureMaxObserve.Desc();
        this.select = new CreatureMaxObserve.Select();
        this.angela = new CreatureMaxObserve.Angela();

        this.descs = new List<CreatureMaxObserve.Desc>();
        this.selects = new List<CreatureMaxObserve.Select>();
    }

    /// <summary>
    /// Gives 0 both for an empty list and for one entry, so 0 alone does not show whether a menu
    /// exists; with three selects it is 2.
    /// </summary>
    public int LastSelectIndex
    {
        get
        {
            if (this.selects.Count == 0)
            {
                return 0;
            }
            return this.selects.Count - 1;
        }
    }

    /// <summary>
    /// Indexes without a check, so reading it before any Desc is added throws
    /// ArgumentOutOfRangeException.
    /// </summary>
    public CreatureMaxObserve.Desc initialDesc
    {
        get
        {
            return this.descs[0];
        }
    }

    /// <summary>
    /// Unlike initialDesc, returns null instead of throwing when no menu exists.
    /// </summary>
    public CreatureMaxObserve.Select initialSelect
    {
        get
        {
            if (this.selects.Count == 0)
            {
                return null;
            }

            return this.selects[0];
        }
    }

    public bool isMultipeSelect = false;

    public List<CreatureMaxObserve.Desc> descs = null;

    public List<CreatureMaxObserve.Select> selects = null;

    /// <summary>
    /// Linear scan by id, not by list position; returns the first match or null when none matches.
    /// </summary>
    public CreatureMaxObserve.Select GetSelect(int id)
    {
        CreatureMaxObserve.Select result = null;
        foreach (CreatureMaxObserve.Select select in this.selects)
        {
            if (id.Equals(select.id))
            {
                result = select;
                break;
            }
        }
        return result;
    }

    public CreatureMaxObserve.Desc GetDesc(int id)
    {
        CreatureMaxObserve.Desc result = null;
        foreach (CreatureMaxObserve.Desc select in this.descs)
        {
            if (id.Equals(select.id))
            {
                result = select;
                break;
            }
        }
        return result;
    }

    public class Desc
    {
        public Desc()
        {
            this.texts = new List<string>();
        }

        public int count
        {
            get
            {
                return this.texts.Count;
            }
        }

        /// <summary>
        /// Appends to what is already there, so calling it twice duplicates lines rather than
        /// replacing them.
        /// </summary>
        public void Init(string[] input)
        {
            foreach (string desc in input)
            {
                this.texts.Add(desc);
            }
        }

        public void Log()
        {
            foreach (string text in this.texts)
            {
                Debug.Log(text);
            }
        }

        public int id = -1;

        public int selectId = -1;

        public List<string> texts = null;
    }

    public class Select
    {
        public Select()
        {
            this.list = new List<CreatureMaxObserve.Select.SelectNode>();
        }

        /// <summary>
        /// Matches on each node's index field, not its place in the list, so a node at position 0
        /// may carry index 2.
        /// </summary>
        public CreatureMaxObserve.Select.SelectNode GetNode(int index)
        {
            CreatureMaxObserve.Select.SelectNode result = null;
            foreach (CreatureMaxObserve.Select.SelectNode node in this.list)
            {
                if (node.index == index)
                {
                    result = node;
                    break;
                }
            }
            return result;
        }

        public int id = -1;

        public List<CreatureMaxObserve.Select.SelectNode> list = null;

        public class SelectNode
        {
            public int index = -1;

            public string desc;

            public string message = string.Empty;

            public bool isAnswer;

            public int targetId = -1;
        }
    }

    [System.Serializable]
    public class Angela
    {
        public Angela()
        {
            this.texts = new List<string>();
        }

        public List<string> texts = null;

        public int count
        {
            get
            {
                return this.texts.Count;
            }
        }

        public long creatureid = 100000L;

        public void Init(string[] input)
        {
            foreach (string desc in input)
            {
                this.texts.Add(desc);
            }
        }

        public void Log()
        {
            foreach (string text in this.texts)
            {
                Debug.Log(text);
            }
        }
    }
}
