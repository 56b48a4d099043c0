/*
 * Lists the motion names an animation prefab supports; ContainsMotion is an exact, case-sensitive
 * match and returns false for an empty list.
 */
using UnityEngine;

public class WorkerAnim : MonoBehaviour
{
    public string[] motions;

    public bool ContainsMotion(string motionName)
    {
        foreach(string name in motions)
        {
            if (name == motionName)
                return true;
        }
        return false;
    }

    public void SetMotion(string motionName)
    {

    }
}
