/*
 * Creature script that overrides OnEnterRoom with an empty body, so entering its room does nothing
 * here.
 */
using UnityEngine;

public class AnonymousManPortrait : CreatureBase
{
    public override void OnEnterRoom(UseSkill skill)
    {

    }
}
