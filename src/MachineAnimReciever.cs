/*
 * Forwards sound-index and attack-effect calls to the SingingMachine given in Init, which must run
 * before either.
 */
using UnityEngine;

public class MachineAnimReciever : MonoBehaviour
{

    SingingMachine script;

    public void Init(SingingMachine script)
    {
        this.script = script;
    }

    public void Sound(int i)
    {
        script.PlaySound(i);
    }

    public void Effect()
    {
        script.PlayAttackEffect();
    }
}
