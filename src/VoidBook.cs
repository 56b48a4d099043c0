/*
 * Declares a creature with no behaviour beyond its CreatureBase defaults.
 */
using UnityEngine;

public class VoidBook : CreatureBase
{
    public VoidBook() { }
}
