/*
 * Has empty Start and Update, so it behaves as a plain CreatureAnimScript.
 */
using UnityEngine;

public class DesireHeartAnim : CreatureAnimScript
{
    void Start()
    {
    }

    void Update()
    {
    }
}
