/*
 * The energy gathered during the day. Work and creature abilities add to it, some events take it
 * away; while fillBlock is set nothing can be added. The day's quota is StageTypeInfo's energy
 * need for the day, and each time the energy fills another quota the finish counter rises.
 */
using UnityEngine;

public class EnergyModel
{
    private static EnergyModel _instance;

    public static EnergyModel instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new EnergyModel();
            }
            return _instance;
        }
    }

    private float energy = 0f;

    /// <summary>
    /// Blocks every addition while set.
    /// </summary>
    public bool fillBlock = false;

    /// <summary>
    /// A new day starts empty.
    /// </summary>
    public void Init()
    {
        energy = 0f;
        fillBlock = false;
    }

    public float GetEnergy()
    {
        return energy;
    }

    public void AddEnergy(float value)
    {
        if (fillBlock || value <= 0f)
        {
            return;
        }
        energy += value;
    }

    /// <summary>
    /// Energy given by a creature's own ability rather than by work.
    /// </summary>
    public void ManualAdd(CreatureModel creature, float value)
    {
        AddEnergy(value);
    }

    public void SubEnergy(float value)
    {
        energy = Mathf.Max(0f, energy - value);
    }

    /// <summary>
    /// How many whole quotas of the day the energy has filled.
    /// </summary>
    public int GetFinishCounter()
    {
        float need = StageTypeInfo.instnace.GetEnergyNeed(PlayerModel.instance.GetDay());
        if (need <= 0f)
        {
            return 0;
        }
        return (int)(energy / need);
    }
}
