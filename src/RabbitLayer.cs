/*
 * Owns the on-screen squad units. Each RabbitModel that arrives through a notice is spawned from a
 * prefab, linked both ways with its unit, and given a slightly lower Z so that overlapping units
 * stack in a stable order. Notice observation is registered in OnEnable and removed in OnDisable,
 * so the layer only reacts while enabled.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class RabbitRwbpSet
{
    public Sprite gauge;
    public Sprite sword;
}

public class RabbitLayer : MonoBehaviour, IObserver
{
    [System.NonSerialized]
    private List<RabbitUnit> rabbitList;
    /// <summary>
    /// Next stacking slot. It wraps at 1000 so that Z offsets stay within 0 to -0.999.
    /// </summary>
    private int zCount;

    public RabbitRwbpSet[] rwbpSet;

    private void Awake()
    {
        rabbitList = new List<RabbitUnit>();
        zCount = 0;
    }

    private void OnEnable()
    {
        Notice.instance.Observe(NoticeName.AddRabbit, this);
        Notice.instance.Observe(NoticeName.RemoveRabbit, this);
        Notice.instance.Observe(NoticeName.ClearRabbit, this);
    }

    private void OnDisable()
    {
        Notice.instance.Remove(NoticeName.AddRabbit, this);
        Notice.instance.Remove(NoticeName.RemoveRabbit, this);
        Notice.instance.Remove(NoticeName.ClearRabbit, this);
    }

    public RabbitRwbpSet GetRwbpSet(RwbpType type)
    {
        // Enum values start at 1 for the first array entry, so type value 1 reads rwbpSet[0].
        return rwbpSet[(int)type - 1];
    }

    public void AddRabbit(RabbitModel model)
    {
        GameObject gb = Prefab.LoadPrefab("Unit/RabbitUnit");
        gb.transform.SetParent(this.transform, false);
        RabbitUnit unit = gb.GetComponent<RabbitUnit>();
        unit.SetModel(model);
        model.SetUnit(unit);
        rabbitList.Add(unit);
        // zCount 0 gives Z 0 and zCount 3 gives -0.003. After 999 the counter wraps to 0, so the
        // 1001st unit shares the first unit's Z.
        unit.SetDefaultZValue(-zCount * 0.001f);
        zCount = (zCount + 1)%1000;
        
    }

    public void RemoveAgent(RabbitModel rabbit)
    {
        RabbitUnit unit = rabbitList.Find(x => x.model == rabbit);
        rabbitList.Remove(unit);
        Destroy(unit.gameObject);
    }

    /// <summary>
    /// Destroys every tracked unit and then empties the list, so a later AddRabbit starts a fresh
    /// list. zCount is not reset.
    /// </summary>
    public void Clear()
    {
        foreach(var unit in rabbitList)
        {
            Destroy(unit.gameObject);
        }
        rabbitList.Clear();
    }

    public void OnNotice(string notice, params object[] param)
    {
        if(notice == NoticeName.AddRabbit)
        {
            // Each parameter is treated as one RabbitModel, so a single notice can spawn several
            // units.
            foreach(System.Object obj in param)
            {
                AddRabbit((RabbitModel)obj);
            }
        }
        else if(notice == NoticeName.RemoveRabbit)
        {
            foreach (System.Object obj in param)
            {
                RemoveAgent((RabbitModel)obj);
            }
        }else if(notice == NoticeName.ClearRabbit)
        {
            Clear();
        }
    }
}
