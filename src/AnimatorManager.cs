/*
 * Keeps, per unit, the animator a script has put on it in place of its own (a special action's,
 * a creature's puppet), with the id it was put on under and where the animated object stood.
 * GetSavedAnimator looks one up (or makes the record); ResetAnimatorTransform puts the unit's
 * animated object back where the record found it.
 */
using System.Collections.Generic;
using UnityEngine;

public class AnimatorManager
{
    private static AnimatorManager _instance;

    public static AnimatorManager instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new AnimatorManager();
            }
            return _instance;
        }
    }

    /// <summary>
    /// An animator put on a unit: the id it was put on under and the local position,
    /// rotation and scale of the animated object before.
    /// </summary>
    public class SavedAnimator
    {
        public long unitId;
        public long id = -1;
        public Transform target;
        public Vector3 localPosition;
        public Quaternion localRotation = Quaternion.identity;
        public Vector3 localScale = Vector3.one;

        public SavedAnimator(long unitId)
        {
            this.unitId = unitId;
        }
    }

    private Dictionary<long, SavedAnimator> _saved = new Dictionary<long, SavedAnimator>();

    /// <summary>
    /// The record of the unit unitId; with create, an empty one is made when there is none.
    /// </summary>
    public SavedAnimator GetSavedAnimator(long unitId, bool create)
    {
        SavedAnimator saved;
        if (!_saved.TryGetValue(unitId, out saved) && create)
        {
            saved = new SavedAnimator(unitId);
            _saved.Add(unitId, saved);
        }
        return saved;
    }

    /// <summary>
    /// Puts the unit's animated object back where it was when its animator was saved, and forgets
    /// the record.
    /// </summary>
    public void ResetAnimatorTransform(long unitId)
    {
        SavedAnimator saved;
        if (!_saved.TryGetValue(unitId, out saved))
        {
            return;
        }
        if (saved.target != null)
        {
            saved.target.localPosition = saved.localPosition;
            saved.target.localRotation = saved.localRotation;
            saved.target.localScale = saved.localScale;
        }
        _saved.Remove(unitId);
    }
}
