/*
 * A row of RWBP icons: each shows its enabled sprite when its type is in the list passed to
 * UpdateDamageType and its disabled sprite otherwise. Start shows every icon as disabled.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ChesedBossUI : MonoBehaviour
{
    [Serializable]
    public class RWBPUnit 
    {
        public Sprite enabled;
        public Sprite disabled;
        public Image renderer;
        public RwbpType type;

        public void SetActive(bool state) 
        {
            if (state)
            {
                renderer.sprite = enabled;
            }
            else 
            {
                renderer.sprite = disabled;
            }
        }
    }
    public RWBPUnit[] units;
    private void Start()
    {
        foreach (var item in units) 
        {
            item.SetActive(false);
        }
    }
    void Update()
    {

    }
    public void UpdateDamageType(List<RwbpType> list) 
    {
        Debug.LogError(list.Count);
        for (int i = 0; i < units.Length; i++) 
        {
            var unit = units[i];
            // Types in the list that have no matching unit are ignored, and several units that
            // share one type all switch together.
            if (list.Contains(unit.type))
            {
                unit.SetActive(true);
            }
            else 
            {
                unit.SetActive(false);
            }
        }
    }


}
