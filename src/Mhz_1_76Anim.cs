/*
 * Stores its Mhz_1_76 script and a sprite, with no animation logic of its own.
 */
using UnityEngine;

public class Mhz_1_76Anim : CreatureAnimScript
{
    private Mhz_1_76 _script;

    public SpriteRenderer _sprite;



    public void SetScript(Mhz_1_76 script)
    {
        _script = script;
    }
}
