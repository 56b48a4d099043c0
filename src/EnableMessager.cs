/*
 * Forwards this object's enable event to a list of scripts: each time it becomes enabled, every
 * listed receiver that implements IEnableMessage has Enable called on it.
 */
using System.Collections.Generic;
using UnityEngine;

public class EnableMessager : MonoBehaviour
{
    public List<MonoBehaviour> reciever = new List<MonoBehaviour>();

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    void OnEnable()
    {
        // Receivers that do not implement the interface are skipped without notice.
        foreach(var mono in reciever)
        {
            if(mono is IEnableMessage)
            {
                (mono as IEnableMessage).Enable();
            }
        }
    }
}
