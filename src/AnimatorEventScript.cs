/*
 * Sits on an effect's animated object and passes the animation events of that object on to the
 * creature animation script it was given (SetTarget), as if they were the creature's own.
 */
using UnityEngine;

public class AnimatorEventScript : MonoBehaviour
{
    private CreatureAnimEventCalled _target;

    public void SetTarget(CreatureAnimEventCalled target)
    {
        _target = target;
    }

    public void OnCalled(int i)
    {
        if (_target != null)
        {
            _target.OnCalled(i);
        }
    }

    public void AttackCalled(int i)
    {
        if (_target != null)
        {
            _target.AttackCalled(i);
        }
    }
}
