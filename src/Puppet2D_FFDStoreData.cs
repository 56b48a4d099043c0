/*
 * Holds the control transforms and path numbers of a free-form deformation. While Editable, it
 * drops destroyed controls every frame, in edit mode included.
 */
using System.Collections.Generic;
using UnityEngine;


[ExecuteInEditMode()]
public class Puppet2D_FFDStoreData : MonoBehaviour {


    public List<Transform> FFDCtrls = new List<Transform>();
    public List<int> FFDPathNumber = new List<int>();
    [HideInInspector]
    public bool Editable = true;
    void Update()
    {
        if (Editable == true)
        {
            // Walks backwards so RemoveAt doesn't shift entries not yet checked.
            for (int i = FFDCtrls.Count - 1; i >= 0; --i)
            {
                if (FFDCtrls[i] == null)
                {
                    FFDCtrls.RemoveAt(i);
                }
            }
        }
    }
}
