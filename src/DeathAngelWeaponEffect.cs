/*
 * Activates a random subset of weapon animators by setting their IsActive bool. Awake copies the
 * weapons array into a pool of unselected animators; each SetActive call draws up to the requested
 * count from that pool without replacement, then sets IsActive on every animator chosen so far,
 * including ones drawn by earlier calls.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class DeathAngelWeaponEffect : MonoBehaviour
{
    public Animator[] weapons;

    private List<Animator> notSelected = new List<Animator>();
    private List<Animator> selected = new List<Animator>();

    private void Awake()
    {
        notSelected = new List<Animator>(weapons);
        selected = new List<Animator>();

    }

    public void SetActive(int num)
    {
        // The count is clamped to 0..weapons.Length; with three weapons, SetActive(5) draws three.
        if (num < 0)
            num = 0;
        else if (num > weapons.Length)
            num = weapons.Length;
        for (int i = 0; i < num; i++)
        {
            // Stops early once the pool is empty, or when an already selected animator is drawn,
            // which only happens if the weapons array repeats an entry.
            if(!RandSelect())
                break;
        }            
        if(selected.Count > 0)
            foreach (var x in selected)
                x.SetBool("IsActive", true);
    }

    private bool RandSelect()
    {
        if (notSelected.Count > 0)
        {
            var rand = notSelected[UnityEngine.Random.Range(0, notSelected.Count)];
            notSelected.Remove(rand);
            if (!selected.Contains(rand))
            {
                selected.Add(rand);
                return true;
            }
            else
                return false;
        }
        return false;
    }
}
