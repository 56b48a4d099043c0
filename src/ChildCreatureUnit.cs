using UnityEngine;

public class ChildCreatureUnit : CreatureUnit
{
}
