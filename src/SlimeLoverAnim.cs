/*
 * Slime creature animator that also hides the heart object when the creature dies.
 */
using UnityEngine;

public class SlimeLoverAnim : SlimeCreatureAnim
{
    public GameObject heart;

    SlimeLover script
    {
        get { return _script as SlimeLover; }
    }

    public override void OnDie()
    {
        base.OnDie();
        heart.SetActive(false);
    }

}
