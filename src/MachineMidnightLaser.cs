using UnityEngine;

/// <summary>
/// One laser of the midnight machine's view; the animation turns its damage on while the machine
/// attacks and off when the lasers close.
/// </summary>
public class MachineMidnightLaser : MonoBehaviour
{
    public MachineMidnight machine;

    private bool _damageActivated;

    public void SetDamageActivation(bool activated)
    {
        _damageActivated = activated;
    }
}
