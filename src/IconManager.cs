/*
 * The icons the windows share: one per damage type (R, W, B, P) and, for each kind of work, its
 * icon in each look (colour, default, black).
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class IconManager : MonoBehaviour
{
    [Serializable]
    public class IconData
    {
        public ManageWorkIconState state;
        public Sprite icon;
    }

    [Serializable]
    public class WorkIcon
    {
        public int id;
        public List<IconData> icons = new List<IconData>();

        /// <summary>
        /// The icon in look state; a work with no icon of that look gives an empty one.
        /// </summary>
        public IconData GetIcon(ManageWorkIconState state)
        {
            IconData found = icons.Find(x => x.state == state);
            if (found == null)
            {
                found = new IconData();
                found.state = state;
                icons.Add(found);
            }
            return found;
        }
    }

    private static IconManager _instance;

    public static IconManager instance
    {
        get { return _instance; }
    }

    /// <summary>
    /// R, W, B, P: indexed by the damage type's value less one.
    /// </summary>
    public Sprite[] DamageIcon = new Sprite[4];

    public List<WorkIcon> workIcons = new List<WorkIcon>();

    private void Awake()
    {
        _instance = this;
    }

    private void OnDestroy()
    {
        if (_instance == this)
        {
            _instance = null;
        }
    }

    /// <summary>
    /// The icons of work id (AgentModel.GetWorkIconId); made empty when the scene set none.
    /// </summary>
    public WorkIcon GetWorkIcon(int id)
    {
        WorkIcon found = workIcons.Find(x => x.id == id);
        if (found == null)
        {
            found = new WorkIcon();
            found.id = id;
            workIcons.Add(found);
        }
        return found;
    }
}
