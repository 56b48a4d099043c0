/*
 * Adds no members and uses the CreatureAnimScript behaviour unchanged.
 */
using UnityEngine;

public class ProphecyOfSkinAnim : CreatureAnimScript
{
}
