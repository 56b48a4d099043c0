/*
 * Declares a creature type that adds nothing to CreatureBase.
 */
using UnityEngine;

public class JackLessTree : CreatureBase
{
}
