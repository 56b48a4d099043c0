/*
 * Holds scene-wide settings: a list of Angela entries taken from CreatureMaxObserve modules, plus
 * the sound and BGM volumes. tooltipState is left out of Unity serialization.
 */
using UnityEngine;
using System.Collections.Generic;

public class SceneDataSave : MonoBehaviour
{
    public List<CreatureMaxObserve.Angela> maxObservedCreauture = new List<CreatureMaxObserve.Angela>();
    public float currentVolume = 1f;
    public float currentBgmVolume = 0.8f;
    [System.NonSerialized] public bool tooltipState = true;

    public void AddMaxObservedCreautre(CreatureMaxObserve module)
    {
        maxObservedCreauture.Add(module.angela);
    }

    void Start()
    {

    }
    
    void Update()
    {
        
    }
}
