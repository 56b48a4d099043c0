/*
 * Instantiates animation prefabs as children of this object and records their WorkerAnim
 * components in a list created in Awake, so AddAnim works only after Awake.
 */
using System.Collections.Generic;
using UnityEngine;

public class WorkerAnimRoot : MonoBehaviour
{
    List<WorkerAnim> _list;

    void Awake()
    {
        _list = new List<WorkerAnim>();
    }

    public void AddAnim(GameObject animPrefab)
    {
        GameObject anim = Instantiate(animPrefab);
        WorkerAnim workerAnim = anim.GetComponent<WorkerAnim>();
        // Passing false keeps the prefab's own local position, rotation and scale under this root.
        anim.transform.SetParent(transform,false);

        _list.Add(workerAnim);
    }

    public void SetCurrentAnim(string animName)
    {
        foreach(WorkerAnim anim in _list)
        {
        }
    }
}
