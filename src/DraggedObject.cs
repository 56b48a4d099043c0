/*
 * Marks the object created for a drag and carries data to the drop target. SetParams appends
 * values that Drop later hands to its handler through GetParam. Update cancels the drag through
 * dragOrigin when any mouse button is released.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class DraggedObject : MonoBehaviour, IObserver
{
    /// <summary>
    /// Called by Drop with itself and whether its handler accepted the parameters.
    /// </summary>
    public delegate void OnDropEnd(Drop drop, bool state);
    public OnDropEnd dropEvent;
    public IDraggableObject dragOrigin;

    /// <summary>
    /// Appended to and never cleared, so repeated SetParams calls accumulate.
    /// </summary>
    public List<object> parameters = new List<object>();

    public void SetParams(params object[] param)
    {
        foreach (var item in param)
        {
            parameters.Add(item);
        }
    }

    public object[] GetParam()
    {
        return parameters.ToArray();
    }



    // Use this for initialization
    void Start()
    {

    }

    void OnDestroy()
    {

    }

    // Update is called once per frame
    void Update()
    {
        if (Input.GetMouseButtonUp(0) ||
            Input.GetMouseButtonUp(1) ||
            Input.GetMouseButtonUp(2))
        {
            // dragOrigin must be set before the first frame in which a button is released.
            dragOrigin.OnCanceled();
        }
    }

    public void OnNotice(string notice, params object[] param)
    {

    }
}
