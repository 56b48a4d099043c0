/*
 * Slime creature animator that only adds a view of its script as SlimePawn.
 */
using UnityEngine;

public class SlimePawnAnim : SlimeCreatureAnim
{
    SlimePawn script
    {
        get { return _script as SlimePawn; }
    }

}
