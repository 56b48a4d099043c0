/*
 * A creature type with only an empty constructor and no behaviour of its own.
 */
using UnityEngine;

public class Reaper : CreatureBase
{
    public Reaper() { }


}
