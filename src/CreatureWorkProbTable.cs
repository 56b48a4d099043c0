/*
 * Stores per-level success chances for the four work types. Each type has a five-slot array
 * indexed by level minus one, and unset slots read as 0.
 */
using System.Collections.Generic;

public class CreatureWorkProbTable
{
    // Specific Creature : Increase or Decrease the Success rate per Worktype
    private Dictionary<RwbpType, float[]> _prob;

    public CreatureWorkProbTable()
    {
        _prob = new Dictionary<RwbpType, float[]>();
        _prob.Add(RwbpType.R, new float[5]);
        _prob.Add(RwbpType.W, new float[5]);
        _prob.Add(RwbpType.B, new float[5]);
        _prob.Add(RwbpType.P, new float[5]);
    }

    public void SetWorkProb(RwbpType type, int level, float prob)
    {
        float[] array;
        if (!_prob.TryGetValue(type, out array))
        {
            return;
        }

        // Levels outside 1 to 5 are dropped silently here, while GetWorkProb clamps high levels
        // instead.
        if (level <= 0)
        {
            return;
        }

        if (level > array.Length)
        {
            return;
        }

        array[level - 1] = prob;
    }

    public float GetWorkProb(RwbpType type, int level)
    {
        float[] array;
        if (!_prob.TryGetValue(type, out array))
        {
            return 0f;
        }

        if (level <= 0)
        {
            return 0f;
        }
        
        // Levels above the table reuse the top entry: GetWorkProb(R, 7) reads array[4], the
        // level-5 chance.
        if (level > array.Length)
        {
            level = array.Length;
        }

        return array[level - 1];
    }
}
